/*
 * Daily-mode loss popup. It slides in like any CanvasGame, shows "TIME UP!" when the static
 * isTimeUp flag is set, plays the game-over sound once it is shown, and its OK button returns to
 * the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasGameOverDailyMode : CanvasGame
{
    public Text textMessage;

    /// <summary>
    /// The field is static, so other code sets it before this canvas exists and the value carries
    /// over between instances.
    /// </summary>
    public static bool isTimeUp;

    // Use this for initialization
    public override void Start() {
        base.Start();

        if (isTimeUp) {
            textMessage.text = "TIME UP!";
        }
    }

    public override void DidShowPanelMain()
    {
        AudioManager.PlaySound(AudioManager.Instance().gameOver);
    }

    public void ButtonOK() {
        SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
    }
}
