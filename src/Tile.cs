/*
 * Square-board tile that can carry a bomb countdown and dots. SetHaveBomb hides the tile sprite,
 * attaches a bomb prefab showing the count and subscribes to the "DecreaseBombCount" notification.
 * Each notification lowers the count, turns the warning on at 3, and at 0 sets game over and makes
 * the board explode. SetRemoved stops the countdown and OnDestroy unsubscribes; dots come from a
 * TileDots prefab and are recoloured for the theme.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tile : MonoBehaviour {
	public Color color;
	public int shapeIndex;

	public bool isSelected;
	public bool isHaveBomb;
	public int	bombCount;

	private bool isRemoved;
	private Text textBomb;
	private GameObject bombObject;

	public int myNumDots;
	private GameObject tileDots;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void SetHaveBomb() {
		// The default bomb starts at 9 and plays the spawn effect.
		SetHaveBomb (9, true);
	}

	public void SetHaveBomb (int bombCountVal, bool effect) {
		// A count of 0 leaves the tile without a bomb and without a subscription.
		if (bombCountVal == 0) {
			return;
		}
		isHaveBomb = true;
		bombCount = bombCountVal;
		// The tile sprite is hidden and the bomb prefab, placed at the tile's origin with unit
		// local scale, draws in its place.
		GetComponent<SpriteRenderer> ().enabled = false;
		bombObject = Instantiate (GameController.sharedGameController.bombPrefab);
		bombObject.transform.parent = transform;
		bombObject.transform.localScale = Vector3.one;
		bombObject.transform.localPosition = new Vector3(0, 0);
		// Expects the prefab to have a child named Canvas whose first child carries the Text.
		textBomb = bombObject.transform.Find ("Canvas").GetChild (0).GetComponent<Text> ();
		textBomb.text = bombCount.ToString ();
		// With the effect on, the open sound plays and the bomb rotates to zero over 2 seconds.
		if (effect) {
			AudioManager.PlaySound (AudioManager.Instance ().bombOpen);
			iTween.RotateTo (bombObject, new Vector3 (0, 0), 2f);
		} else {
			bombObject.transform.Rotate (new Vector3 (0, -90, 0));
		}
		// A bomb created at 3 or less, such as one restored at 2, starts already in the warning
		// state.
		if (bombCount <= 3) {
			textBomb.color = Color.red;
			GameObject warningBomb = bombObject.transform.Find ("BombWarning").gameObject;
			warningBomb.SetActive (true);
		}

		// Subscribes by method name, so DecreaseBombCount must keep that name.
		NotificationCenter.DefaultCenter.AddObserver (this, "DecreaseBombCount");
	}

	public void SetRemoved() {
		isRemoved = true;
	}

	public void DecreaseBombCount () {
		// Removed tiles ignore ticks, so a cleared bomb cannot end the game.
		if (! isRemoved) {
			bombCount -= 1;
			textBomb.text = bombCount.ToString ();
			// The warning turns on only when the count passes exactly 3; lower starting counts got
			// it in SetHaveBomb.
			if (bombCount == 3) {
				textBomb.color = Color.red;
				GameObject warningBomb = bombObject.transform.Find ("BombWarning").gameObject;
				warningBomb.SetActive (true);
			}
			else if ( bombCount == 0 ) {
				GameController.gameState	= GameController.GameState.GameOver;

				GameObject warningBomb = bombObject.transform.Find ("BombWarning").gameObject;
				warningBomb.GetComponent<Animator>().SetBool("isExploded", true);

				GameController.sharedGameController.board.GetComponent<Board> ().Explose ();
			}
		}
	}

	void OnDestroy () {
		if (isHaveBomb) {
			if ( NotificationCenter.DefaultCenter ) {
				NotificationCenter.DefaultCenter.RemoveObserver (this, "DecreaseBombCount");
			}
		}
	}

	public void UpdateSkinDots () {
		if (tileDots != null) {
			// Expects the TileDots prefab to have at least three children.
			for (int i = 0; i < 3; i++) {
				GameObject dot = tileDots.transform.GetChild (i).gameObject;
				if (dot != null) {
					UpdateSkinDot (dot);
				}
			}
		}
	}
	void UpdateSkinDot (GameObject dot) {
		if (VersionConfig.CHANGE_SKIN) {
			// Dots are black at night and white by day; without CHANGE_SKIN their colour is left
			// unchanged.
			dot.GetComponent<SpriteRenderer>().color = ThemeModeController.IsDayMode() == false ?  Color.black : Color.white;
		}
	}

	public void AddDots (int numDots) {
		if (numDots == 0) {
			return;
		}
		// The dots object is created once and reused by later calls.
		if (tileDots == null) {
			GameObject tileDotsPrefab		=	Resources.Load ("Prefab/TileDots") as GameObject;
			tileDots						=	Instantiate<GameObject> (tileDotsPrefab);
			tileDots.transform.SetParent(this.gameObject.transform);
			tileDots.transform.localPosition	=	Vector3.zero;
			tileDots.transform.localScale		=	Vector3.one;
		}
		// Dots never decrease: a smaller numDots is ignored. Going from 1 to 2 activates dots 0
		// and 1 and plays a short pulse.
		if (numDots > myNumDots) {
			myNumDots						=	numDots;
			for (int i = 0; i < numDots; i++) {
				GameObject dot	= tileDots.transform.GetChild (i).gameObject;
				UpdateSkinDot (dot);
				dot.SetActive (true);
			}
			if (! isRemoved) {
				// Pulses to 1.05 times Board.tileScale over 0.1 s, then back after a 0.1 s delay,
				// ending at the board scale rather than the tile's current scale.
				Vector3 originalScale =  Vector3.one * Board.tileScale;
				iTween.ScaleTo (gameObject, iTween.Hash ("scale", originalScale * 1.05f, "time", 0.1f));
				iTween.ScaleTo (gameObject, iTween.Hash ("scale", originalScale, "delay", 0.1f, "time", 0.1f));
			}
		}
	}
}
