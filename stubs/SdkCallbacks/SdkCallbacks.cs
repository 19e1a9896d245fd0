// The SDK stand-ins' own helper (no real library): runs an outside SDK's answer on a later frame of the engine loop, as the real SDKs call back on Unity's main thread after the call has returned.
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandIn
{
    internal sealed class SdkCallbacks : MonoBehaviour
    {
        static SdkCallbacks s_Instance;

        static SdkCallbacks Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("SdkCallbacks");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<SdkCallbacks>();
                }
                return s_Instance;
            }
        }

        internal static void NextFrame(Action action)
        {
            Instance.StartCoroutine(Run(action));
        }

        internal static void NextFrames(params Action[] steps)
        {
            Instance.StartCoroutine(Run(steps));
        }

        static IEnumerator Run(params Action[] steps)
        {
            foreach (var step in steps)
            {
                yield return null;
                step();
            }
        }
    }
}
