// Stand-in for Unity's UnityEngine.LayerMask: the layer names are Unity's built-in ones, as the project defines none of its own (engine stand-in; see README).
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_BuiltinLayers, layerName);
        }
    }
}
