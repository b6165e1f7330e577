/*
 * Static settings read across the game: scene names, display flags, ad unit, purchase and
 * leaderboard keys, and DELTA_SIZE. TutorialController writes DELTA_SIZE into the Board width and
 * height before loading the game. All fields are mutable statics, so a change at run time reaches
 * every later reader.
 */
using UnityEngine;

public class VersionConfig {
    public static string SCENE_MAIN_MENU_NAME = "MainMenuScene";
    public static string SCENE_GAME_1010_NAME = "GameScene";
    public static string SCENE_GAME_HEX_NAME = "GameSceneHex";

    public static string VERSION_NAME = "";

    public static string PREFIX = "";

    /// <summary>
    /// When true, TutorialController hides the object named "background" and updates the theme
    /// mode.
    /// </summary>
    public static bool USING_COLOR_BACKGROUND = false;

    public static bool CHANGE_SKIN = false;

    /////////////////
    //// ADs /////
    /////////////////
    public static string KEY_ADS_BANNER = "YOUR_ADMOB_BANNER_UNIT_ID";
    public static string KEY_ADS_INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    public static string KEY_ADS_REWARD_NO_MOVES = "YOUR_ADMOB_REWARDED_UNIT_ID";

    ///////////////////////
    //// In App Purchases /////
    ///////////////////////
    public static string KEY_IP_REMOVE_ADS = "fillwooden.removead";
    public static string KEY_IP_3_MAGIC_HATS = "fillwooden.3_magic_hats";

    /// <summary>
    /// Side length of the game board in cells.
    /// </summary>
    public static int DELTA_SIZE = 10;

    /////////////////
    //// HEX /////
    /////////////////
    // Only Android
    public static string KEYS_LEADERBOARD_HEX_CLASSIC = "YOUR_LEADERBOARD_ID_HEX_CLASSIC";
    public static string KEYS_LEADERBOARD_HEX_BOMB = "YOUR_LEADERBOARD_ID_HEX_BOMB";
    public static string KEYS_LEADERBOARD_HEX_ROTATE = "YOUR_LEADERBOARD_ID_HEX_ROTATE";

    ///////////////////
    //// 1010 /////
    ///////////////////
    public static string KEYS_LEADERBOARD_1010_DOUBLE_CROSS = "YOUR_LEADERBOARD_ID_1010_DOUBLE_CROSS";

    // Only Android
    public static string[] KEYS_LEADERBOARD_1010_CLASSIC = { "YOUR_LEADERBOARD_ID_1010_CLASSIC"};
    /// <summary>
    /// These are arrays rather than single strings, so each mode can hold more than one key.
    /// </summary>
    public static string[] KEYS_LEADERBOARD_1010_BOMB = { "YOUR_LEADERBOARD_ID_1010_BOMB" };
    public static string[] KEYS_LEADERBOARD_1010_ROTATE = { "YOUR_LEADERBOARD_ID_1010_ROTATE" };
    public static string[] KEYS_LEADERBOARD_1010_HARD = { "YOUR_LEADERBOARD_ID_1010_HARD" };

}
