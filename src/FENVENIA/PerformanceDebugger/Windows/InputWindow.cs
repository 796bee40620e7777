/*
 * Records timed key presses from the keyboard or from on-screen buttons, saves and loads them as
 * time and key-name pairs, and replays them as simulated key presses in a loop. A single clock
 * field, time, serves both recording and playback. Starting either mode resets it to zero, and
 * Update advances it by the frame delta only while a mode is active. Entries enter record through
 * AddToRecord, stamped with the clock value at that moment; StopRecording writes them out and
 * LoadRecord reads the same pairs back. PrintWindow draws the controls and timeline, then calls
 * Play, which fires at most one due entry per call and wraps to the start when the list ends.
 */
using System.Collections.Generic;
using UnityEngine;
using WindowsInput;
using System.Linq;

namespace FENVENIA.PerformanceDebugger.Windows {
    public class InputWindow : BaseWindow {
        private Vector2 size = new Vector2(300, 450);
        /// <summary>
        /// Name used for both saving and loading, edited from the text field at the top of the
        /// window and always passed with "pdir" to the file helpers.
        /// </summary>
        private string fileName = "InputRecord";
        /// <summary>
        /// Play walks this list by index and fires each entry once its time has passed, so it
        /// expects ascending times; recording produces that order because the clock only grows.
        /// </summary>
        private List<KeyTime> record = new List<KeyTime>();
        private Vector2 scroll = Vector2.zero;

        private bool isRecording;

        private bool isPlaying;

        /// <summary>
        /// Index of the next entry Play will fire; it also picks the entry highlighted green in the
        /// timeline.
        /// </summary>
        private int playIndex = 0;
        /// <summary>
        /// Completed passes through the record since playback began; only StopPlaying resets it,
        /// not the wrap inside Play.
        /// </summary>
        private int nLoops = 0;

        private float time = 0f;


        public InputWindow() {}

        protected override Vector2 WindowSize() {
            
            return size;
        }

        protected override void PrintWindow() {
            GUILayout.BeginHorizontal();
            fileName = GUILayout.TextField(fileName);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            if (!isRecording) {
                if (GUILayout.Button("Start Recording")) {
                    StartRecording();
                }
            } else {
                if (GUILayout.Button("Stop Recording")) {
                    StopRecording();
                }
            }

            if (GUILayout.Button("Load Record")) {
                LoadRecord();
            }
            GUILayout.EndHorizontal();

            if (isRecording) {
                ShowRecordAttributes();
            }

            PrintTimeline();

            GUILayout.BeginHorizontal();
            if (!isPlaying) {
                // Play reads record[playIndex] as soon as isPlaying is set, so playback may only
                // start with a non-empty record.
                if (record.Any() && GUILayout.Button("Play")) {
                    StartPlaying();
                }
            } else {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Stop")) {
                    StopPlaying();
                }
                // Shows the clock and loop count, e.g. 3.5 seconds into the second pass reads
                // "03.50 - 1".
                GUILayout.Label(string.Format("{0:00.00} - {1}", time, nLoops));
                GUILayout.EndHorizontal();
            }
            GUILayout.EndHorizontal();

            // Runs after drawing, so the timeline highlight above shows the index as it was before
            // this call's key press.
            Play();
        }

        private void PrintTimeline() {
            scroll = GUILayout.BeginScrollView(scroll);
            for (int i = 0; i < record.Count; i++) {
                GUILayout.BeginHorizontal();
                // Only the next pending entry is tinted; the color is reset after the loop so
                // later controls draw white.
                GUI.contentColor = isPlaying && playIndex == i ? Color.green : Color.white;
                GUILayout.Label(string.Format("{0:0.00}: {1}", record[i].time, record[i].keyCode));
                GUILayout.EndHorizontal();
            }
            GUI.contentColor = Color.white;
            GUILayout.EndScrollView();
        }

        private void Update() {
            // Outside both modes the clock stands still.
            if (!isRecording && !isPlaying) {
                return;
            }

            if (isRecording) {
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    AddToRecord(VirtualKeyCode.ESCAPE, time);
                }

                if (Input.GetKeyDown(KeyCode.UpArrow)) {
                    AddToRecord(VirtualKeyCode.UP, time);
                }

                if (Input.GetKeyDown(KeyCode.DownArrow)) {
                    AddToRecord(VirtualKeyCode.DOWN, time);
                }

                if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                    AddToRecord(VirtualKeyCode.LEFT, time);
                }

                if (Input.GetKeyDown(KeyCode.RightArrow)) {
                    AddToRecord(VirtualKeyCode.RIGHT, time);
                }

                // Keypad Enter is stored as NUMPAD5, the same code the on-screen Enter button
                // uses, while Return keeps its own code.
                if (Input.GetKeyDown(KeyCode.KeypadEnter)) {
                    AddToRecord(VirtualKeyCode.NUMPAD5, time);
                }

