// Stand-in for the AdMob plugin's GADBannerSize: the banner sizes the game can ask for.
public enum GADBannerSize
{
    BANNER,
    SMART_BANNER
}
