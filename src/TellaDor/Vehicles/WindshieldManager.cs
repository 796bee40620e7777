/*
 * Connects a vehicle model's interior glass to the weather system. Init finds the glass material
 * by shader name, builds a GlassHelper on this object and points the helper's camera at the
 * model's first glass render texture. It then subscribes to modifier events, which are passed on
 * to the helper together with the material. Inject must run before Init, and Dispose removes the
 * subscription and the render-texture link.
 */
using System;
using System.Linq;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;

namespace TellaDor.Vehicles {
    public class WindshieldManager : MonoBehaviour, IWindshield {
		// Material used for Glass
        private Material glassMaterial;
        private const string regularExpression = "SMK/Vehicles/GlassInterior";
        private GameObject model;
        private IEnvironmentService environmentService;
        private GlassHelper glassHelper;
        private SkinnedMeshRenderer vehicleSkinnedMesh;

        [Inject]
        void Inject(IEnvironmentService environmentService, IOrchestrator orchestor) {
            this.environmentService = environmentService;
        }

        /// <summary>
        /// The model must carry a VehicleMeshDescriptor and a GlassDescriptor with at least one
        /// render texture, since First throws on an empty list.
        /// </summary>
        public void Init(GameObject model) {
            this.model = model;

            var meshDescriptor = model.GetComponent<VehicleMeshDescriptor>();
            vehicleSkinnedMesh = meshDescriptor.mainSkinnedMesh;
            glassMaterial = GetGlassMaterial(vehicleSkinnedMesh);

            glassHelper = new GlassHelper(gameObject);
            SelectEffectsTexture();
            
            // The subscription comes after the helper exists because the handler uses glassHelper
            // right away.
            environmentService.OnModifierEnabled += OnEnvironmentChanged;
        }

        private void OnEnvironmentChanged(IModifierEnvironment preset) {
            glassHelper.EnvModifier(preset, glassMaterial, environmentService);
        }

        private void SelectEffectsTexture() {
            var glassInfo = model.GetComponent<GlassDescriptor>();
            // For the moment just the windows front
            var windshieldInterior = glassInfo.GlassRenderTextures.First();
            // We send the render to the render texture
            glassHelper.Camera.targetTexture = windshieldInterior;
        }

        public void Dispose() {
            environmentService.OnModifierEnabled -= OnEnvironmentChanged;
            // This component must destroy the render texture since we created it, when we release it unity should call the destroy
            Camera camera = GetComponentInChildren<Camera>();
            // Release frees the texture's GPU memory, and a null targetTexture sends the camera
            // back to rendering to the screen.
            if (camera != null && camera.targetTexture != null) {
                camera.targetTexture.Release();
                camera.targetTexture = null;
            }


            
            if (glassMaterial != null) {
                glassMaterial.mainTexture = null;
            }
            glassHelper = null;
        }

		/// <summary>
		/// Valid only between Init and Dispose, since it uses the stored skinned mesh and helper.
		/// </summary>
		public void SetInteriorGlassState(GLASS_STATE glassState) {
            // Once it is completely initalized we change to each state
            if(!glassMaterial) {
                // Is the first time, we load the material
                glassMaterial = GetGlassMaterial(vehicleSkinnedMesh);
            }
            
            glassHelper.SetInteriorGlassState(glassMaterial, glassState);
		}

        public static Material GetGlassMaterial(SkinnedMeshRenderer meshRenderer) {
            try {
                // The pattern is matched anywhere in the shader name, ignoring case; the slashes
                // are literal characters.
                System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(regularExpression,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                // Returns the first shared material whose shader matches, or null. Because the
                // material is shared, values set on it reach every renderer that uses it.
                foreach (Material material in meshRenderer.sharedMaterials) {
                    System.Text.RegularExpressions.Match item = rx.Match(material.shader.name);
                    if (item.Success) {
                        return material;
                    }
                }

                return null;
            } catch (Exception e) {

                // The exception is logged with the renderer as context and then rethrown, so the
                // caller still sees the failure.
                Debug.LogException(e, meshRenderer);
                throw;
            }
        }
    }
}
