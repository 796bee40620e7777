/*
 * Debug overlay for adjusting mirror placement at runtime. A debug input action toggles the panel
 * and re-finds a fixed set of mirror objects by name each time. OnGUI shows sliders for a general
 * scale factor and for each mirror's scale, local position and rotation, and writes the values
 * straight back to the transforms. The values can also be dumped to a semicolon-separated file.
 * The input subscription is made only once the input service reports ready.
 */
using TellaDor.Services;
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using System.Linq;
using Zenject;

public class RearviewRuntimeTool : MonoBehaviour
{
    [Inject]
    private IInputService inputService;

    const string LeftRvName = "RearViewLeft_bn";
    const string RightRvName = "RearViewRight_bn";
    const string TopFrontRvName = "RearViewFrontSup_bn";
    const string TopRightRvName = "RearViewLatSup_bn";
    const string RearviewBackInterior = "RearviewBackInterior_bn";
    const string RearviewFrontInterior = "RearviewFrontInterior_bn";
    const string RearviewCenterInterior = "RearViewCenter_bn";

    private bool shouldShow = false;
    private Vector2 scrollPosition;
    private List<GameObject> rearViews = new List<GameObject>();
    private List<float> scaleFactors = new List<float>();
    private float scaleFactor = 1;

    /// <summary>
    /// If no input service is available the component removes itself. When the service is already
    /// ready, OnInputReady is called with null, which tells it there is no event subscription to
    /// undo.
    /// </summary>
    [Inject]
    void Resolve(IInputService input)
    {
        inputService = input;
        if(inputService == null)
        {
            Destroy(this);
            return;
        }

        if (inputService.IsServiceReady)
            OnInputReady(null);
        else
            inputService.OnServiceReady += OnInputReady;
    }

    void OnInputReady(IService service)
    {
        if (service != null)
            inputService.OnServiceReady -= OnInputReady;

        inputService.SubscribeButtonPressed(OnButtonPressed, RewiredActions.Debug_CameraTool);
    }

    /// <summary>
    /// Both lists are rebuilt together so scaleFactors[i] always belongs to rearViews[i]; names not
    /// found in the scene add to neither list.
    /// </summary>
    void LoadRearviews()
    {
        rearViews.Clear();
        scaleFactors.Clear();
        LoadRearview(LeftRvName);
        LoadRearview(RightRvName);
        LoadRearview(TopFrontRvName);
        LoadRearview(TopRightRvName);
        LoadRearview(RearviewBackInterior);
        LoadRearview(RearviewFrontInterior);
        LoadRearview(RearviewCenterInterior);
    }

    void OnDestroy()
    {
        rearViews.Clear();
        rearViews = null;
        scaleFactors.Clear();
        scaleFactors = null;
    }

    void LoadRearview(string name)
    {
        GameObject go = GameObject.Find(name);
        if (ObjectUtil.IsNull(go))
            return;

        rearViews.Add(go);
        // The starting per-mirror factor is taken from the current X scale only, with the general
        // factor divided out. A mirror that is not scaled uniformly becomes uniform once OnGUI
        // applies the scale.
        float currentScale = rearViews.Last().transform.localScale.x;
        // Example: a localScale.x of 0.6 with a general factor of 1.5 stores 0.4, so the next
        // OnGUI gives 1.5 * 0.4 = 0.6 again; with a general factor of 0 the raw scale is stored.
        scaleFactors.Add(scaleFactor != 0 ? currentScale / scaleFactor : currentScale);
    }

    /// <summary>
    /// Mirrors are reloaded on every press, including the one that hides the panel, so the list
    /// reflects the objects present at that moment.
    /// </summary>
    void OnButtonPressed(InputEventData inputEventData)
    {
        LoadRearviews();
        shouldShow = !shouldShow;
    }

    void OnGUI()
    {
        if (!shouldShow)
            return;

        GUILayout.BeginArea(RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0.25f, 0f, 0.25f, 1f));

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);

        if (GUILayout.Button("Write To File"))
        {
            WriteFile();
        }
        RuntimeOnGUIUtils.PrintTitle("----> Rearview Options <----");
        RuntimeOnGUIUtils.PrintSlider("General Scale Factor", scaleFactor, 0, 2, out scaleFactor);
        for (int i = 0; i < rearViews.Count; i++)
        {
            float scale = scaleFactors[i];
            Vector3 pos = rearViews[i].transform.localPosition;
            Vector3 rot = rearViews[i].transform.localEulerAngles;
            RuntimeOnGUIUtils.PrintTitle("----> " + rearViews[i].name.Replace("_bn", string.Empty) + " <----");
            RuntimeOnGUIUtils.PrintSlider("Scale", scaleFactors[i], 0, 2, out scale);

            // The bounds are recomputed from the current position every frame, so the slider range
            // follows the value and stays 2 units on each side of it.
            RuntimeOnGUIUtils.PrintVector3Slider("Position", rearViews[i].transform.localPosition, rearViews[i].transform.localPosition+Vector3.one*-2, rearViews[i].transform.localPosition + Vector3.one * 2, out pos);
            RuntimeOnGUIUtils.PrintVector3Slider("Rotation", rearViews[i].transform.localEulerAngles, Vector3.zero, Vector3.one * 359, out rot);
            scaleFactors[i] = scale;
            rearViews[i].transform.localPosition = pos;
            rearViews[i].transform.localEulerAngles = rot;

        }

        GUILayout.EndScrollView();

        GUILayout.EndArea();

        // Scale is applied after the layout block on every OnGUI call and uniformly on all axes: a
        // general factor of 1.5 and a mirror factor of 0.8 give localScale (1.2, 1.2, 1.2).
        for (int i = 0; i < rearViews.Count; i++)
        {
            rearViews[i].transform.localScale = Vector3.one * scaleFactor * scaleFactors[i];
        }
    }

    /// <summary>
    /// Writes a header line and the general factor, then four lines per mirror (name, position,
    /// rotation, scale factor), with fields separated by semicolons.
    /// </summary>
    void WriteFile()
    {
        List<string> lines = new List<string>();
        lines.Add("Rearview Options");
        lines.Add("General Scale Factor;" + scaleFactor);
        for (int i = 0; i < rearViews.Count; i++)
        {
            lines.AddRange(WriteRearview(rearViews[i],scaleFactors[i]));
        }
        WriteTempFileUtils.WriteFile("Temp/CameraAndRearviews.csv",lines);
    }

    List<string> WriteRearview(GameObject rearview, float scale)
    {
        return new List<string>() {
            rearview.name,
            "Local Position;" + rearview.transform.localPosition.x + ";" + rearview.transform.localPosition.y + ";" + rearview.transform.localPosition.z,
            "Local Rotation;" + rearview.transform.localEulerAngles.x + ";" + rearview.transform.localEulerAngles.y + ";" + rearview.transform.localEulerAngles.z,
            "Scale Factor;" + scale
        };
    }
}
