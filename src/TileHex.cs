/*
 * Hex-board version of the square tile's bomb logic. It shows a bomb prefab taken from the hex
 * controller, counts down on each "DecreaseBombCount" notification and shows the warning at 3 or
 * below. At 0 it sets the hex game state to game over and explodes the hex board. The count text
 * comes from the prefab's Bomb component, and the tile has no dots.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileHex : MonoBehaviour {
	public int shapeIndex;

	public bool isSelected;
	public bool isHaveBomb;
	public int	bombCount;

	private bool isRemoved;
	private Text textBomb;
	private GameObject bombObject;

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	public void SetHaveBomb() {
		SetHaveBomb (9, true);
	}

	public void SetHaveBomb (int bombCountVal, bool effect) {
		if (bombCountVal == 0) {
			return;
		}
		isHaveBomb = true;
		bombCount = bombCountVal;
		GetComponent<SpriteRenderer> ().enabled = false;

		bombObject = Instantiate (GameControllerHex.sharedGameController.bombPrefab);
		bombObject.transform.parent = transform;
		bombObject.transform.localScale = Vector3.one;
		bombObject.transform.localPosition = new Vector3(0, 0);

		// The count label is read from the Bomb component, so the prefab needs one with
		// textBombCount set.
		textBomb = bombObject.GetComponent<Bomb> ().textBombCount;
		textBomb.text = bombCount.ToString ();
		if (effect) {
			AudioManager.PlaySound (AudioManager.Instance ().bombOpen);
			iTween.RotateTo (bombObject, new Vector3 (0, 0), 2f);
		} else {
			bombObject.transform.Rotate (new Vector3 (0, -90, 0));
		}

		// A bomb created at 3 or less shows the warning at once.
		if (bombCount <= 3) {
			ShowWarning ();
		}

		NotificationCenter.DefaultCenter.AddObserver (this, "DecreaseBombCount");
	}

	public void SetRemoved() {
		isRemoved = true;
	}

	public void DecreaseBombCount () {
		if (! isRemoved) {
			bombCount -= 1;
			textBomb.text = bombCount.ToString ();
			if (bombCount == 3) {
				ShowWarning ();
			}
			else if ( bombCount == 0 ) {
				// Game over goes to GameControllerHex.gameState, using the square controller's
				// GameState enum.
				GameControllerHex.gameState	= GameController.GameState.GameOver;

				GameObject warningBomb = bombObject.transform.Find ("BombWarning").gameObject;
				warningBomb.GetComponent<Animator>().SetBool("isExploded", true);

				GameControllerHex.sharedGameController.board.GetComponent<BoardHex> ().Explose ();
			}
		}
	}

	/// <summary>
	/// Expects the bomb prefab to have a child named BombWarning.
	/// </summary>
	private void ShowWarning () {
		textBomb.color = Color.red;
		GameObject warningBomb = bombObject.transform.Find ("BombWarning").gameObject;
		warningBomb.SetActive (true);
	}

	void OnDestroy () {
		if (isHaveBomb) {
			if ( NotificationCenter.DefaultCenter ) {
				NotificationCenter.DefaultCenter.RemoveObserver (this, "DecreaseBombCount");
			}
			// Besides unsubscribing, this destroys the bomb label's Text component when the tile
			// is destroyed.
			if (textBomb) {
				Destroy (textBomb);
			}
		}
	}
}
