/*
 * Tutorial popup that picks its text and image by casting the current GameMode to an index into
 * parallel arrays. It uses the hex or square image set according to GameData's isHex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasTutorial : CanvasGame
{
    public Text textMessage;
    public Image imageTutorial;

    public Sprite[] listImageTutorialHexPrefab;
    public Sprite[] listImageTutorialSQRPrefab;
    public string[] listStringTutorial;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
		if (GameData.GetSharedGamedata ().isHex) {
			// The enum value is the array index, so each array must follow the GameMode order and
			// be long enough. For example, a mode with value 2 uses the third entry.
			textMessage.text = listStringTutorial [(int)GameControllerHex.gameMode];
			imageTutorial.sprite = listImageTutorialHexPrefab [(int)GameControllerHex.gameMode];
		} else if (GameController.gameMode != GameController.GameMode.DoubleCross) {
			textMessage.text = listStringTutorial [(int)GameController.gameMode];
			imageTutorial.sprite = listImageTutorialSQRPrefab [(int)GameController.gameMode];
		}
    }

    string GetImageFilename()
    {
		return null;
    }

    void Update()
    {

    }
}
