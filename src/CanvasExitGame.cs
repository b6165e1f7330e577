/*
 * An exit dialog whose static shareInstance shows whether it is open; Yes quits at the end of the
 * frame and No destroys the dialog.
 */
using UnityEngine;
using System.Collections;

public class CanvasExitGame : CanvasGame {
	public static CanvasExitGame shareInstance;

	/// <summary>
	/// This override does not call base.Start.
	/// </summary>
	public override void Start () {
		shareInstance = this;
	}

	void Update () {	
	}

	public void ButtonYes() {
		StartCoroutine (Quit ());
		shareInstance = null;
	}

	public void ButtonNo() {
		Destroy (gameObject);
		shareInstance = null;
	}

	public static IEnumerator Quit() {
		yield return new WaitForEndOfFrame ();
		Application.Quit();
	}
}
