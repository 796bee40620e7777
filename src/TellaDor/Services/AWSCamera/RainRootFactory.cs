/*
 * Zenject factory that builds one environment-effects root per logic camera. Create instantiates
 * the template prefab through the container and links the cone to the given camera. It then puts
 * the cone on the layer that matches the camera's type.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
    public class RainRootFactory : IFactory<LogicCameraSetting, LogicCamera, EnvironmentEffectsRoot>
    {
        private readonly DiContainer container;

        private readonly EnvironmentEffectsRoot _environmentEffectsRootTemplate;

        public RainRootFactory(DiContainer container, EnvironmentEffectsRoot _environmentEffectsRootTemplate)
        {
            this.container = container;
            this._environmentEffectsRootTemplate = _environmentEffectsRootTemplate;
        }

        public EnvironmentEffectsRoot Create(LogicCameraSetting logicCameraSetting, LogicCamera logicCamera)
        {
            // Instantiating through the container lets Zenject inject into the new object's
            // components.
            GameObject go = container.InstantiatePrefab(_environmentEffectsRootTemplate.gameObject);

            // The prefab's root object must carry an EnvironmentEffectsRoot, or the next line
            // fails.
            EnvironmentEffectsRoot newEnvironmentEffectsRootRoot = go.GetComponent<EnvironmentEffectsRoot>() as EnvironmentEffectsRoot;
            newEnvironmentEffectsRootRoot.RainConeGameObject.LogicCamera = logicCamera;

            SetLayerCone(newEnvironmentEffectsRootRoot, logicCameraSetting);

            return newEnvironmentEffectsRootRoot;
        }

        private void SetLayerCone(EnvironmentEffectsRoot environmentEffectsRoot, LogicCameraSetting setting)
        {
            // Camera types outside the PI and PO groups keep the default layer; for example,
            // PO_EXTERNAL selects _layerPO.
            LayerMask newEffectsParentLayer = environmentEffectsRoot._layerDefault;

            if (setting.CameraType == LOGIC_CAMERAS.PI || setting.CameraType == LOGIC_CAMERAS.PI_DRIVING_REPLAY || setting.CameraType == LOGIC_CAMERAS.PI_EXTERNAL)
            {
                newEffectsParentLayer = environmentEffectsRoot._layerPI;
            }
            else if (setting.CameraType == LOGIC_CAMERAS.PO || setting.CameraType == LOGIC_CAMERAS.PO_DRIVING_REPLAY || setting.CameraType == LOGIC_CAMERAS.PO_EXTERNAL)
            {
                newEffectsParentLayer = environmentEffectsRoot._layerPO;
            }
            // GetIndexValue converts the chosen mask before it is passed to the cone.
            environmentEffectsRoot.RainConeGameObject.SetLayerCone(environmentEffectsRoot.GetIndexValue(newEffectsParentLayer));
        }
    }

}
