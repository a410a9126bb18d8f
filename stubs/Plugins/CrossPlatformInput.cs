// Stand-in for the Standard Assets' CrossPlatformInput: virtual axes and buttons, and the on-screen
// AxisTouchButton.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static Dictionary<string, int> held = new Dictionary<string, int>();

        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static bool GetButton(string name) { return held.ContainsKey(name); }

        /// <summary>True during the frame after the press.</summary>
        public static bool GetButtonDown(string name) { return held.TryGetValue(name, out int frame) && Time.frameCount == frame + 1; }
        public static void SetButtonDown(string name) { if (!held.ContainsKey(name)) held[name] = Time.frameCount; }
        public static void SetButtonUp(string name) { held.Remove(name); }
    }

    /// <summary>Pointer down sets its axis to axisValue and raises downButton; pointer up sets it back to 0.</summary>
    public class AxisTouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public string axisName = "Horizontal";
        public float axisValue = 1;
        public event Action downButton;

        public void OnPointerDown(PointerEventData data)
        {
            CrossPlatformInputManager.SetAxis(axisName, axisValue);
            downButton?.Invoke();
        }

        public void OnPointerUp(PointerEventData data)
        {
            CrossPlatformInputManager.SetAxis(axisName, 0);
        }
    }
}
