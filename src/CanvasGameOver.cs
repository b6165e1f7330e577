/*
 * Game-over popup that counts the final score up from zero and offers a restart or a return to the
 * main menu. Start swaps in the bomb sprite if needed, hides the message panel, activates the main
 * panel and runs the inherited slide-in. When the slide finishes, DidShowPanelMain reads
 * pointsScored from the hex or square controller, chosen by GameData's isHex flag. Restart and
 * home both begin the inherited hide before acting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasGameOver : CanvasGame
{
	public Image mainImage;
	public GameObject panelMessage;
	public Sprite spriteBombExplodedMsg;
	public Text textMessage;
	public Text textFinalPoints;
	public Sprite spriteBombExploded;
	public bool isBombExplode;

	public GameObject panelLeftHand;
	public GameObject panelRightHand;
	private ParticleSystem par1;
	private ParticleSystem par2;

	protected bool showAds = true;

	// Use this for initialization
	public override void Start()
	{
		// Only the sprite differs for a bomb game over; the rest of the flow is shared.
		if (isBombExplode)
		{
			mainImage.sprite = spriteBombExploded;
		}
		ShowPanel();
	}

	protected virtual void ShowPanel()
	{
		DidShowPanelMessage();
	}

	void Awake(){
	}
	public void CheckTest(){
		if (GameData.GetSharedGamedata ().isHex) {
			GameControllerHex.sharedGameController.CheckGameOVer ();
		} else {
			GameController.sharedGameController.CheckGameOVer ();
		}
	}
	public void RestartTest(){
		if (GameData.GetSharedGamedata ().isHex) {
			GameControllerHex.sharedGameController.RestartGame ();
		} else {
			GameController.sharedGameController.RestartGame ();
		}
	}

	private void DidShowPanelMessage()
	{
		// panelMessage is optional, and a null reference is skipped.
		if (panelMessage != null)
		{
			panelMessage.gameObject.SetActive(false);
		}

		// The panel is activated before ShowPanelMain so its RectTransform height can be used for
		// the start position.
		panelMain.gameObject.SetActive(true);

		ShowPanelMain();

	}

	public override void DidShowPanelMain()
	{
		// increase text final points
		float duration = .5f;
		int finalPoints = 0;

		if (GameData.GetSharedGamedata().isHex)
		{
			finalPoints = GameControllerHex.sharedGameController.pointsScored;
		}
		else
		{
			finalPoints = GameController.sharedGameController.pointsScored;	
		}

		// The sound and the count-up both depend on textFinalPoints being assigned. Without it the
		// panel shows silently.
		if (textFinalPoints != null)
		{
			AudioManager.PlaySound(AudioManager.Instance().gameOver);
			// Rolls the text from 0 to finalPoints over 0.5 s. For example, 1250 points counts up
			// within half a second.
			StartCoroutine(Utilities.CoroutineIncreasePoint(textFinalPoints, duration, 0, finalPoints));
		}
	}
	
	private void Update()
	{

	}

	public void RestartGame()
	{
		// The hide tween starts first, and the restart then runs in the same frame without waiting
		// for it to finish.
		HidePanelMain();
		if (GameData.GetSharedGamedata().isHex)
		{
			GameControllerHex.sharedGameController.RestartGame();
		}
		else
		{
			GameController.sharedGameController.RestartGame();
		}	
	}

	public void BackToHome()
	{
		HidePanelMain();

		SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
	}

	public override void HidePanelMain()
	{
		base.HidePanelMain();
	}
}
