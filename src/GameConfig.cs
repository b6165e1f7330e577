/*
 * Holds per-app settings as a ScriptableObject asset: package and product names plus ad, social
 * and analytics identifier strings. The two store links are built on every read by joining a
 * static prefix to the trimmed PackageName.
 */
using UnityEngine;

[System.Serializable]
public class GameConfig : ScriptableObject
{
    public static string pathRate = "https://play.google.com/store/apps/details?id=";
    public static string pathMore = "https://play.google.com/store/apps/details?id=";


    public bool isConfig;
    public string PackageName;
    public string ProductName;
    public string Name;
    public string ID_BANNER;
    public string ID_FULL;
    public string ID_UNITY_ADS;
    public string ID_REWARD;
    public string ID_FACEBOOK;
    public string NAME_FACEBOOK;
    public string ID_GA;

    public string LOG_GA { get { return Application.identifier + " " + Application.version; } }
    public string UrlMore
    {
        get
        {
            // Trim drops stray spaces typed into the Inspector; a null PackageName makes Trim
            // throw.
            return pathMore + PackageName.Trim();
        }
    }
    public string UrlRate
    {
        get
        {
            return pathRate + PackageName.Trim();
        }
    }

}
