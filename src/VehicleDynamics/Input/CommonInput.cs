/*
 * Input controller whose only module is the breakdown input.
 */
namespace VehicleDynamics.Input
{
    public class CommonInput : BaseInput
    {
        public BreakdownInput breakdownInput;
    }
}
