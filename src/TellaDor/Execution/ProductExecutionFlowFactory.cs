/*
 * Both members have empty bodies, so creating the factory or calling InstantiateExecutionFSM has
 * no effect.
 */
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.Execution
{
    public class ProductExecutionFlowFactory
    {
        public ProductExecutionFlowFactory(DiContainer _container, IConfiguration configuration)
        {
        }

        public void InstantiateExecutionFSM()
        {
        }

    }
}
