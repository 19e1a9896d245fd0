/*
 * Settings loader run as an enumerator so it can be stepped as a coroutine.
 */
using System.Collections;

namespace Garvotor.Tasks.Settings
{
    public interface ISettingsParser
    {
        IEnumerator Parse();
    }
}
