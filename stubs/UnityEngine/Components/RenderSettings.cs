// Stand-in for Unity's UnityEngine.RenderSettings: scene render settings kept as values (engine stand-in; see README).
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        RenderSettings() { }

        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
    }
}
