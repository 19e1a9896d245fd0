/*
 * Contract for a task step; groups advance Update once without yielding when AtOnce is true.
 */
using System.Collections;

namespace Garvotor.Tasks
{
    public interface ISubTask
    {
        TaskContainer Owner { get; set; }
        bool AtOnce();
        void Pause();
        void Resume();
        void Cancel();
        void Skip();
        IEnumerator Update();
    }
}
