/*
 * Works with logic cameras through a small layer. CreateCamera hands the setting to the injected
 * factory. All ApplyUsing overloads end in the ILogicCamera one, which changes the render mode,
 * then sets the behaviour's pivot, then changes the behaviour. The enum overload first builds the
 * behaviour data from the injected data array for the given target and pivot, and the GameObject
 * overload uses the object's LogicCamera component.
 */
using TellaDor.Services.AWSCamera;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Creates logic cameras and applies render settings, behaviours and pivots to them. A null
    /// setting keeps the camera's render mode.
    /// </summary>
    public class AWSCameraSystem : IAWSCameraSystem
    {
        private readonly IFactory<LogicCameraSetting, LogicCamera> _logicCameraFactory;
        private readonly AbstractCameraBehaviourData[] _behavioursData;

        public AWSCameraSystem(IFactory<LogicCameraSetting, LogicCamera> logicCameraFactory, AbstractCameraBehaviourData[] behavioursData)
        {
            _logicCameraFactory = logicCameraFactory;
            _behavioursData = behavioursData;
        }

        public LogicCamera CreateCamera(LogicCameraSetting setting)
        {
            return _logicCameraFactory.Create(setting);
        }

        public void ApplyUsing(ILogicCamera camera, Pivot pivot, CAMERA_BEHAVIOUR cameraBehaviour, GameObject cameraBehaviourTarget, LogicCameraSetting setting)
        {
            // The pivot is passed twice here: once to CreateFor, and again to the overload below,
            // which sets it on the data it receives.
            ApplyUsing(camera, pivot, AbstractCameraBehaviourData.CreateFor(_behavioursData, cameraBehaviour, cameraBehaviourTarget, pivot), setting);
        }

        public void ApplyUsing(ILogicCamera camera, Pivot pivot, ICameraBehaviourData behaviour, LogicCameraSetting setting)
        {
            // The render mode is changed before the behaviour.
            if (setting != null)
                ChangeRenderMode(camera, setting);
            // A null behaviour skips the pivot step but is still passed on to ChangeBehaviour.
            if (behaviour != null)
                behaviour.Pivot = pivot;
            ChangeBehaviour(camera, behaviour);
        }

        public void ApplyUsing(GameObject camera, Pivot pivot, ICameraBehaviourData behaviour, LogicCameraSetting setting)
        {
            // GetComponent returns the first LogicCamera on that GameObject.
            ApplyUsing(camera.GetComponent<LogicCamera>(), pivot, behaviour, setting);
        }

        public void ChangeBehaviour(ILogicCamera camera, ICameraBehaviourData behaviour)
        {
            camera.ChangeBehaviour(behaviour);
        }

        public void ChangePivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            camera.ChangePivot(pivot, type);
        }

        public void ChangeRenderMode(ILogicCamera camera, LogicCameraSetting setting)
        {
            camera.ChangeRenderMode(setting, null);
        }
    }
}
