// Stand-in for Unity's UnityEngine.GUIStyle: the game only declares a field of it (engine stand-in; see README).
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { }
    }
}
