/*
 * Master debugger window that lists one button per WindowsID entry and opens or destroys the
 * matching window as a child object, keeping the open ones in showingWindows. A
 * Debug_ProfilingWindow button press from the input service toggles the manager, its open windows
 * and, when a VR device is present, the vrpd object. Injection hides everything at once, so Start,
 * and with it the loading of the saved layout, waits until the first toggle. SaveLayout and
 * LoadLayout write and read the open windows' ids, positions and colours in the same order.
 */
using System.Collections.Generic;
using TellaDor.Services;
using Zenject;
using UnityEngine;
using UnityEngine.VR;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class PerformanceDebuggerManager : BaseWindow
    {
        #region Vars
        public GameObject vrpd;
        private IInputService inputService;
        private DiContainer container;

        private bool show = true;

        private Vector2 size = new Vector2(170, 30);

        /// <summary>
        /// Holds only the windows currently open; the presence of a key is what SwitchWindow and
        /// IsOpen test.
        /// </summary>
        private Dictionary<WindowsID.Id, BaseWindow> showingWindows = new Dictionary<WindowsID.Id, BaseWindow>();

        private List<WindowsID.Id> allIds = WindowsID.AllIds();
        #endregion Vars

        #region MonoBehaviour Methods
        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override string WindowName()
        {
            return "Debugger Manager";
        }
        #endregion MonoBehaviour Methods

        #region Init Methods
        [Inject]
        private void OnInject(IInputService inputService, DiContainer container)
        {
            // Windows persist across scenes: the scene loaded again brings another manager, which goes
            // here, as it is hidden below and starts only when shown (shown together, each would go).
            if (FindObjectsOfType<PerformanceDebuggerManager>().Length > 1)
            {
                Destroy(gameObject);
                return;
            }

            this.inputService = inputService;
            this.container = container;

            // Called with null when the service is already ready, so InitSystem skips an
            // unsubscribe it does not need.
            if (inputService.IsServiceReady)
            {
                InitSystem(null);
            }
            else
            {
                inputService.OnServiceReady += InitSystem;
            }

            // show starts true, so this first toggle leaves it false and disables the manager and
            // any windows.
            ChangeAllWindowsStatus(default(InputEventData));
            vrpd.SetActive(false);
        }

        void InitSystem(IService service)
        {
            // A non-null service means the call came from OnServiceReady, so the handler removes
            // itself and runs only once.
            if (service != null)
            {
                inputService.OnServiceReady -= InitSystem;
            }

            inputService.SubscribeButtonPressed(ChangeAllWindowsStatus, RewiredActions.Debug_ProfilingWindow);
        }

        void OnDestroy()
        {
            // A duplicate destroyed in OnInject returns before inputService is set, so it skips
            // the unsubscribe.
            if (inputService != null)
            {
                inputService.UnsubscribeButtonPressed(ChangeAllWindowsStatus, RewiredActions.Debug_ProfilingWindow);
            }
        }

        protected override void DoStart()
        {
            PerformanceDebuggerManager[] managers = FindObjectsOfType<PerformanceDebuggerManager>();

            if (managers.Length > 1)
            {
                Destroy(gameObject);
                return;
            }

            // The height grows with the id count: 30 * 17 ids = 510, set before BaseWindow's Start
            // reads WindowSize.
            size.y = size.y * allIds.Count;

            LoadLayout();
        }
        #endregion Init Methods

        #region Update and turn off/on the windows
        void ChangeAllWindowsStatus(InputEventData data)
        {
            show = !show;

            foreach (var window in showingWindows.Values)
            {
                // A disabled window stops getting OnGUI calls but keeps its place in
                // showingWindows.
                window.enabled = show;
            }

            this.enabled = show;

            if (VRDevice.isPresent)
            {
                vrpd.SetActive(show);
            }
        }
        #endregion Update and turn off/on the windows

        #region PrintMethods
        protected override void PrintWindow()
        {
            foreach (var id in allIds)
            {
                PrintButton(id);
            }
        }

        void PrintButton(WindowsID.Id id)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(id.ToString()))
            {
                SwitchWindow(id);
            }

            GUILayout.EndHorizontal();
        }
        #endregion PrintMethods

        #region Open or Close Window

        void SwitchWindow(WindowsID.Id id)
        {
            if (!showingWindows.ContainsKey(id))
            {
                ShowWindow(id);
            }
            else
            {
                HideWindow(id);
            }
        }

        void ShowWindow(WindowsID.Id id)
        {
            GameObject go = new GameObject(id.ToString());
            // The mapped type is added by reflection and cast to BaseWindow for access to the
            // shared fields.
            BaseWindow window = (BaseWindow)go.AddComponent(WindowsID.GetTypeForId(id));

            if (container != null)
            {
                container.Inject(window);
            }

            go.transform.parent = transform;

            // The enum value, 1 to 17, becomes the GUI window id, so no two open windows share
            // one.
            window.windowIndex = (int)id;

            // The indexer replaces any entry already under this id instead of throwing.
            showingWindows[id] = window;
        }

        void HideWindow(WindowsID.Id id)
        {
            Destroy(showingWindows[id].gameObject);
            showingWindows.Remove(id);
        }
        #endregion

        #region SaveLoad

        public void Save(WindowsID.Id id, string fileName)
        {
            if (!showingWindows.ContainsKey(id))
            {
                return;
            }

            showingWindows[id].DoSave(fileName);
        }

        public void SaveLayout()
        {
            const string CONFIG_FILE_NAME = "PQPerformanceLayout";
            const string EXTENSION = "pdlt";

            FENVENIA.FileManager.FileWriterUtils.CreateFile(CONFIG_FILE_NAME, EXTENSION);

            foreach (var id in showingWindows.Keys)
            {
                // The Save window is left out of the layout, so loading never reopens it.
                if (id == WindowsID.Id.Save) continue;

                // Each record is the id as an int, then the Rect, then the Color; LoadLayout reads
                // them back in this order.
                FENVENIA.FileManager.FileWriterUtils.Write((int)id);
                FENVENIA.FileManager.FileWriterUtils.Write(showingWindows[id].windowPosition);
                FENVENIA.FileManager.FileWriterUtils.Write(showingWindows[id].currentColor);
            }

            FENVENIA.FileManager.FileWriterUtils.CloseFile();
        }

        public bool IsOpen(WindowsID.Id id)
        {
            return showingWindows.ContainsKey(id);
        }

        private void LoadLayout()
        {
            const string CONFIG_FILE_NAME = "PQPerformanceLayout";
            const string EXTENSION = "pdlt";

            if (!FENVENIA.FileManager.FileReaderUtils.OpenFile(CONFIG_FILE_NAME, EXTENSION))
            {
                return;
            }

            while (!FENVENIA.FileManager.FileReaderUtils.EndOfFile())
            {
                // Records are read until end of file; an int with no WindowsID entry fails in
                // GetTypeForId.
                WindowsID.Id id = (WindowsID.Id)FENVENIA.FileManager.FileReaderUtils.ReadInt();

                ShowWindow(id);
                // The new window's Start runs later, and its Open resets width and height to its
                // WindowSize, so of the stored Rect mainly x and y persist.
                showingWindows[id].windowPosition = FENVENIA.FileManager.FileReaderUtils.ReadRect();
                showingWindows[id].currentColor = FENVENIA.FileManager.FileReaderUtils.ReadColor();
            }

            FENVENIA.FileManager.FileReaderUtils.CloseFile();
        }

        #endregion
    }
}
