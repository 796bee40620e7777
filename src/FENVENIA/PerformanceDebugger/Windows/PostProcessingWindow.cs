/*
 * Draws an IMGUI window beside a parent window that edits, live, the post-processing profile
 * attached to one camera. SetCamera must run first with a camera that carries a
 * PostProcessingBehaviour. Show, called during an OnGUI pass, then opens the window. Its callback
 * draws one toggle button per effect and, under each expanded button, that effect's controls. Each
 * panel copies the effect's settings struct into a cache field, edits the copy with sliders,
 * selection grids, toggles and text boxes, and assigns it back to the profile, which is how a
 * change reaches the effect. Passing null to SetCamera, or destroying the component, drops both
 * references.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Window used to control every PostProcessing Effects
    /// </summary>
    public class PostProcessingWindow : MonoBehaviour
    {
        /// <summary>
        /// Rebuilt from the parent rect on every Show call, then replaced by the rect GUI.Window
        /// returns for that pass.
        /// </summary>
        private Rect windowPosition;
        private Camera _postProcessingCamera; //Camera who has the PostProcessing profile
        /// <summary>
        /// Kept as a field so the offset returned by BeginScrollView carries over from one GUI pass
        /// to the next; a local would snap the view back to the top every time.
        /// </summary>
        private Vector2 scrollPosition;
        /// <summary>
        /// Every panel dereferences this, so it must be non-null whenever Show runs.
        /// </summary>
        private PostProcessingProfile _profile; //Editable PP profile
        #region SettingsCache
        //These are used to work ad an intermediate because of the C# proprieties

        private BuiltinDebugViewsModel.Settings _debugViewSettings;
        /// <summary>
        /// The settings are value types reached through properties, so a field of the returned copy
        /// cannot be assigned in place. Each panel reloads its cache field from the profile, edits
        /// it and assigns it back, so nothing here needs to survive between frames.
        /// </summary>
        private AntialiasingModel.Settings _antialiasingSettings;
        /// <summary>
        /// The FXAA and TAA structs live inside the antialiasing settings, so they need a second
        /// copy-and-assign level nested within the outer one.
        /// </summary>
        private AntialiasingModel.FxaaSettings _fxaaSettings;
        private AntialiasingModel.TaaSettings _taaSettings;
        private FogModel.Settings _fogSettings;
        private BloomModel.Settings _bloomSettings;
        private EyeAdaptationModel.Settings _eyeAdaptionSettings;
        private ColorGradingModel.Settings _colorGradingSettings;
        private ScreenSpaceReflectionModel.Settings _screenSpaceReflectionSettings;
        /// <summary>
        /// Same nesting for SSR: three sub-structs copied out of the SSR settings copy and written
        /// back into it before it returns to the profile.
        /// </summary>
        private ScreenSpaceReflectionModel.ReflectionSettings _ssrReflection;
        private ScreenSpaceReflectionModel.IntensitySettings _ssrIntensity;
        private ScreenSpaceReflectionModel.ScreenEdgeMask _ssrScreenEdgeMask;
        private AmbientOcclusionModel.Settings _ambientOcclusionSettings;
        #endregion
        #region MenusBools

        /// <summary>
        /// One expansion flag per effect, flipped by the buttons in PrintEffects. All start false,
        /// so every panel is collapsed until its button is clicked, and the state persists across
        /// frames.
        /// </summary>
        private bool showBuiltinDebugViewsSettings;//BuiltinDebugViews
        private bool showFogSettings;//Fog
        private bool showAntialiasingSettings;//Antialiasing
        private bool showAmbientOcclusionSettings;//AmbientOcclusion
        private bool showScreenSpaceReflectionSettings;//ScreenSpaceReflection
        private bool showEyeAdaptionSettings;//EyeAdaption
        private bool showColorGradingSettings;//ColorGrading
        private bool showBloomSettings;//Bloom
        #endregion
        /// <summary>
        /// Window width in pixels; height and vertical position follow the parent rect passed to
        /// Show.
        /// </summary>
        private float xSize = 300; //Size of the injected window 


        /// <summary>
        /// Attaches the window to a camera and caches the profile it will edit; must be called
        /// before Show.
        /// </summary>
        public void SetCamera(Camera camera)
        {
            // Null means detach: both references are cleared and nothing else happens.
            if (camera == null)
            {
                DestroyCamera();
                return;
            }
            _postProcessingCamera = camera;
            // Stores a reference to the behaviour's profile object rather than a copy, so every
            // write-back in the panels changes that profile directly.
            _profile = _postProcessingCamera.GetComponent<PostProcessingBehaviour>().profile;
        }
        /// <summary>
        /// Uses GUI.Window, so it only works when called from OnGUI. It places the window flush
        /// against the right edge of the parent: parent x=20, width=250 gives x=270, width 300,
        /// same y and height. windowIndex must differ from the ids of other windows drawn in the
        /// same pass.
        /// </summary>
        public void Show(Rect parentRect,int windowIndex)
        {
            windowPosition = new Rect(parentRect.x + parentRect.width, parentRect.y, xSize, parentRect.height);
            // The title reads the camera's name, another reason SetCamera with a non-null camera
            // must come first.
            windowPosition = GUI.Window(windowIndex, windowPosition, PrintPostProcessingWindow, "Post-Processing " + _postProcessingCamera.name);
        }

        /// <summary>
        /// Prints the whole GUI
        /// </summary>
        private void PrintPostProcessingWindow(int id)
        {
            // One scroll view wraps all panels, so expanding several effects at once can exceed
            // the window height without clipping the controls.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            
            PrintEffects();
            GUILayout.EndScrollView();
        }
        
        /// <summary>
        /// Debug views
        /// </summary>
        private void ShowBuiltinDebugViews()
        {
            if (showBuiltinDebugViewsSettings)
            {
                GUILayout.BeginVertical();
                // The enabled flag is set on the model itself, which the profile exposes by
                // reference; only the settings need the copy-and-assign round trip.
                _profile.debugViews.enabled = GUILayout.Toggle(_profile.debugViews.enabled, "Enabled");

                _debugViewSettings = _profile.debugViews.settings;
                // SelectionGrid lays the enum names out two per row and returns the clicked index.
                // Casting that index back to the enum assumes the values are numbered 0, 1, 2… in
                // the order GetNames returns them.
                _debugViewSettings.mode = (BuiltinDebugViewsModel.Mode)GUILayout.SelectionGrid((int)_debugViewSettings.mode, System.Enum.GetNames(typeof(BuiltinDebugViewsModel.Mode)), 2);
                // Without this assignment the new mode would stay in the local copy and never
                // reach the profile.
                _profile.debugViews.settings = _debugViewSettings;

                GUILayout.EndVertical();
            }       
            
        }
        /// <summary>
        /// Fog
        /// </summary>
        private void ShowFog()
        {
            if (showFogSettings)
            {
                GUILayout.BeginVertical();
                _profile.fog.enabled = GUILayout.Toggle(_profile.fog.enabled, "Enabled");

                _fogSettings = _profile.fog.settings;
                // Fog exposes only the skybox exclusion toggle; other fog settings pass through
                // the copy unchanged.
                _fogSettings.excludeSkybox = GUILayout.Toggle(_fogSettings.excludeSkybox, "ExcludeSkybox");
                // Runs on every GUI pass while expanded, even when nothing changed, rewriting the
                // profile's fog settings with identical values.
                _profile.fog.settings = _fogSettings;

                GUILayout.EndVertical();
            }
           
        }
        /// <summary>
        /// AA
        /// </summary>
        private void ShowAntialiasing()
        {
            if (showAntialiasingSettings)
            {
                GUILayout.BeginVertical();
                _profile.antialiasing.enabled = GUILayout.Toggle(_profile.antialiasing.enabled, "Enabled");

                _antialiasingSettings = _profile.antialiasing.settings;
                // Method is chosen first so the block below can show only the controls for the
                // method just picked, on the same pass.
                _antialiasingSettings.method = (AntialiasingModel.Method)GUILayout.SelectionGrid((int)_antialiasingSettings.method, System.Enum.GetNames(typeof(AntialiasingModel.Method)), 2);

                // Only the selected method's sub-settings are drawn. The other method's struct
                // stays inside the outer copy untouched and is written back as it was.
                if ((int)_antialiasingSettings.method == (int)AntialiasingModel.Method.Fxaa)
                {
                    _fxaaSettings = _antialiasingSettings.fxaaSettings;
                    _fxaaSettings.preset = (AntialiasingModel.FxaaPreset)GUILayout.SelectionGrid((int)_fxaaSettings.preset, System.Enum.GetNames(typeof(AntialiasingModel.FxaaPreset)), 2);
                    _antialiasingSettings.fxaaSettings = _fxaaSettings;
                }
                else if (_antialiasingSettings.method == AntialiasingModel.Method.Taa)
                {
                    _taaSettings = _antialiasingSettings.taaSettings;

                    GUILayout.Label("JitterSpread: " + _taaSettings.jitterSpread);
                    // Slider bounds clamp what the user can pick: jitter spread 0.1–1, sharpen
                    // 0–3, both blending factors 0–0.99.
                    _taaSettings.jitterSpread = GUILayout.HorizontalSlider(_taaSettings.jitterSpread, 0.1f, 1f);

                    GUILayout.Label("Sharpen: " + _taaSettings.sharpen);
                    _taaSettings.sharpen = GUILayout.HorizontalSlider(_taaSettings.sharpen, 0f, 3f);

                    GUILayout.Label("StationaryBlending: " + _taaSettings.stationaryBlending);
                    _taaSettings.stationaryBlending = GUILayout.HorizontalSlider(_taaSettings.stationaryBlending, 0f, 0.99f);

                    GUILayout.Label("MotionBlending: " + _taaSettings.motionBlending);
                    _taaSettings.motionBlending = GUILayout.HorizontalSlider(_taaSettings.motionBlending, 0f, 0.99f);

                    // The inner struct must go back into the outer copy before the outer copy goes
                    // to the profile on the next assignment; reversed, the TAA edits would be
                    // lost.
                    _antialiasingSettings.taaSettings = _taaSettings;
                }
                _profile.antialiasing.settings = _antialiasingSettings;
                GUILayout.EndVertical();
            }
           
        }
        /// <summary>
        /// Ambient Occlusion
        /// </summary>
        private void ShowAmbientOcclusion()
        {
            if (showAmbientOcclusionSettings)
            {
                GUILayout.BeginVertical();
                _profile.ambientOcclusion.enabled = GUILayout.Toggle(_profile.ambientOcclusion.enabled, "Enabled");

                _ambientOcclusionSettings = _profile.ambientOcclusion.settings;

                GUILayout.Label("Intensity: " + _ambientOcclusionSettings.intensity);
                // RoundToInt snaps the slider to whole steps: dragging to 1.6 stores 2, so
                // intensity only takes the values 0 through 4.
                _ambientOcclusionSettings.intensity = Mathf.RoundToInt(GUILayout.HorizontalSlider(_ambientOcclusionSettings.intensity, 0f, 4f));

                GUILayout.Label("Radius: " + _ambientOcclusionSettings.radius);
                // The box is parsed on every repaint; an empty box, a lone minus sign or any
                // non-numeric text keeps the previous value.
                _ambientOcclusionSettings.radius = BaseWindow.ParseFloat(GUILayout.TextArea(_ambientOcclusionSettings.radius.ToString()), _ambientOcclusionSettings.radius);

                GUILayout.Label("SampleCount: " + _ambientOcclusionSettings.sampleCount);
                // Same index-to-enum cast as the other grids; the label above shows the stored
                // value, not the grid index.
                _ambientOcclusionSettings.sampleCount = (AmbientOcclusionModel.SampleCount)GUILayout.SelectionGrid((int)_ambientOcclusionSettings.sampleCount, System.Enum.GetNames(typeof(AmbientOcclusionModel.SampleCount)), 2);

                _ambientOcclusionSettings.downsampling = GUILayout.Toggle(_ambientOcclusionSettings.downsampling, "Downsampling");

                _ambientOcclusionSettings.forceForwardCompatibility = GUILayout.Toggle(_ambientOcclusionSettings.forceForwardCompatibility, "ForceForwardCompatibility");

                _ambientOcclusionSettings.ambientOnly = GUILayout.Toggle(_ambientOcclusionSettings.ambientOnly, "AmbientOnly");

                _ambientOcclusionSettings.highPrecision = GUILayout.Toggle(_ambientOcclusionSettings.highPrecision, "HighPrecision");

                // Writes every AO edit above back in one assignment; the toggles before it only
                // change the local copy.
                _profile.ambientOcclusion.settings = _ambientOcclusionSettings;

                GUILayout.EndVertical();
            }
        }
        /// <summary>
        /// SSR
        /// </summary>
        private void ShowScreenSpaceReflection()
        {
            if (showScreenSpaceReflectionSettings)
            {
                GUILayout.BeginVertical();
                _profile.screenSpaceReflection.enabled = GUILayout.Toggle(_profile.screenSpaceReflection.enabled, "Enabled");

                // The outer SSR settings are copied once, and the three sub-structs are then
                // copied out of that copy.
                _screenSpaceReflectionSettings = _profile.screenSpaceReflection.settings;

                _ssrIntensity = _screenSpaceReflectionSettings.intensity;//IntensitySettings

                _ssrReflection = _screenSpaceReflectionSettings.reflection;//ReflectionSettings

                _ssrScreenEdgeMask = _screenSpaceReflectionSettings.screenEdgeMask;//ScreenEdgeMask

                GUILayout.Label("Intensity.ReflectionMultiplierMin: " + _ssrIntensity.reflectionMultiplier);
                _ssrIntensity.reflectionMultiplier = GUILayout.HorizontalSlider(_ssrIntensity.reflectionMultiplier, 0, 2);

                GUILayout.Label("Intensity.FadeDistance: " + _ssrIntensity.fadeDistance);
                _ssrIntensity.fadeDistance = GUILayout.HorizontalSlider(_ssrIntensity.fadeDistance, 0, 1000);

                GUILayout.Label("Intensity.FresnelFade: " + _ssrIntensity.fresnelFade);
                _ssrIntensity.fresnelFade = GUILayout.HorizontalSlider(_ssrIntensity.fresnelFade, 0, 1f);

                GUILayout.Label("Intensity.FresnelFadePower: " + _ssrIntensity.fresnelFadePower);
                _ssrIntensity.fresnelFadePower = GUILayout.HorizontalSlider(_ssrIntensity.fresnelFadePower, 0.1f, 10f);


                GUILayout.Label("Intensity.blendType: " + _ssrReflection.blendType);
                _ssrReflection.blendType = (ScreenSpaceReflectionModel.SSRReflectionBlendType)GUILayout.SelectionGrid((int)_ssrReflection.blendType, System.Enum.GetNames(typeof(ScreenSpaceReflectionModel.SSRReflectionBlendType)), 2);

                GUILayout.Label("Intensity.reflectionQuality: " + _ssrReflection.reflectionQuality);
                _ssrReflection.reflectionQuality = (ScreenSpaceReflectionModel.SSRResolution)GUILayout.SelectionGrid((int)_ssrReflection.reflectionQuality, System.Enum.GetNames(typeof(ScreenSpaceReflectionModel.SSRResolution)), 2);

                GUILayout.Label("Reflection.maxDistance: " + _ssrReflection.maxDistance);
                _ssrReflection.maxDistance = GUILayout.HorizontalSlider(_ssrReflection.maxDistance, 0.1f, 300);

                GUILayout.Label("Reflection.iterationCount: " + _ssrReflection.iterationCount);
                // Iteration count is a whole number between 16 and 1024; a slider position of
                // 100.4 stores 100.
                _ssrReflection.iterationCount = Mathf.RoundToInt(GUILayout.HorizontalSlider(_ssrReflection.iterationCount, 16f, 1024f));

                GUILayout.Label("Reflection.stepSize: " + _ssrReflection.stepSize);
                // Step size is likewise rounded, giving whole values from 1 to 16.
                _ssrReflection.stepSize = Mathf.RoundToInt(GUILayout.HorizontalSlider(_ssrReflection.stepSize, 1, 16));

                GUILayout.Label("Reflection.widthModifier: " + _ssrReflection.widthModifier);
                _ssrReflection.widthModifier = GUILayout.HorizontalSlider(_ssrReflection.widthModifier, 0.01f, 10f);

                GUILayout.Label("Reflection.reflectionBlur: " + _ssrReflection.reflectionBlur);
                _ssrReflection.reflectionBlur = GUILayout.HorizontalSlider(_ssrReflection.reflectionBlur, 0.1f, 8f);

                // Backface reflection is a plain bool on the reflection sub-struct, so it follows
                // the same write-back path as the sliders.
                _ssrReflection.reflectBackfaces = GUILayout.Toggle(_ssrReflection.reflectBackfaces, "ReflectBackfaces");

                GUILayout.Label("ScreenEdgeMask.Intensity: " + _ssrScreenEdgeMask.intensity);
                // Edge mask intensity ranges 0–1 and is the only screen-edge value this panel
                // edits.
                _ssrScreenEdgeMask.intensity = GUILayout.HorizontalSlider(_ssrScreenEdgeMask.intensity, 0, 1f);

                // Sub-structs go back into the outer copy first, then the outer copy goes to the
                // profile; skipping any of these three lines silently drops that group's edits.
                _screenSpaceReflectionSettings.screenEdgeMask = _ssrScreenEdgeMask;
                _screenSpaceReflectionSettings.reflection = _ssrReflection;
                _screenSpaceReflectionSettings.intensity = _ssrIntensity;

                _profile.screenSpaceReflection.settings = _screenSpaceReflectionSettings;
                GUILayout.EndVertical();
            }
        }
        /// <summary>
        /// Eye-Adaption
        /// </summary>
        private void ShowEyeAdaption()
        {
            if (showEyeAdaptionSettings)
            {
                GUILayout.BeginVertical();
                // The enabled flag is set on the model directly, before the settings copy is
                // taken.
                _profile.eyeAdaptation.enabled = GUILayout.Toggle(_profile.eyeAdaptation.enabled, "Enabled");

                _eyeAdaptionSettings = _profile.eyeAdaptation.settings;

                GUILayout.Label("LowPercent: " + _eyeAdaptionSettings.lowPercent);
                // Low and high percent are separate sliders over the same 1–99 range with no link
                // between them.
                _eyeAdaptionSettings.lowPercent = GUILayout.HorizontalSlider(_eyeAdaptionSettings.lowPercent, 1f, 99);

                GUILayout.Label("HighPercent: " + _eyeAdaptionSettings.highPercent);
                _eyeAdaptionSettings.highPercent = GUILayout.HorizontalSlider(_eyeAdaptionSettings.highPercent, 1f, 99);

                GUILayout.Label("MinLuminance: " + _eyeAdaptionSettings.minLuminance);
                // Like the AO radius, these text boxes are parsed each frame with the current
                // culture, and a cleared box keeps the previous value until it holds a valid
                // number again. There is no range check, so min may end up above max.
                _eyeAdaptionSettings.minLuminance = BaseWindow.ParseFloat(GUILayout.TextArea(_eyeAdaptionSettings.minLuminance.ToString()), _eyeAdaptionSettings.minLuminance);

                GUILayout.Label("MaxLuminance: " + _eyeAdaptionSettings.maxLuminance);
                _eyeAdaptionSettings.maxLuminance = BaseWindow.ParseFloat(GUILayout.TextArea(_eyeAdaptionSettings.maxLuminance.ToString()), _eyeAdaptionSettings.maxLuminance);

                GUILayout.Label("KeyValue: " + _eyeAdaptionSettings.keyValue);
                _eyeAdaptionSettings.keyValue = BaseWindow.ParseFloat(GUILayout.TextArea(_eyeAdaptionSettings.keyValue.ToString()), _eyeAdaptionSettings.keyValue);

                GUILayout.Label("DynamicKeyValue: " + _eyeAdaptionSettings.dynamicKeyValue);
                // The label above repeats the toggle's state; the toggle itself carries the
                // editable value.
                _eyeAdaptionSettings.dynamicKeyValue = GUILayout.Toggle(_eyeAdaptionSettings.dynamicKeyValue, "DynamicKeyValue");

                GUILayout.Label("AdaptationType: " + _eyeAdaptionSettings.adaptationType);
                // Adaptation type uses the same index-to-enum cast as the other selection grids.
                _eyeAdaptionSettings.adaptationType = (EyeAdaptationModel.EyeAdaptationType)GUILayout.SelectionGrid((int)_eyeAdaptionSettings.adaptationType, System.Enum.GetNames(typeof(EyeAdaptationModel.EyeAdaptationType)), 2);

                GUILayout.Label("SpeedUp: " + _eyeAdaptionSettings.speedUp);
                _eyeAdaptionSettings.speedUp = BaseWindow.ParseFloat(GUILayout.TextArea(_eyeAdaptionSettings.speedUp.ToString()), _eyeAdaptionSettings.speedUp);

                GUILayout.Label("speedDown: " + _eyeAdaptionSettings.speedDown);
                _eyeAdaptionSettings.speedDown = BaseWindow.ParseFloat(GUILayout.TextArea(_eyeAdaptionSettings.speedDown.ToString()), _eyeAdaptionSettings.speedDown);

                GUILayout.Label("LogMin: " + _eyeAdaptionSettings.logMin);
                // Log min is rounded to a whole number in -16 to -1; a slider position of -3.4
                // stores -3.
                _eyeAdaptionSettings.logMin = Mathf.RoundToInt(GUILayout.HorizontalSlider(_eyeAdaptionSettings.logMin, -16, -1));

                GUILayout.Label("LogMax: " + _eyeAdaptionSettings.logMax);
                // Log max is rounded the same way within 1 to 16.
                _eyeAdaptionSettings.logMax = Mathf.RoundToInt(GUILayout.HorizontalSlider(_eyeAdaptionSettings.logMax, 1, 16));
                // Every eye adaptation edit, including the parsed text boxes, reaches the profile
                // only through this assignment.
                _profile.eyeAdaptation.settings = _eyeAdaptionSettings;
                GUILayout.EndVertical();
            }
        }
        /// <summary>
        /// Color Grading
        /// </summary>
        private void ShowColorGrading()
        {
            if (showColorGradingSettings)
            {
                GUILayout.BeginVertical();
                // Color grading exposes only its enabled flag here; no grading values are edited.
                _profile.colorGrading.enabled = GUILayout.Toggle(_profile.colorGrading.enabled, "Enabled");

                _colorGradingSettings = _profile.colorGrading.settings;

                GUILayout.EndVertical();
            }
            
        }
        /// <summary>
        /// Bloom
        /// </summary>
        private void ShowBloom()
        {
            if (showBloomSettings)
            {
                GUILayout.BeginVertical();
                _profile.bloom.enabled = GUILayout.Toggle(_profile.bloom.enabled, "Enabled");
                _bloomSettings = _profile.bloom.settings;

                // Each bloom row is its own horizontal group, so its label sits to the left of its
                // control instead of above it.
                GUILayout.BeginHorizontal();
                GUILayout.Label("Threshold: " + _bloomSettings.bloom.threshold);
                // Threshold and linear threshold have separate sliders over the same 0–1.5 range.
                _bloomSettings.bloom.threshold = GUILayout.HorizontalSlider(_bloomSettings.bloom.threshold, 0f, 1.5f);
                GUILayout.EndHorizontal();


                GUILayout.BeginHorizontal();
                GUILayout.Label("Threshold Linear: " + _bloomSettings.bloom.thresholdLinear);
                _bloomSettings.bloom.thresholdLinear = GUILayout.HorizontalSlider(_bloomSettings.bloom.thresholdLinear, 0f, 1.5f);
                GUILayout.EndHorizontal();


                GUILayout.BeginHorizontal();
                GUILayout.Label("Intensity: " + _bloomSettings.bloom.intensity);
                _bloomSettings.bloom.intensity = GUILayout.HorizontalSlider(_bloomSettings.bloom.intensity, 0f, 2.5f);
                GUILayout.EndHorizontal();


                GUILayout.BeginHorizontal();
                GUILayout.Label("SoftKnee: " + _bloomSettings.bloom.softKnee);
                _bloomSettings.bloom.softKnee = GUILayout.HorizontalSlider(_bloomSettings.bloom.softKnee, 0f, 1f);
                GUILayout.EndHorizontal();


                GUILayout.BeginHorizontal();
                GUILayout.Label("Radius: " + _bloomSettings.bloom.radius);
                // Radius is not rounded, so fractional values between 1 and 7 are stored as
                // dragged.
                _bloomSettings.bloom.radius = GUILayout.HorizontalSlider(_bloomSettings.bloom.radius, 1f, 7f);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("AntiFlicker: " + _bloomSettings.bloom.antiFlicker);
                _bloomSettings.bloom.antiFlicker = GUILayout.Toggle(_bloomSettings.bloom.antiFlicker, "AntiFlicker");
                GUILayout.EndHorizontal();

                // All bloom edits, held in the nested bloom part of the settings copy, reach the
                // profile here in one assignment.
                _profile.bloom.settings = _bloomSettings;


                GUILayout.EndVertical();
            }

        }
        /// <summary>
        /// Display effects
        /// </summary>
        private void PrintEffects()
        {
            // Each button sits in its own vertical group and is followed at once by its panel, so
            // an expanded panel appears directly beneath its button. The call order here sets the
            // on-screen order, with Bloom above ColorGrading.
            GUILayout.BeginVertical();
            // GUILayout.Button returns true only on the pass that handles the click, so each click
            // flips the flag exactly once.
            if (GUILayout.Button("BuiltinDebugViews"))
            {
                showBuiltinDebugViewsSettings = !showBuiltinDebugViewsSettings;
            }
            GUILayout.EndVertical();
            ShowBuiltinDebugViews();
            GUILayout.BeginVertical();
            if (GUILayout.Button("Fog"))
            {
                showFogSettings = !showFogSettings;
            }
            GUILayout.EndVertical();
            ShowFog();
            GUILayout.BeginVertical();

            if (GUILayout.Button("Antialiasing"))
            {
                showAntialiasingSettings = !showAntialiasingSettings;
            }
            GUILayout.EndVertical();
            ShowAntialiasing();
            GUILayout.BeginVertical();
            if (GUILayout.Button("AmbientOcclusion"))
            {
                showAmbientOcclusionSettings = !showAmbientOcclusionSettings;
            }
            GUILayout.EndVertical();
            ShowAmbientOcclusion();
            GUILayout.BeginVertical();
            if (GUILayout.Button("ScreenSpaceReflection"))
            {
                showScreenSpaceReflectionSettings = !showScreenSpaceReflectionSettings;
            }
            GUILayout.EndVertical();
            ShowScreenSpaceReflection();
            GUILayout.BeginVertical();
            if (GUILayout.Button("EyeAdaption"))
            {
                showEyeAdaptionSettings = !showEyeAdaptionSettings;
            }
            GUILayout.EndVertical();
            ShowEyeAdaption();
            GUILayout.BeginVertical();
            if (GUILayout.Button("Bloom"))
            {
                showBloomSettings = !showBloomSettings;
            }
            GUILayout.EndVertical();
            ShowBloom();
            GUILayout.BeginVertical();
            if (GUILayout.Button("ColorGrading"))
            {
                showColorGradingSettings = !showColorGradingSettings;
            }
            GUILayout.EndVertical();
            ShowColorGrading();
        }

        /// <summary>
        /// Clears the cached references when the component goes away; the camera and profile
        /// themselves are not touched.
        /// </summary>
        private void OnDestroy()
        {
            DestroyCamera();
        }

        /// <summary>
        /// Despite its name, this only nulls the two fields; the camera object and the profile
        /// asset stay as they are, and a later SetCamera call can attach again.
        /// </summary>
        private void DestroyCamera()
        {
            _profile = null;
            _postProcessingCamera = null;
        }
    }
}
