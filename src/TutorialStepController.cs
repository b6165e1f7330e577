/*
 * Drives one tutorial step by single-finger drag and drop. A raycast picks the touched block,
 * which then follows the finger, lifted by its collider height, while the board tests the fit on
 * each move. On release, a valid block is placed; if that fills the middle line, the board clears
 * and control passes to TutorialController after a delay. An invalid block returns to where it was
 * picked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialStepController : MonoBehaviour
{
    /// <summary>
    /// Lift added above the finger so the block is not hidden under it; it is reset from the
    /// collider on each pick.
    /// </summary>
    private Vector3 deltaVector = new Vector3(0, 1, 0);

    #region Drag and drop

    private GameObject gameObjectToDrag;

    private Vector3 offset = new Vector3();
    private Vector3 v3Target;

    private Vector3 touchWorldPos;

    private Vector3 dragObjectOriginal;
    private Vector3 dragOriginalPos;
    #endregion

    public TutorialBoard board;
    public TutorialBlock block1;
    public GameObject handPoint;
    public Text textMessage;

    // Start is called before the first frame update
    void Start()
    {
        handPoint.transform.position = block1.transform.position;

        // Loops the hand from the block's position to its parent's origin every 1.8 seconds.
        iTween.MoveTo(handPoint, iTween.Hash(
            "position", Vector3.zero,
            "isLocal", true,
            "time", 1.8f,
            "loopType", iTween.LoopType.loop
            ));
    }

    private bool isValid = false;

    // Update is called once per frame
    void Update()
    {
        // Two or more touches at once are ignored entirely.
        if (Input.touchCount <= 1)
        {
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    //When a touch has first been detected, record the starting position
                    case TouchPhase.Began:
                        touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
                        Ray ray = Camera.main.ScreenPointToRay(touch.position);
                        RaycastHit hit;

                        // Uses 3D physics, so blocks need a 3D collider; the hit object must also
                        // have a BoxCollider, or the next lines throw.
                        if (Physics.Raycast(ray, out hit))
                        {
                            gameObjectToDrag = hit.collider.gameObject;

                            dragOriginalPos = gameObjectToDrag.transform.position;

                            BoxCollider box = gameObjectToDrag.GetComponent<BoxCollider>();

                            deltaVector = new Vector3(0, box.size.y);

                            dragObjectOriginal = gameObjectToDrag.transform.position;
                            // Keeps the grab point so the block does not jump to centre itself on
                            // the finger.
                            offset = touchWorldPos - dragObjectOriginal;
                        }

                        break;

                    //Determine if the touch is a moving touch
                    case TouchPhase.Moved:
                        if (gameObjectToDrag)
                        {
                            touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
                            v3Target = touchWorldPos - offset;

                            // The z value is dropped to 0 here.
                            gameObjectToDrag.transform.position = new Vector3(v3Target.x, v3Target.y) + deltaVector;

                            // The verdict from the last move is the one used at release.
                            isValid = board.CheckBlockIsValid(gameObjectToDrag);
							
							Debug.Log("isValid " + isValid);
                        }
                        break;

                    //Determine if the touch has been released
                    case TouchPhase.Ended:
                        if (gameObjectToDrag)
                        {
							Debug.Log("Final " + isValid);
                            if (isValid)
                            {
								AudioManager.PlaySound(AudioManager.Instance().drop);

                                board.SetSelectedBlock(gameObjectToDrag);

                                handPoint.SetActive(false);

                                if (board.IsCleared())
                                {
                                    textMessage.text = "Good job!";
                                    board.ClearBoard();
                                    // Invoke finds GoToNextStep by name; the delay lets the shrink
                                    // animation play first.
                                    Invoke("GoToNextStep", 0.75f);
                                }
                            }
                            else
                            {
                                gameObjectToDrag.transform.position = dragOriginalPos;
                            }

                        }

                        // Reset on every release so an old verdict cannot carry into the next
                        // drag.
                        isValid = false;

                        gameObjectToDrag = null;
                        break;
                }

            }
        }

    }

    public void GoToNextStep()
    {
        // Needs a scene object named exactly "Controller" that carries a TutorialController.
        GameObject controller = GameObject.Find("Controller");
        TutorialController tutorialController = controller.GetComponent<TutorialController>();

        tutorialController.GoToNextStep();
    }
}
