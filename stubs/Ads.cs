// Stand-in for the ad service: no ads here; each call prints one line saying what an ad would show.
using System;

public static class Ads
{
    public static void showBanner()
    {
        Console.WriteLine("[ad] a banner would show");
    }

    public static void hideBanner()
    {
        Console.WriteLine("[ad] the banner would hide");
    }

    public static void showFullScreen(int state)
    {
        Console.WriteLine("[ad] a full-screen ad would show (" + state + ")");
    }
}
