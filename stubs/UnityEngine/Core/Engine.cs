// The engine stand-in's own entry for the host: runs Unity's player loop frame by frame (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this amount, so game time is tied to the frame
        /// count. Unity instead measures the real time since the previous frame, so its deltaTime
        /// varies.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string Version { get; set; } = "1.0.0";
        public static int Frame { get; private set; }
        public static bool QuitRequested { get; private set; }
        public static bool Paused { get; private set; }

        static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static int s_Stage;

        internal static bool BeforeEndOfFrame => s_Stage == 1;

        internal static void Enqueue(AsyncOperation op)
        {
            op.m_CreatedFrame = Frame;
            s_Operations.Add(op);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepOne();
        }

        public static void Advance(float seconds)
        {
            double target = Time.s_Time + seconds, unscaledTarget = Time.s_UnscaledTime + seconds;
            while (Time.s_Time + 1e-9 < target && !(Time.timeScale <= 0f && Time.s_UnscaledTime + 1e-9 >= unscaledTarget))
                StepOne();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double start = Time.s_UnscaledTime;
            while (!condition())
            {
                if (Time.s_UnscaledTime - start + 1e-9 >= maxSeconds) return false;
                StepOne();
            }
            return true;
        }

        static void StepOne()
        {
            if (s_Stage != 0) throw new InvalidOperationException("Engine.Step called from inside a frame");
            Frame++;
            s_Stage = 1;
            try
            {
                Time.s_UnscaledDeltaTime = FrameTime;
                Time.s_DeltaTime = FrameTime * Time.timeScale;
                Time.s_UnscaledTime += FrameTime;
                Time.s_Time += Time.s_DeltaTime;

                foreach (var op in s_Operations.ToArray())
                    if (op.m_CreatedFrame < Frame && op.TryComplete()) s_Operations.Remove(op);

                Lifecycle.RunStarts();
                Time.s_InFixedStep = true;
                try
                {
                    while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-9)
                    {
                        Time.s_FixedTime += Time.fixedDeltaTime;
                        Lifecycle.RunUpdates(Msg.FixedUpdate);
                    }
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
                Scheduler.RunPhase(Scheduler.Phase.Fixed);
                Lifecycle.RunUpdates(Msg.Update);
                Scheduler.RunPhase(Scheduler.Phase.Update);
                Animator.UpdateAll();
                Lifecycle.RunUpdates(Msg.LateUpdate);
                s_Stage = 2;
                Scheduler.RunPhase(Scheduler.Phase.EndOfFrame);
                Lifecycle.ProcessDestroys();
            }
            finally
            {
                s_Stage = 0;
            }
        }

        // A phone's key (the Android back key is KeyCode.Escape) held down for the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.s_Key = key;
            Input.s_KeyFrame = Frame + 1;
        }

        // A finger's tap on the screen at that point: down in the next frame, lifted in the one after.
        public static void Touch(Vector2 position)
        {
            Input.s_Touch = new Touch { position = position, rawPosition = position };
            Input.s_TouchFrame = Frame + 1;
        }

        // The device shaken for that long: Input.acceleration reads well above gravity.
        public static void Shake(float seconds)
        {
            Input.s_ShakenUntil = Time.s_UnscaledTime + seconds;
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Lifecycle.Broadcast(Msg.OnApplicationQuit);
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused)
        {
            Paused = paused;
            Lifecycle.Broadcast(Msg.OnApplicationPause, paused);
        }

        public static void Reset()
        {
            Lifecycle.ResetAll();
            Scheduler.Clear();
            s_Operations.Clear();
            Resources.ClearCache();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            Time.Reset();
            Frame = 0;
            Input.s_KeyFrame = -1;
            Input.s_ShakenUntil = -1;
            Input.s_TouchFrame = -1;
            QuitRequested = false;
            Paused = false;
        }
    }
}
