/*
 * Exposes the singleton's coroutine support through ICoroutineRunner, so callers holding only the
 * interface run coroutines on this object.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Utils;

namespace Game.Utils
{
    public class CoroutineRunner : MonoBehaviourSingleton<CoroutineRunner>, ICoroutineRunner
    {
        Coroutine ICoroutineRunner.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }
    }
}
