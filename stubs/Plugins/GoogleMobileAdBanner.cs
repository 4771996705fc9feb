// Stand-in for the AdMob plug-in's banner: there are no ads here; it logs what it is asked.
public class GoogleMobileAdBanner
{
}
