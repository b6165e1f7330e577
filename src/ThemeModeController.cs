/*
 * Central static store for theme and skin. Day/night mode and the chosen skin indexes live in
 * PlayerPrefs, while sprite arrays for the current square and hex skins are loaded from Resources.
 * Awake sets the colour palettes, counts how many skins exist per board type and loads the current
 * skin; GetTileObject and GetTileBgrObject then dress renderers from those arrays. Changing skin
 * stores the new index and reloads the arrays, and switching mode changes the camera background.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThemeModeController : MonoBehaviour {
    private static string keyIsDayMode = "key_is_day_mode";
    private static string keySkinIndex = "key_skin_index";
    private static string keySkinIndexHex = "key_skin_index_hex";

    private static string folderNameHex = "Skin Shape/Hex/";
    private static string folderName = "Skin Shape/1010/";

    /// <summary>
    /// Skin counts found by Awake; before that they are 0, so any non-negative stored index clamps
    /// to 0.
    /// </summary>
    private static int nSkinSquare = 0;
    private static int nSkinHex = 0;

    public static SkinData currentSkin;

    /// <summary>
    /// Single-entry palettes until Awake replaces them, so a palette index above 0 fails before
    /// Awake runs.
    /// </summary>
    public static Color[] tileColors = new Color[] { Color.white };
    public static Color[] tileColorsDCNight = new Color[] { Color.white };
    public static Color[] tileColorsDCDay = new Color[] { Color.white };

    private static Sprite[] listSpriteSquare;
    private static Sprite[] listSpriteBgrSquare;

    private static Sprite[] listSpriteHex;
    private static Sprite[] listSpriteBgrHex;

    /// <summary>
    /// Set in Awake; every static method that reads isHex needs Awake to have run first.
    /// </summary>
    private static GameData gameData;

    void Awake () {
        tileColors = new Color[] { Utilities.hexToColor("29d5b1"), Utilities.hexToColor("48bee1"), Utilities.hexToColor("e36459"), Utilities.hexToColor("92dc61"), Utilities.hexToColor("ee6983"), Utilities.hexToColor("44cb89"), Utilities.hexToColor("f49554"), Utilities.hexToColor("ffc651"), Utilities.hexToColor("7b8ed2") };
        DontDestroyOnLoad(this);
        gameData = GameData.GetSharedGamedata();

        // The CHANGE_SKIN palettes repeat the nine default colours and add three-colour sets for
        // DoubleCross by night and by day.
        if (VersionConfig.CHANGE_SKIN) {
            tileColors = new Color[] { Utilities.hexToColor("29d5b1"), Utilities.hexToColor("48bee1"), Utilities.hexToColor("e36459"), Utilities.hexToColor("92dc61"), Utilities.hexToColor("ee6983"), Utilities.hexToColor("44cb89"), Utilities.hexToColor("f49554"), Utilities.hexToColor("ffc651"), Utilities.hexToColor("7b8ed2") };
            tileColorsDCNight = new Color[] { Utilities.hexToColor("94C5F1"), Utilities.hexToColor("2E6FAD"), Utilities.hexToColor("FFFFFF") };
            tileColorsDCDay = new Color[] { Utilities.hexToColor("94C5F1"), Utilities.hexToColor("2E6FAD"), Utilities.hexToColor("244166") };
        }

        // Probes folder + i + "_0" for i from 0 to 9 and stops at the first gap; with 0_0, 1_0 and
        // 3_0 present, nSkinSquare is 2. At most 10 skins are counted.
        for (int i = 0; i < 10; i++) {
            string spritePath = folderName + i + "_0";
            Sprite sprite = Resources.Load<Sprite>(spritePath);
            if (sprite == null) {
                break;
            }
            else
                nSkinSquare += 1;
        }

        for (int i = 0; i < 10; i++) {
            string spritePath = folderNameHex + i + "_0";
            Sprite sprite = Resources.Load<Sprite>(spritePath);
            if (sprite == null) {
                break;
            }
            else
                nSkinHex += 1;
        }

        InitCurrentSkin();
    }

    //	#################### PlayerPrefs ####################
    public static bool IsDayMode () {
        // Without CHANGE_SKIN the game is always in night mode, whatever flag is stored.
        if (VersionConfig.CHANGE_SKIN) {
            return PlayerPrefs.GetInt (keyIsDayMode) == 1 ? true : false;
        } else {
            return false;
        }
    }

    public static void ToggleIsDayMode () {
        // A missing key reads as 0, so the first toggle stores 1 (day). The flag flips even
        // without CHANGE_SKIN, though IsDayMode then ignores it.
        bool isDayMode = PlayerPrefs.GetInt (keyIsDayMode) == 1 ? true : false;
        isDayMode = !isDayMode;
        PlayerPrefs.SetInt (keyIsDayMode, isDayMode == true ? 1 : 0);
    }

    //	#################### Skin ####################
    public static int CurrentSkinIndex () {
        // DoubleCross and builds without CHANGE_SKIN always use skin 0. A stored index past the
        // last skin found also falls back to 0; index 4 with three skins gives 0.
        if (GameController.gameMode != GameController.GameMode.DoubleCross) {
            if (VersionConfig.CHANGE_SKIN) {
                int index = PlayerPrefs.GetInt(keySkinIndex);
                if (index > nSkinSquare - 1)
                    return 0;

                return index;
            } else {
                return 0;
            }
        } else {//	Double cross
            return 0;
        }
    }

    public static int CurrentSkinIndexHex () {
        // Unlike the square index, this one is not gated by CHANGE_SKIN or by game mode.
        int index = PlayerPrefs.GetInt(keySkinIndexHex);

        if (index > nSkinHex - 1)
            return 0;

        return index;
    }

    private static int GetCurrentSkinIndex() {
        if (gameData.isHex)
            return CurrentSkinIndexHex();
        return CurrentSkinIndex();
    }

    public static void ToNextSkin () {
        // Moves to the next skin for the active board type; UpdateToSkinIndex wraps past the last
        // one, so 2 + 1 with three skins stores 0.
        UpdateToSkinIndex(GetCurrentSkinIndex() + 1);
    }

    public static void UpdateToSkinIndex (int index) {
        if (gameData.isHex) {
            int newValue = index;
            if (index > nSkinHex - 1) newValue = 0;
            PlayerPrefs.SetInt(keySkinIndexHex, newValue);
        }
        else {
            int newValue = index;
            if (index > nSkinSquare - 1) newValue = 0;
            PlayerPrefs.SetInt(keySkinIndex, newValue);
        }

        // Reloads the sprite arrays so the new index takes effect; renderers already dressed keep
        // their old sprites until they are set again.
        InitCurrentSkin();
    }

	public static void InitCurrentSkin () {
		// Once arrays are loaded, later calls reload only when CHANGE_SKIN is set; otherwise the
		// first load stays for the session.
		if (listSpriteSquare != null || listSpriteHex != null) {//	Skin used
			if (! VersionConfig.CHANGE_SKIN) {
				return;
			}
		}
		string spritePath = null;

		//	User skin
		{//	Square
			// Loads up to ten tile sprites named prefix_0 to prefix_9, stopping at the first
			// missing one; the array position is the shape index used by GetTileObject.
			string pathPrefix			= folderName + CurrentSkinIndex();

			List<Sprite> listSprite	= new List<Sprite>();
			for (int i = 0; i < 10; i++) {
				spritePath	= pathPrefix + "_" + i;
				MonoBehaviour.print(spritePath);
				Sprite block	=	Resources.Load<Sprite>(spritePath);
				if (block == null) {
					break;
				}
				else {
					listSprite.Add(block);
				}
			}
			listSpriteSquare				= listSprite.ToArray ();

			// Two theme backgrounds: _theme_0 for night and _theme_1 for day, matching
			// themeModeInt in GetTileBgrObject; either one may be null.
			listSpriteBgrSquare = new Sprite[2];
			for (int i = 0; i < listSpriteBgrSquare.Length; i++) {
				spritePath					= pathPrefix + "_theme_" + i; 
				listSpriteBgrSquare[i]	=	Resources.Load<Sprite>(spritePath);
			}
		}

		{//	Hex
            // Hex sprites load the same way whichever board type is active, so both sets are ready
            // after every full reload.
            string pathPrefix			= folderNameHex + CurrentSkinIndexHex();

			List<Sprite> listSprite	= new List<Sprite>();
			for (int i = 0; i < 10; i++) {
				spritePath	= pathPrefix + "_" + i;
				Sprite block	=	Resources.Load<Sprite>(spritePath);
				if (block == null) {
					break;
				}
				else {
					listSprite.Add(block);
				}
			}
			listSpriteHex				= listSprite.ToArray ();

			listSpriteBgrHex = new Sprite[2];
			for (int i = 0; i < listSpriteBgrHex.Length; i++) {
				spritePath					= pathPrefix + "_theme_" + i; 
				listSpriteBgrHex[i]	=	Resources.Load<Sprite>(spritePath);
			}
		}
	}

	public static bool ToogleThemeMode () {
		ToggleIsDayMode ();
		UpdateThemMode ();

		// Reports the mode as IsDayMode sees it, so without CHANGE_SKIN this is false even right
		// after toggling.
		return IsDayMode ();
	}

	public static void UpdateThemMode () {
		UpdateThemMode (IsDayMode ());
	}

	public static void UpdateThemMode (bool isDay) {
		// Changes only the main camera colour; tiles are re-skinned separately.
		if (isDay) {
			Camera.main.backgroundColor	=	Color.white;
		} else {
			Camera.main.backgroundColor	=	Utilities.getColorFromRGB (35, 35, 35);
		}
	}

	//	For bgr
	public static void GetTileBgrObject (GameObject tileBgrObj) {
		GetTileBgrObject (tileBgrObj, IsDayMode ());
	}

	public static void GetTileBgrObject (GameObject tileBgrObj, bool isDay) {
		// Index 1 selects the day background sprite and 0 the night one.
		int themeModeInt			= isDay ? 1 : 0;

		SpriteRenderer spriteRenderer	=	tileBgrObj.GetComponent <SpriteRenderer> ();

        Sprite[] spriteBgrs = listSpriteBgrSquare;
        Sprite[] spriteDefaults = listSpriteSquare;
        if (gameData.isHex) {
            spriteBgrs = listSpriteBgrHex;
            spriteDefaults = listSpriteHex;
        }
        // If the skin has no background for this mode, the first tile sprite is used tinted with
        // GetBgrColor, which needs at least one tile sprite loaded.
        if (spriteBgrs[themeModeInt] != null) {
            spriteRenderer.sprite = spriteBgrs[themeModeInt];
            spriteRenderer.color = Color.white;
        } else {
            spriteRenderer.sprite = spriteDefaults[0];
            spriteRenderer.color = GetBgrColor(isDay);
        }
    }

	//	For tile
	public static void GetTileObject (GameObject tileObj, int shapeIndex) {
        SpriteRenderer spriteRenderer = tileObj.GetComponent<SpriteRenderer>();

        Sprite[] spritesToUse = listSpriteSquare;
        if (gameData.isHex)
            spritesToUse = listSpriteHex;

        // Hex tiles use the nine-colour palette; square tiles in DoubleCross use the day or night
        // three-colour set.
        Color[] colorsToUse = tileColors;
        if (!gameData.isHex) {
            if (GameController.gameMode == GameController.GameMode.DoubleCross) {
                colorsToUse = IsDayMode() == false ? tileColorsDCNight : tileColorsDCDay;
            }
        }
        // A dedicated sprite for the shape wins and is drawn untinted; otherwise sprite 0 is
        // tinted from the palette. With only sprite 0 loaded, shapeIndex 4 draws sprite 0 in
        // tileColors[4], so shapeIndex must then lie within the palette.
        if (shapeIndex < spritesToUse.Length && spritesToUse[shapeIndex]) {
            spriteRenderer.sprite = spritesToUse[shapeIndex];
            spriteRenderer.color = Color.white;
        } else {
            spriteRenderer.sprite = spritesToUse[0];
            spriteRenderer.color = colorsToUse[shapeIndex];
        }
    }

	// Helpers
	public static Color GetBgrColor (bool isDay) {
		// isDay is ignored and the result is white, so fallback backgrounds show untinted.
		return Color.white;
	}
}
