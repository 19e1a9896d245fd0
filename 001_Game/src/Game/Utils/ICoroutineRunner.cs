/*
 * Lets code that is not a MonoBehaviour start Unity coroutines through an implementing object.
 */
using System.Collections;
using UnityEngine;

namespace Game.Utils
{
    public interface ICoroutineRunner
    {
        Coroutine StartCoroutine(IEnumerator routine);
    }
}
