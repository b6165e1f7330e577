// Stand-in for the analytics plug-in (analytics is not rebuilt): screens are only logged.
#nullable disable
using UnityEngine;

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance { get; } = new GoogleAnalyticsV4();

    public void LogScreen(string title) => Debug.Log("Analytics screen: " + title);
}
