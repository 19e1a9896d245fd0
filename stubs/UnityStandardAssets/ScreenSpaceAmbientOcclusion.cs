// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion: a camera component that draws nothing here (SDK stand-in, see README).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
}
