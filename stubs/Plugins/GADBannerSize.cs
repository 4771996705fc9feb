// Stand-in for the AdMob plug-in's banner sizes.
public enum GADBannerSize
{
	BANNER,
	MEDIUM_RECTANGLE,
	FULL_BANNER,
	LEADERBOARD,
	SMART_BANNER,
}
