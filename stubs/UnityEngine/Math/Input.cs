// Stand-in for Unity's UnityEngine.Input: a finger's touch, a key pressed or a shake comes only from the host, through UnityStandIn.Engine (engine stand-in; see README).
using System;

namespace UnityEngine
{
    public class Input
    {
        static readonly Touch[] NoTouches = new Touch[0];
        internal static KeyCode s_Key;
        internal static int s_KeyFrame = -1;
        internal static double s_ShakenUntil = -1;
        internal static Touch s_Touch;
        internal static int s_TouchFrame = -1;

        public static int touchCount => touches.Length;
        /// <summary>
        /// A tap the host sets shows as one touch for two frames, first Began and then Ended. Unity
        /// reports the live touches each frame.
        /// </summary>
        public static Touch[] touches => Time.frameCount == s_TouchFrame || Time.frameCount == s_TouchFrame + 1 ? new[] { CurrentTouch } : NoTouches;
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;

        // A tap: the finger goes down in one frame and lifts in the next.
        static Touch CurrentTouch
        {
            get
            {
                var touch = s_Touch;
                touch.phase = Time.frameCount == s_TouchFrame ? TouchPhase.Began : TouchPhase.Ended;
                touch.tapCount = 1;
                return touch;
            }
        }

        public static Touch GetTouch(int index)
        {
            var current = touches;
            if (index < 0 || index >= current.Length) throw new ArgumentException("Index out of bounds.");
            return current[index];
        }

        /// <summary>
        /// This is true only in the one frame the host sets the key, like GetKeyDown. In Unity it
        /// stays true for every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => GetKeyDown(key);
        public static bool GetKeyDown(KeyCode key) => key == s_Key && Time.frameCount == s_KeyFrame;
        /// <summary>
        /// These and the members below give false, zero or nothing whatever the input. Unity reads
        /// the devices.
        /// </summary>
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

        public static Vector3 acceleration => Time.unscaledTime < s_ShakenUntil ? new Vector3(3f, 0f, 0f) : Vector3.zero;
    }
}
