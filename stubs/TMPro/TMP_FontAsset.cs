// Stand-in for TextMesh Pro's TMPro.TMP_FontAsset (engine stand-in; see README).
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }
}
