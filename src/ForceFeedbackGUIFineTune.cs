/*
 * Runtime tuning panel, drawn with IMGUI, that edits force-feedback sensor parameters while the
 * game runs. Zenject calls Init, which waits for the vehicle-ready event. OnVehicleReady then
 * fetches the vehicle's SensorController and pulls its accelerometer, self-alignment torque,
 * vibration and rotation objects out of private fields by name. Update flips the draw flag on the
 * PausaOverlay button. While draw is set, OnGUI lays out four collapsible sections whose sliders
 * write straight back into those objects and into the ForcefeedbackHardwareConnection found in
 * Start. The sensor fields stay null until the vehicle-ready event fires.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics.Sensor;

public class ForceFeedbackGUIFineTune : MonoBehaviour
{
    //Para poder modificar los parámetros en runtime
    //MODIFICAR en el editor, enter play mode y ver los slider.
    //Uso un gui customizado en runtime para poder modificarlo con mando.

    public bool draw;

    /// <summary>
    /// Filled by Zenject field injection; Update reads it every frame.
    /// </summary>
    [Inject]
    private TellaDor.Services.IInputService inputService;

    private VehicleDynamics.IVehicleService vehicleService;
    /// <summary>
    /// Looked up in Start, first on this GameObject and then up the parent chain; the vibration
    /// section reads and writes its ground vibration boundary through it.
    /// </summary>
    private VehicleDynamics.ForcefeedbackHardwareConnection hardwareConnection;
    /// <summary>
    /// Assigned only in OnVehicleReady, like the four sensor parts below it, which are read from
    /// this controller's private fields.
    /// </summary>
    private SensorController sensorController;
    private Accelerometer accelerometer;
    private SelftAlignmentTorque selftAlignmentTorque;
    private Vibration vibration;
    private Rotation rotation;

    public GUIStyle titleStyle;
    public GUIStyle controlStyle;
    /// <summary>
    /// Per-section Show toggles; each Draw method returns right after its toggle when its flag is
    /// false, leaving only the title and the toggle.
    /// </summary>
    public bool drawAcceleration = true;
    public bool drawSelfAlignment = true;
    public bool drawVibration = true;
    public bool drawRotation = true;

    /// <summary>
    /// Position and size of the panel; OnGUI overwrites the height on repaint so the box fits its
    /// content.
    /// </summary>
    public Rect screenRect = new Rect(100, 300, 850, 500);

    void Start()
    {
        hardwareConnection = GetComponent<VehicleDynamics.ForcefeedbackHardwareConnection>();
        if (hardwareConnection == null)
        {
            hardwareConnection = GetComponentInParent<VehicleDynamics.ForcefeedbackHardwareConnection>();
        }
    }

    void Update()
    {
        // GetButtonDown is true only in the frame the button goes down, so each press toggles the
        // panel once.
        if (inputService.GetButtonDown((int)Training.Input.RewiredActions.PausaOverlay))
        {
            draw = !draw;
        }
    }

    void OnGUI()
    {
        if (!draw)
        {
            return;
        }

        // Everything up to EndArea is laid out inside screenRect, with the four sections stacked
        // in this order.
        GUILayout.BeginArea(screenRect, "Force Feedback Fine Tune", GUI.skin.GetStyle("Box"));
        GUILayout.Space(20);
        DrawSelfAlignmentParams();
        DrawAccelerationParams();
        DrawVibration();
        DrawRotation();
        // After the last section this is the rect of the final control drawn, in area coordinates.
        var rect = GUILayoutUtility.GetLastRect();
        // GUILayoutUtility.GetLastRect only holds real values during the Repaint event, so the
        // height is updated then; for example, a last control ending at y = 610 gives a height of
        // 650.
        if (Event.current.type == EventType.Repaint)
            screenRect.height = rect.yMax + 40;
        GUILayout.EndArea();
    }

    private void DrawSelfAlignmentParams()
    {
        GUILayout.Label("SelfAlignment", titleStyle);
        drawSelfAlignment = GUILayout.Toggle(drawSelfAlignment, "Show");
        if (!drawSelfAlignment)
        {
            return;
        }

        // Each slider takes the current value and returns the possibly moved one, which is written
        // straight back, so the sensor sees the edit in the same frame; the ranges are 0–3, 0–2,
        // 0–1 and 0–3.
        selftAlignmentTorque.logicalTireWidth = DrawValue("Logical Tire Width", selftAlignmentTorque.logicalTireWidth, 0f, 3f);
        selftAlignmentTorque.weightIntensity = DrawValue("Weight Intensity", selftAlignmentTorque.weightIntensity, 0f, 2f);
        selftAlignmentTorque.nonLinearBias = DrawValue("Non Linear Bias", selftAlignmentTorque.nonLinearBias, 0f, 1f);
        selftAlignmentTorque.forceIntensity = DrawValue("Force Intensity", selftAlignmentTorque.forceIntensity, 0f, 3f);
        // Read-only readouts, formatted to two decimals.
        GUILayout.TextArea("SelfAligment Raw: " + selftAlignmentTorque.rawSelfAlignment.ToString("F2"));
        GUILayout.TextArea("SelfAligment Normalized: " + selftAlignmentTorque.normalizedSelfAlignment.ToString("F2"));
    }

    void DrawAccelerationParams()
    {
        GUILayout.Label("Acceleration", titleStyle);
        drawAcceleration = GUILayout.Toggle(drawAcceleration, "Show");
        if (!drawAcceleration)
        {
            return;
        }

        // The smoothing controls appear only while noise filtering is on, and they add - and +
        // buttons that step by 0.01 beside the slider.
        accelerometer.doFilterNoise = GUILayout.Toggle(accelerometer.doFilterNoise, "Filter Noise");
        if (accelerometer.doFilterNoise)
        {
            accelerometer.noiseFilter.smoothingFactor = DrawValueWithButtons("Smoothing Factor", accelerometer.noiseFilter.smoothingFactor, 0f, 1f, 0.01f);
            accelerometer.noiseFilter.trendSmoothingFactor = DrawValueWithButtons("Trend Smoothing Factor", accelerometer.noiseFilter.trendSmoothingFactor, 0f, 1f, 0.01f);
        }
        GUILayout.TextArea("Acceleration Raw: " + sensorController.AccelerationRaw);
        GUILayout.TextArea("Acceleration Normalized: " + sensorController.AccelerationNormalized);
    }

    private void DrawVibration()
    {
        GUILayout.Label("Vibration", titleStyle);
        drawVibration = GUILayout.Toggle(drawVibration, "Show");
        if (!drawVibration)
        {
            return;
        }

        // Decided from the boundary as it was before this frame's slider edit below. For example,
        // ground vibration 0.3 with a boundary of 0.2 selects Ground, so the ground controls are
        // tinted green while the engine ones stay white.
        var drawGround = sensorController.GroundVibrationNormalized > hardwareConnection.groundVibrationMinBoundary;
        var selected = drawGround ? "Ground" : "Engine";

        hardwareConnection.groundVibrationMinBoundary = DrawValue("Ground Vibration Min Boundary", hardwareConnection.groundVibrationMinBoundary, 0f, 1f);
        GUILayout.TextArea("Selected: " + selected);

        // GUI.color tints every control drawn after it until it is reset, so each vibration group
        // takes the colour set just before it.
        GUI.color = drawGround ? Color.white : Color.green;
        vibration.engineVibration.intesityModifier = DrawValue("Engine Vibration Intensity Modifier", vibration.engineVibration.intesityModifier, 0f, 2f);
        vibration.engineVibration.intesityNonLinearBias = DrawValue("Engine Vibration Bias Lerp", vibration.engineVibration.intesityNonLinearBias, 0f, 1f);

        GUILayout.TextArea("Engine Vibration Raw: " + sensorController.EngineVibrationRaw.ToString("f2"));
        GUILayout.TextArea("Engine Vibration Normalized: " + sensorController.EngineVibrationNormalized.ToString("f2"));

        GUI.color = drawGround ? Color.green : Color.white;
        vibration.groundVibration.intensityModifier = DrawValue("Ground Vibration Intensity Modifier", vibration.groundVibration.intensityModifier, 0f, 2f);
        vibration.groundVibration.intesityNonLinearBias = DrawValue("Ground Vibration Bias Lerp", vibration.groundVibration.intesityNonLinearBias, 0f, 1f);

        GUILayout.TextArea("Ground Vibration Normalized " + sensorController.GroundVibrationNormalized.ToString("f2"));

        // Restores the tint to the control style's text colour; this runs only when the vibration
        // section is shown.
        GUI.color = controlStyle.normal.textColor;
    }

    private void DrawRotation()
    {
        GUILayout.Label("Rotation", titleStyle);
        drawRotation = GUILayout.Toggle(drawRotation, "Show");
        if (!drawRotation)
        {
            return;
        }

        // The edits go to local copies and reach the rotation object only through the two
        // assignments after the sliders.
        var maxAngles = rotation.maxAngles;
        var nonLinearBias = rotation.nonLinearBias;

        // The sliders limit X and Z to 0–30 and Y to 0–180.
        maxAngles.x = DrawValue("Max Angles X", maxAngles.x, 0f, 30f);
        maxAngles.y = DrawValue("Max Angles Y", maxAngles.y, 0f, 180f);
        maxAngles.z = DrawValue("Max Angles Z", maxAngles.z, 0f, 30f);

        nonLinearBias.x = DrawValue("Bias X", nonLinearBias.x, 0f, 1f);
        nonLinearBias.y = DrawValue("Bias Y", nonLinearBias.y, 0f, 1f);
        nonLinearBias.z = DrawValue("Bias Z", nonLinearBias.z, 0f, 1f);

        rotation.maxAngles = maxAngles;
        rotation.nonLinearBias = nonLinearBias;

        GUILayout.TextArea("Rotation Raw: " + sensorController.RotationRaw);
        GUILayout.TextArea("Rotation Normalized: " + sensorController.RotationNormalized);
    }

    /// <summary>
    /// Draws, on one row, a label with the value to two decimals and a slider between min and max,
    /// then returns the slider's value; the label shows the value as it was before this frame's
    /// drag.
    /// </summary>
    private float DrawValue(string fieldName, float value, float min, float max)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(fieldName + " : " + value.ToString("F2"), controlStyle);

        value = GUILayout.HorizontalSlider(value, min, max);
        GUILayout.EndHorizontal();
        return value;
    }

    /// <summary>
    /// Same row as DrawValue plus - and + buttons that move the value by inc and clamp it to the
    /// range: with inc 0.01 and max 1, pressing + at 0.995 gives 1.
    /// </summary>
    private float DrawValueWithButtons(string fieldName, float value, float min, float max, float inc)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(fieldName + " : " + value.ToString("F2"), controlStyle);

        value = GUILayout.HorizontalSlider(value, min, max);
        if (GUILayout.Button("-"))
        {
            value = Mathf.Max(min, value - inc);
        }
        if (GUILayout.Button("+"))
        {
            value = Mathf.Min(max, value + inc);
        }
        GUILayout.EndHorizontal();
        return value;
    }

    /// <summary>
    /// Zenject calls this injected method with the vehicle service; the sensor references arrive
    /// later through OnVehicleReady.
    /// </summary>
    [Inject]
    private void Init(VehicleDynamics.IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;

        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        // Cast to the concrete SensorController because the four parts below are private fields of
        // that class, read through ReflectionUtils by field name.
        sensorController = (SensorController)vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
        accelerometer = ReflectionUtils.GetPrivateField<Accelerometer>("accelerometer", sensorController, false);
        selftAlignmentTorque = ReflectionUtils.GetPrivateField<SelftAlignmentTorque>("selftAlignmentTorque", sensorController, false);
        vibration = ReflectionUtils.GetPrivateField<Vibration>("vibration", sensorController, false);
        rotation = ReflectionUtils.GetPrivateField<Rotation>("rotation", sensorController, false);
    }
}
