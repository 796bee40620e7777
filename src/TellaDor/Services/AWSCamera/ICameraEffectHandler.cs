/*
 * Camera effect tied to one TModifiers value; Apply receives the environment modifier to use,
 * while Revert receives none.
 */
using UnityEngine;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.AWSCamera
{
    public interface ICameraEffectHandler
    {
        TModifiers TModifiers { get;}

        void Apply (IEnvironmentService environment, IModifierEnvironment modifierEnvironment, ILogicCamera camera);
        void Revert(IEnvironmentService environment, ILogicCamera camera);

    }
}
