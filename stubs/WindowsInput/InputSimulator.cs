// Stand-in for the keyboard simulator (WindowsInput.InputSimulator): no key event reaches the system;
// each simulated key press is recorded in order and can be read back. Cleared by UnityPlayer.Reset.
using System.Collections.Generic;
using UnityEngine;

namespace WindowsInput
{
    public static class InputSimulator
    {
        private static readonly List<VirtualKeyCode> s_Pressed = new List<VirtualKeyCode>();

        static InputSimulator()
        {
            UnityPlayer.Resetting += s_Pressed.Clear;
        }

        /// <summary>The keys pressed so far, oldest first.</summary>
        public static IReadOnlyList<VirtualKeyCode> Pressed => s_Pressed.ToArray();

        /// <summary>Presses and releases a key.</summary>
        public static void SimulateKeyPress(VirtualKeyCode keyCode)
        {
            s_Pressed.Add(keyCode);
        }
    }
}
