/*
 * Reward popup shown after winning daily mode. The player picks one gift button, which bounces,
 * and then a random 1 to 3 magic hats are added to GameData. A hat icon grows at the gift, flies
 * back to its own position and shrinks away. The steps are chained through iTween oncomplete
 * callbacks: ButtonClickReward, then ShowReward, then UpdateNumHatCurrent, which refreshes the hat
 * count label. selectedButton locks the sequence to a single pick.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasGameOverWonDailyMode : CanvasGame
{
    public Text textMessage;

    public GameObject hatGift;
    public Text textNumHat;
    public Text textNumHatCurrent;

    public Button[] giftButtons;

    public Button buttonOK;

    private Button selectedButton;
    private int nHat;
    private int oldNumHat;

    // Use this for initialization
    public override void Start() {
        base.Start();
        // The hat count is captured at Start, before any reward is added, for the initial label.
        oldNumHat = GameData.GetSharedGamedata().numMagicHat;

        textNumHatCurrent.text = " x " + oldNumHat.ToString();
    }

    public void ButtonClickReward(int i) {
        // Only the first pick counts. Later clicks return at once because selectedButton stays
        // set.
        if (selectedButton != null) {
            return;
        }

        // change alpha for other buttons
        for (int j = 0; j < giftButtons.Length; j++) {
            if (j != i) {
                Button tmpButton = giftButtons[j];
                Color tmpColor = tmpButton.image.color;
                // An alpha of 100/255, about 0.39, dims every gift except the chosen one.
                tmpColor.a = 100f / 255;
                tmpButton.image.color = tmpColor;
            }
        }

        selectedButton = giftButtons[i];

        // Both targets are computed from the same starting position, so the button rises 25 units
        // and then settles 50 units below where it began.
        Vector3 upPos = selectedButton.transform.position;
        upPos.y += 25f;

        Vector3 downPos = selectedButton.transform.position;
        downPos.y -= 50;

        // animation
        iTween.MoveTo(selectedButton.gameObject,
                        iTween.Hash("position", upPos,
                                    "time", .2f,
                                    "easeType", iTween.EaseType.easeOutBack));

        // The 0.2 s delay lets the rise finish first, so ShowReward runs about 0.5 s after the
        // click.
        iTween.MoveTo(selectedButton.gameObject,
                        iTween.Hash("position", downPos,
                                    "delay", .2f,
                                    "time", .3f,
                                    "easeType", iTween.EaseType.easeOutBack,
                                    "oncompletetarget", gameObject,
                                    "oncomplete", "ShowReward"));
    }

    private void ShowReward() {
        AudioManager.PlaySound(AudioManager.Instance().newMagicHat);
        // enable button ok
        buttonOK.gameObject.SetActive(true);

        // process reward here

        nHat = UnityEngine.Random.Range(1, 4);
        // The hats are added immediately, but the current-count label is only refreshed later in
        // UpdateNumHatCurrent.
        GameData.GetSharedGamedata().numMagicHat += nHat;

        textNumHat.text = " x " + nHat;
        textMessage.text = "Congratulations! You earned " + nHat + " hat(s)";

        selectedButton.interactable = false;

        // animation
        Vector3 targetPos = hatGift.transform.position;

        hatGift.SetActive(true);
        hatGift.transform.position = selectedButton.transform.position;
        // Grows from zero to its normal scale over 0.8 s at the gift. The move and the shrink
        // below both wait 1.2 s, so the icon pauses briefly before leaving.
        iTween.ScaleFrom(hatGift, Vector3.zero, 0.8f);

        iTween.MoveTo(hatGift.gameObject,
                        iTween.Hash("position", targetPos,
                                    "delay", 1.2f,
                                    "time", .4f,
                                    "easeType", iTween.EaseType.easeOutBack));

        // The icon reaches zero scale at about 1.6 s, and this tween's completion triggers the
        // label update.
        iTween.ScaleTo(hatGift.gameObject,
                        iTween.Hash("scale", Vector3.zero,
                                    "delay", 1.2f,
                                    "time", .4f,
                                    "easeType", iTween.EaseType.linear,
                                    "oncompletetarget", gameObject,
                                    "oncomplete", "UpdateNumHatCurrent"));
    }

    private void UpdateNumHatCurrent() {
        textNumHatCurrent.text = " x " + GameData.GetSharedGamedata().numMagicHat;

        // ScaleFrom starts the label at 1.2 times its size and springs it back to normal.
        iTween.ScaleFrom(textNumHatCurrent.gameObject,
                        iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f),
                                    "delay", 0,
                                    "time", 1.5f,
                                    "easeType", iTween.EaseType.easeOutElastic));
    }

    public void ButtonOK() {
        SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
    }
}
