/*
 * On start, when color backgrounds are configured, hides the object named background and applies
 * the theme, then loads the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainCameraLoadScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (VersionConfig.USING_COLOR_BACKGROUND) {
			GameObject bg = GameObject.Find ("background");
			bg.SetActive (false);
			ThemeModeController.UpdateThemMode ();
		}
		SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
	}
}
