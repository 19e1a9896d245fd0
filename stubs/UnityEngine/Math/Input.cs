// Stand-in for Unity's UnityEngine.Input: no input device here, so nothing is pressed and there are no touches (engine stand-in; see README).
using System;

namespace UnityEngine
{
    public class Input
    {
        static readonly Touch[] NoTouches = new Touch[0];

        public static int touchCount => 0;
        public static Touch[] touches => NoTouches;
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(string name) => false;
        public static bool anyKey => false;
        public static bool anyKeyDown => false;

        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool mousePresent => false;

        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;

        public static Vector3 acceleration => Vector3.zero;
    }
}
