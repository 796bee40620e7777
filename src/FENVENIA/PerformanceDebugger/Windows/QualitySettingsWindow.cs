/*
 * Draws a debug window for viewing and changing Unity's QualitySettings, split into sections that
 * expand or collapse. Settings with a fixed set of choices use buttons that write QualitySettings
 * at once. Numeric settings are edited in a text area backed by a buffer field, and only a Set
 * button copies the buffer into QualitySettings. The buffers are filled once by DoStart; until
 * then they hold their field defaults. Each row's label reads QualitySettings directly, so it
 * shows the live value even while the buffer holds an edit that has not been applied.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class QualitySettingsWindow : BaseWindow
	{

		public QualitySettingsWindow()
		{
		}

		private Vector2 size = new Vector2(300, 210);
		/// <summary>
		/// Kept in a field because BeginScrollView returns the new offset each frame and IMGUI
		/// remembers nothing between frames; without it the view would snap back to the top.
		/// </summary>
		private Vector2 scrollPosition = Vector2.zero;

		/// <summary>
		/// Callers pass the field's own current value as the fallback, so rejected input leaves the
		/// buffer unchanged: with a buffer of 3, "12a" returns 3. Text too large for an int also
		/// fails TryParse, so "99999999999" returns the fallback.
		/// </summary>
		private static int ParseIntOr(string text, int fallback)
		{
			int value;
			return int.TryParse(text, out value) ? value : fallback;
		}

		protected override Vector2 WindowSize()
		{
			return size;
		}
	

		/// <summary>
		/// Copies the live values into the edit buffers. The button-driven sections (quality level,
		/// anisotropic, antialiasing, shadow type, resolution and projection) have no buffers
		/// because they read and write QualitySettings directly.
		/// </summary>
		protected override void DoStart()
		{
			LODStart();
			ShadowsStart();
			VSyncStart ();
			LightsStart ();
			MiscelaneaStart ();
		}

		/// <summary>
		/// Sections are drawn in this fixed order inside one scroll view. A collapsed section
		/// returns after its header row, and every section balances its own Begin/End calls before
		/// returning, so the scroll view closes correctly in either state.
		/// </summary>
		protected override void PrintWindow()
		{
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);
			PrintQualityLevel();
			PrintAnisotropic();
			PrintAntialiasing();
			PrintLOD();
			PrintShadows();
			PrintVSync ();
			PrintLighs ();
			PrintMiscelanea ();
			GUILayout.EndScrollView();
		}

		/// <summary>
		/// Each section has its own expanded flag, and all of them start collapsed. The arrow
		/// button flips the flag and shows ▼ when the section is open and ▶ when it is closed.
		/// </summary>
		private bool showQualityLevel = false;
		private void PrintQualityLevel()
		{
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (showQualityLevel ? "▼" : "▶", GUILayout.Width (25))) {
				showQualityLevel = !showQualityLevel;
			}
			GUILayout.Label ("Quality Level");
			GUILayout.EndHorizontal();
			if (!showQualityLevel) {
				return;
			}
			GUILayout.BeginHorizontal();
			// The current level is used as an index into the names array. For example, level 2
			// prints "Quality Level: 2: " followed by names[2].
			GUILayout.Label(string.Format("Quality Level: {0}: {1}", QualitySettings.GetQualityLevel(),QualitySettings.names[QualitySettings.GetQualityLevel()]));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if(GUILayout.Button("▲"))
			{
				// The true argument tells Unity to apply expensive changes such as antialiasing as
				// well. Both buttons act immediately and need no buffer.
				QualitySettings.IncreaseLevel(true);
			}
			if(GUILayout.Button("▼"))
			{
				QualitySettings.DecreaseLevel(true);
			}
			GUILayout.EndHorizontal();
		}

		private bool showAnisotropic = false;
		private void PrintAnisotropic()
		{
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (showAnisotropic ? "▼" : "▶", GUILayout.Width (25))) {
				showAnisotropic = !showAnisotropic;
			}
			GUILayout.Label ("Anisotropic");
			GUILayout.EndHorizontal();
			if (!showAnisotropic) {
				return;
			}
			GUILayout.BeginHorizontal();
			// Concatenation prints the enum value by name, for example "Anisotropic Level:
			// Enable".
			GUILayout.Label("Anisotropic Level: " + QualitySettings.anisotropicFiltering);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			if(GUILayout.Button ("Disable"))
			{
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
			}
			if(GUILayout.Button ("Enable"))
			{
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
			}
			if(GUILayout.Button ("Force Enable"))
			{
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
			}
			GUILayout.EndHorizontal ();
		}

		private bool showAntialiasing = false;
		private void PrintAntialiasing()
		{
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (showAntialiasing ? "▼" : "▶", GUILayout.Width (25))) {
				showAntialiasing = !showAntialiasing;
			}
			GUILayout.Label ("Antialiasing");
			GUILayout.EndHorizontal();
			if (!showAntialiasing) {
				return;
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label("Antialiasing Level: " + QualitySettings.antiAliasing);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			// Only these four sample counts are offered, and each one takes effect as soon as its
			// button is clicked.
			if(GUILayout.Button ("0"))
			{
				QualitySettings.antiAliasing = 0;
			}
			if(GUILayout.Button ("2"))
			{
				QualitySettings.antiAliasing = 2;
			}
			if(GUILayout.Button ("4"))
			{
				QualitySettings.antiAliasing = 4;
			}
			if(GUILayout.Button ("8"))
			{
				QualitySettings.antiAliasing = 8;
			}
			GUILayout.EndHorizontal ();
		}

		/// <summary>
		/// Edit buffers for the two LOD fields. Either one can differ from QualitySettings until
		/// its Set button is pressed.
		/// </summary>
		private float lodBias;
		private int maximumLODLevel;
		private void LODStart()
		{
			lodBias = QualitySettings.lodBias;
			maximumLODLevel = QualitySettings.maximumLODLevel;
		}
		private bool showLOD = false;
		private void PrintLOD()
		{
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (showLOD ? "▼" : "▶", GUILayout.Width (25))) {
				showLOD = !showLOD;
			}
			GUILayout.Label ("LOD");
			GUILayout.EndHorizontal();
			if (!showLOD) {
				return;
			}
			// When the LOD section is expanded, the bias row is drawn above the maximum-level row.
			PrintLODBias();
			PrintLODLevel();
		}

		private void PrintLODLevel()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("LOD Maximum Level: {0}", QualitySettings.maximumLODLevel));
			// The field is parsed again every frame; text that int.TryParse rejects (empty, a
			// sign alone, letters) keeps the previous value.
			maximumLODLevel = ParseIntOr( GUILayout.TextArea(maximumLODLevel.ToString()), maximumLODLevel);
			// Set writes whatever the buffer holds. If you type 2 and press Set, maximumLODLevel
			// becomes 2; if you type 2 and don't press it, the value stays in the buffer only.
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.maximumLODLevel = maximumLODLevel;
			}
			GUILayout.EndHorizontal();
		}

		private void PrintLODBias()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("LOD Bias: {0}", QualitySettings.lodBias));
			// The parse uses the current culture, so the decimal separator the field accepts
			// follows the machine's locale, the same one ToString writes.
			lodBias = ParseFloat( GUILayout.TextArea(lodBias.ToString()), lodBias);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.lodBias= lodBias;
			}
			GUILayout.EndHorizontal();
		}

		/// <summary>
		/// Buffers for the shadow settings edited as text. The enum-valued shadow settings are
		/// changed by buttons, so they need no buffer.
		/// </summary>
		private float shadowDistance;	
		private float shadowNearPlaneOffset;
		private int shadowCascades;
		private float shadowCascade2Split;
		private Vector3 shadowCascade4Split = Vector3.zero;
		private void ShadowsStart()
		{
			shadowDistance  = QualitySettings.shadowDistance;
			shadowNearPlaneOffset = QualitySettings.shadowNearPlaneOffset;
			shadowCascades = QualitySettings.shadowCascades;
			shadowCascade2Split = QualitySettings.shadowCascade2Split;
			shadowCascade4Split = QualitySettings.shadowCascade4Split;
		}
		private bool showShadows = false;
		private void PrintShadows()
		{
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (showShadows ? "▼" : "▶", GUILayout.Width (25))) {
				showShadows = !showShadows;
			}
			GUILayout.Label ("Shadows");
			GUILayout.EndHorizontal();
			if (!showShadows) {
				return;
			}
			// The three button rows come first, followed by the four text-edited rows in this
			// order.
			PrintShadowType();
			PrintShadowResolution();
			PrintShadowProjection();
			PrintShadowDistance();
			PrintShadowNearPlaneOffset();
			PrintShadowCascade();
			PrintShadowCascade2Split();
			PrintShadowCascade4Split();
		}
		private void PrintShadowType()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Shadow Type: " + QualitySettings.shadows);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			if(GUILayout.Button ("Disable"))
			{
				QualitySettings.shadows = ShadowQuality.Disable;
			}
			if(GUILayout.Button ("Hard"))
			{
				QualitySettings.shadows = ShadowQuality.HardOnly;
			}
			if(GUILayout.Button ("All"))
			{
				QualitySettings.shadows = ShadowQuality.All;
			}
			GUILayout.EndHorizontal ();
		}

		private void PrintShadowDistance()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("Shadow Distance: {0}",QualitySettings.shadowDistance));
			// The buffer is passed as the second argument, which is the same pattern ParseIntOr
			// uses for its fallback.
			shadowDistance = ParseFloat( GUILayout.TextArea(shadowDistance.ToString()), shadowDistance);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.shadowDistance  = shadowDistance;
			}
			GUILayout.EndHorizontal();
		}

		private void PrintShadowNearPlaneOffset()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("Shadow Near Offset: {0}",
			                              							QualitySettings.shadowNearPlaneOffset));
			shadowNearPlaneOffset = ParseFloat( GUILayout.TextArea(shadowNearPlaneOffset.ToString()), shadowNearPlaneOffset);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.shadowNearPlaneOffset = shadowNearPlaneOffset;
			}
			GUILayout.EndHorizontal();
		}

		private void PrintShadowResolution()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Shadow Resolution: " + QualitySettings.shadowResolution);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			if(GUILayout.Button ("Low"))
			{
				QualitySettings.shadowResolution = ShadowResolution.Low;
			}
			if(GUILayout.Button ("Mid"))
			{
				QualitySettings.shadowResolution = ShadowResolution.Medium;
			}
			if(GUILayout.Button ("High"))
			{
				QualitySettings.shadowResolution = ShadowResolution.High;
			}
			if(GUILayout.Button ("Very High"))
			{
				QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
			}
			GUILayout.EndHorizontal ();
		}

		private void PrintShadowProjection()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Shadow Projection: " + QualitySettings.shadowProjection);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			if(GUILayout.Button ("Close"))
			{
				QualitySettings.shadowProjection = ShadowProjection.CloseFit;
			}
			if(GUILayout.Button ("Stable"))
			{
				QualitySettings.shadowProjection = ShadowProjection.StableFit;
			}
			GUILayout.EndHorizontal ();
		}

		private void PrintShadowCascade()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("Shadow Cascade: {0}",
			                              							QualitySettings.shadowCascades));
			// The cascade count is edited as an int through ParseIntOr, so text that is not a
			// whole number keeps the previous count.
			shadowCascades = ParseIntOr( GUILayout.TextArea(shadowCascades.ToString()), shadowCascades);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.shadowCascades= shadowCascades;
			}
			GUILayout.EndHorizontal();
		}

		private void PrintShadowCascade2Split()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("Shadow Cascade 2 Split: {0}",
			                              							QualitySettings.shadowCascade2Split));
			shadowCascade2Split = ParseFloat( GUILayout.TextArea(shadowCascade2Split.ToString()), shadowCascade2Split);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.shadowCascade2Split = shadowCascade2Split;
			}
			GUILayout.EndHorizontal();
		}

		private void PrintShadowCascade4Split()
		{
			GUILayout.BeginHorizontal();
			// The label prints the live Vector3 using its default ToString.
			GUILayout.Label(string.Format("Shadow Cascade 4 Split: {0}",
			                              QualitySettings.shadowCascade4Split));
			// Each of x, y and z has its own text area on the same row, and Set sends all three
			// together as one vector.
			shadowCascade4Split.x = ParseFloat( GUILayout.TextArea(shadowCascade4Split.x.ToString()), shadowCascade4Split.x);
			shadowCascade4Split.y = ParseFloat( GUILayout.TextArea(shadowCascade4Split.y.ToString()), shadowCascade4Split.y);
			shadowCascade4Split.z = ParseFloat( GUILayout.TextArea(shadowCascade4Split.z.ToString()), shadowCascade4Split.z);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.shadowCascade4Split = shadowCascade4Split;
			}
			GUILayout.EndHorizontal();
		}
		
		private int vSyncCount;
		private void VSyncStart()
		{
			vSyncCount = QualitySettings.vSyncCount;
		}
		private bool showVSync;
		private void PrintVSync()
		{
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (showVSync ? "▼" : "▶", GUILayout.Width (25))) {
				showVSync = !showVSync;
			}
			GUILayout.Label ("VSync");
			GUILayout.EndHorizontal();
			if (!showVSync) {
				return;
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("VSync Count: {0}",QualitySettings.vSyncCount));
			vSyncCount = ParseIntOr( GUILayout.TextArea(vSyncCount.ToString()), vSyncCount);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				// The new count is applied only when Set is pressed. Typing alone changes nothing
				// but the buffer.
				QualitySettings.vSyncCount = vSyncCount;
				
			}
			GUILayout.EndHorizontal();
		}

		private int pixelLightCount;
		private void LightsStart()
		{
			pixelLightCount = QualitySettings.pixelLightCount;
		}
		private bool showLighs;
		private void PrintLighs()
		{
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (showLighs ? "▼" : "▶", GUILayout.Width (25))) {
				showLighs = !showLighs;
			}
			GUILayout.Label ("Lighs");
			GUILayout.EndHorizontal();
			if (!showLighs) {
				return;
			}
			PrintPixelLightCount();
			GUILayout.BeginHorizontal();
			// This toggle reads and writes QualitySettings directly every frame, so it has no
			// buffer and a click applies at once.
			QualitySettings.realtimeReflectionProbes = GUILayout.Toggle(QualitySettings.realtimeReflectionProbes,"RealTime Reflection Probes");
			GUILayout.EndHorizontal();
		}

		private void PrintPixelLightCount()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("Pixel Light Count: {0}",QualitySettings.pixelLightCount));
			pixelLightCount = ParseIntOr( GUILayout.TextArea(pixelLightCount.ToString()), pixelLightCount);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.pixelLightCount = pixelLightCount;
				
			}
			GUILayout.EndHorizontal();
		}


		/// <summary>
		/// Edit buffer for the max queued frames setting, filled by MiscelaneaStart.
		/// </summary>
		private int maxQueuedFrames;
		private void MiscelaneaStart()
		{
			maxQueuedFrames = QualitySettings.maxQueuedFrames;
		}
		private bool showMiscelanea;
		private void PrintMiscelanea()
		{
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (showMiscelanea ? "▼" : "▶", GUILayout.Width (25))) {
				showMiscelanea = !showMiscelanea;
			}
			GUILayout.Label ("Miscelanea");
			GUILayout.EndHorizontal();
			if (!showMiscelanea) {
				return;
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("Max Queued Frames: {0}",QualitySettings.maxQueuedFrames));
			// Same parse-every-frame rule as the other numeric fields: text that cannot be parsed
			// keeps the previous value.
			maxQueuedFrames = ParseIntOr( GUILayout.TextArea(maxQueuedFrames.ToString()), maxQueuedFrames);
			if(GUILayout.Button("Set",GUILayout.Width(30)))
			{
				QualitySettings.maxQueuedFrames = maxQueuedFrames;
				
			}
			GUILayout.EndHorizontal();
		}

		/// <summary>
		/// Only the file name is passed on, so unapplied edits in this window's buffers do not
		/// reach what gets written.
		/// </summary>
		public override void DoSave (string fileName)
		{
			FileManagers.QualitySettingsFileManager.Write (fileName);
		}
	}
}