                if (Input.GetKeyDown(KeyCode.Return)) {
                    AddToRecord(VirtualKeyCode.RETURN, time);
                }
            }

            // The clock advances after the key checks, so a key read on this call is stamped with
            // the time before this frame's delta is added.
            time += Time.deltaTime;
        }

        /// <summary>
        /// Lets keys be recorded by clicking, stamped with the current clock; there is no button
        /// for Return, which can only come from the keyboard.
        /// </summary>
        private void ShowRecordAttributes() {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("ESC")) {
                AddToRecord(VirtualKeyCode.ESCAPE, time);
            }
            if (GUILayout.Button("Up")) {
                AddToRecord(VirtualKeyCode.UP, time);
            }
            if (GUILayout.Button("Down")) {
                AddToRecord(VirtualKeyCode.DOWN, time);
            }
            if (GUILayout.Button("Left")) {
                AddToRecord(VirtualKeyCode.LEFT, time);
            }
            if (GUILayout.Button("Right")) {
                AddToRecord(VirtualKeyCode.RIGHT, time);
            }
            if (GUILayout.Button("Enter")) {
                AddToRecord(VirtualKeyCode.NUMPAD5, time);
            }
            GUILayout.EndHorizontal();
        }

        private void StartRecording() {
            // Stopping playback first keeps Play from indexing the list that is cleared on the
            // next line.
            StopPlaying();
            isRecording = true;
            record.Clear();
            time = 0f;
        }

        private void AddToRecord(VirtualKeyCode code, float time) {
            record.Add(new KeyTime(code, time));
        }

        private void StopRecording() {
            isRecording = false;

            // The file is a flat sequence alternating a float time and a key-name string;
            // LoadRecord reads it back in that order, so both methods must change together.
            FENVENIA.FileManager.FileWriterUtils.CreateFile(fileName, "pdir");
            foreach (KeyTime keyTime in record) {
                FENVENIA.FileManager.FileWriterUtils.Write(keyTime.time);
                FENVENIA.FileManager.FileWriterUtils.Write(keyTime.keyCode.ToString());
            }
            FENVENIA.FileManager.FileWriterUtils.CloseFile();
        }

        /// <summary>
        /// One recorded press: the key to simulate and the clock value, in seconds, at which it was
        /// recorded.
        /// </summary>
        [System.Serializable]
        private struct KeyTime {
            public VirtualKeyCode keyCode;
            public float time;

            public KeyTime(VirtualKeyCode keyCode, float time) {
                this.keyCode = keyCode;
                this.time = time;
            }
        }

        /// <summary>
        /// The record is cleared before the file is opened, so it ends up empty if the file has no
        /// entries or cannot be opened.
        /// </summary>
        private void LoadRecord() {
            StopPlaying();
            record.Clear();

            if (!FENVENIA.FileManager.FileReaderUtils.OpenFile(fileName, "pdir")) {
                return;
            }
            while (!FENVENIA.FileManager.FileReaderUtils.EndOfFile()) {
                // The time is read before the name to match the write order in StopRecording.
                float time = FENVENIA.FileManager.FileReaderUtils.ReadFloat();
                // The name is matched by substring below rather than parsed, and each check is
                // independent, so a name containing several key names adds one entry for each
                // match, all at the same time.
                string code = FENVENIA.FileManager.FileReaderUtils.ReadString();

                // A key name that matches none of these is dropped.
                if (code.Contains(VirtualKeyCode.ESCAPE.ToString())) {
                    AddToRecord(VirtualKeyCode.ESCAPE, time);
                }

                if (code.Contains(VirtualKeyCode.UP.ToString())) {
                    AddToRecord(VirtualKeyCode.UP, time);
                }

                if (code.Contains(VirtualKeyCode.DOWN.ToString())) {
                    AddToRecord(VirtualKeyCode.DOWN, time);
                }

                if (code.Contains(VirtualKeyCode.LEFT.ToString())) {
                    AddToRecord(VirtualKeyCode.LEFT, time);
                }

                if (code.Contains(VirtualKeyCode.RIGHT.ToString())) {
                    AddToRecord(VirtualKeyCode.RIGHT, time);
                }

                if (code.Contains(VirtualKeyCode.NUMPAD5.ToString())) {
                    AddToRecord(VirtualKeyCode.NUMPAD5, time);
                }

                if (code.Contains(VirtualKeyCode.RETURN.ToString())) {
                    AddToRecord(VirtualKeyCode.RETURN, time);
                }
            }
            FENVENIA.FileManager.FileReaderUtils.CloseFile();
        }

        private void StartPlaying() {
            isPlaying = true;
            // Rewinds the clock and index but leaves nLoops alone, which lets Play reuse this
            // method to wrap around.
            time = 0f;
            playIndex = 0;
        }

        private void StopPlaying() {
            isPlaying = false;
            nLoops = 0;
        }

        private void Play() {
            if (!isPlaying) {
                return;
            }

            // The comparison is strict: an entry at 0.5 fires on the first call where the clock
            // exceeds 0.5. Only one entry fires per call, so entries close together go out on
            // successive calls.
            if (time <= record[playIndex].time) {
                return;
            }

            InputSimulator.SimulateKeyPress(record[playIndex].keyCode);

            playIndex++;

            // With entries at 0.5 (UP) and 1.2 (DOWN), UP fires once the clock passes 0.5 and DOWN
            // once it passes 1.2. playIndex then reaches 2, the clock and index reset to zero, and
            // nLoops becomes 1; playback repeats until Stop is pressed.
            if (playIndex >= record.Count) {
                StartPlaying();
                nLoops++;
            }
        }
    }
}
