using System;
using Zenject;
using UnityEngine;
namespace TellaDor.Services
{
    public class LogicCameraFactory : IFactory<LogicCameraSetting, LogicCamera>
    {
        readonly DiContainer container;
        readonly GameObject logicCameraTemplate;

        public LogicCameraFactory(DiContainer container, GameObject logicCameraTemplate)
        {
            this.container = container;
            this.logicCameraTemplate = logicCameraTemplate;
        }

        public LogicCamera Create(LogicCameraSetting param)
        {
            // The setting is bound in a child container, so each instance injects its own setting
            // without touching the parent bindings.
            DiContainer subcontainer = container.CreateSubContainer();

            // Bind the setting within the subcontainer
            subcontainer.BindInstance(param);

            // Instantiate new instance 
            GameObject instance = subcontainer.InstantiatePrefab(logicCameraTemplate);

            // Set name for instance
            instance.name = string.Format("LogicCamera [{0}]", param.Id.Trim());

            // Get the logic camera component of the new instance
            LogicCamera results = instance.GetComponent<LogicCamera>();

            // Return results
            return results;
        }
    }
}
