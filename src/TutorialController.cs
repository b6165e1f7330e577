/*
 * Steps through a list of tutorial panels that slide in from the right, then loads the classic
 * game. Start themes the board tiles and parks each panel after the first one screen width to the
 * right, hidden. Each call to GoToNextStep slides the current panel out to the left and the next
 * one to the centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
	private int iStep = 0;
	public GameObject[] listStep;
	private GameObject currentStep;

	// Start is called before the first frame update
	void Start()
	{
		GameData.GetSharedGamedata().isHex = false;
		if (VersionConfig.USING_COLOR_BACKGROUND)
		{
			GameObject background = GameObject.Find("background");
			if (background)
			{
				background.SetActive(false);
			}
			ThemeModeController.UpdateThemMode(false);
		}

		GameObject[] listBackground = GameObject.FindGameObjectsWithTag("TileBgr");
		foreach (GameObject tile in listBackground)
		{
			ThemeModeController.GetTileBgrObject(tile, false);
		}

		for (int i = 0; i < 3; i++)
		{
			GameObject[] listTile = GameObject.FindGameObjectsWithTag("Tile" + i);
			foreach (GameObject tile in listTile)
			{
				ThemeModeController.GetTileObject(tile, 0);
			}
		}

		for (int i = 1; i < listStep.Length; i++)
		{
			Bounds orthographicBounds = Utilities.OrthographicBounds();
			listStep[i].transform.position += new Vector3(orthographicBounds.size.x, 0, 0);
			listStep[i].SetActive(false);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void GoToNextStep()
	{
		Bounds orthographicBounds = Utilities.OrthographicBounds();

		currentStep = listStep[iStep];

		iStep += 1;
		if (iStep <= listStep.Length - 1)
		{
			GameObject target = listStep[iStep];

			target.SetActive(true);

			// iTween calls HideLastStep by name when the slide ends, so renaming that method stops
			// the old panel from being hidden.
			iTween.MoveTo(currentStep, iTween.Hash("position", new Vector3(-orthographicBounds.size.x, 0, 0), "time", 1f, "onComplete", "HideLastStep", "onCompleteTarget", this.gameObject));
			iTween.MoveTo(target, Vector3.zero, 1);
		}
		else
		{
			GoToGameScene();
		}
	}

	private void HideLastStep()
	{
		currentStep.SetActive(false);
	}

	public void GoToGameScene()
	{
		// The board size must be set before the scene loads.
		Board.matrixWidth = Board.matrixHeight = VersionConfig.DELTA_SIZE;
		CanvasNewGame.LoadGameScene(false, GameController.GameMode.Classic);
	}
}
