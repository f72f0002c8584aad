// Stand-in for Unity Standard Assets' BloomOptimized image effect: a Behaviour that can be turned on
// and off; nothing is rendered.
namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour
    {
    }
}
