using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENVENIA.PerformanceDebugger.VR
{
    public class PerformanceDebuggerVR : MonoBehaviour
    {
        int lastCameraIndex;

        void OnEnable()
        {
            // We have to assign a camera to the performance debugger VR
            Camera[] camsArray = FindObjectsOfType<Camera>();
            Canvas panelCanvas = GetComponent<Canvas>();
            // Uses whichever camera FindObjectsOfType returns first; that order is not defined,
            // and an empty scene throws.
            panelCanvas.worldCamera = camsArray[0];
            panelCanvas.planeDistance = 2f;
        }

        public void NextCamera()
        {
            Canvas panelCanvas = GetComponent<Canvas>();
            // We have to assign a camera to the performance debugger VR
            List<Camera> camList = FindObjectsOfType<Camera>().ToList();
            int index = camList.IndexOf(panelCanvas.worldCamera);

            // Wraps to the first camera after the last. If the current camera is not found,
            // IndexOf gives -1 and this moves to index 0.
            index = index == camList.Count - 1 ? 0 : index+1;

            panelCanvas.worldCamera = camList[index];
            panelCanvas.planeDistance = 2f;
        }
    }
}
