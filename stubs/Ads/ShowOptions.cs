// Stand-in for Unity Ads' ShowOptions: the game only passes null, so it holds nothing.
namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
    }
}
