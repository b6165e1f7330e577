/*
 * Manages the tray of pieces the player picks from. RandomBlocks fills the tray up to three block
 * objects, either from saved BlockData or from random shapes. It then spaces them evenly across
 * the camera width, scales them to the tray height and tweens each one into its slot. In CanRotate
 * mode each slot also gets one of the game controller's rotate buttons, and the block stores that
 * button's listener so RemoveBlock, ReplaceBlockWithSmallBlock and Reset can detach it. Start must
 * run first, because it creates the list and reads the tray height that scaling uses.
 */
using UnityEngine;
using System.Collections;
using System;

public class BlockList : MonoBehaviour
{


    /// <summary>
    /// Block GameObjects in slot order; slot positions, rotate-button indices and
    /// GetBiggestBlockObj all follow this order.
    /// </summary>
    public ArrayList listBlocks;

    /// <summary>
    /// Board span in tile heights that must fit the tray height; scale = blockListHeight /
    /// maxHeight, e.g. tray height 3 and tileHeight 1 in normal mode give 3 / 6.5 ≈ 0.46.
    /// </summary>
    float maxHeight;
    float scale;
    /// <summary>
    /// Read once in Start; until then it is zero, which would make scale zero.
    /// </summary>
    float blockListHeight;
    public GameObject blockPrefab;


    private bool renderedButton;
    /// <summary>
    /// Tray size: the number of slots the width is divided into, and how many rotate buttons the
    /// controller must supply.
    /// </summary>
    private int numRandomBlocks = 3;

    /// <summary>
    /// Reset strips every listener from these buttons.
    /// </summary>
    public UnityEngine.UI.Button[] buttonRotates;

    void Start()
    {
        // Keeps a list that was already assigned, so blocks added before Start are not lost.
        if (listBlocks == null)
        {
            listBlocks = new ArrayList();
        }
        blockListHeight = GetComponent<RectTransform>().rect.size.y;
    }


    /// <summary>
    /// Returns the block with the highest getPointScrored; ties keep the earlier slot, e.g. scores
    /// 3, 5, 5 return the second block. It returns null for an empty tray or when no score is above
    /// zero, because max starts at 0.
    /// </summary>
    public GameObject GetBiggestBlockObj()
    {
        int max = 0;
        GameObject obj = null;
        foreach (GameObject blockObj in listBlocks)
        {
            Block block = blockObj.GetComponent<Block>();
            int point = block.getPointScrored();
            if (point > max)
            {
                obj = blockObj;
                max = point;
            }
        }
        return obj;
    }

    public void UpdateSkin()

    {
        foreach (GameObject blockObj in listBlocks)
        {
            // Unity objects test false once destroyed, so destroyed entries still in the list are
            // skipped.
            if (blockObj)
            {
                blockObj.GetComponent<Block>().UpdateSkin();
            }
        }
    }

    /// <summary>
    /// Non-null data restores exactly those shapes; null draws random shapes for the missing slots.
    /// </summary>
    public void RandomBlocks(BlockData[] listBlockData)
    {
        // Hard and DoubleCross top the tray up as soon as one block is gone and stop only when all
        // three are present.
        if ((GameController.gameMode == GameController.GameMode.Hard || GameController.gameMode == GameController.GameMode.DoubleCross) && listBlocks.Count == numRandomBlocks)
        {
            return;
        }

        // All other modes deal new blocks only once the tray is empty.
        if (listBlocks.Count > 0 && GameController.gameMode != GameController.GameMode.Hard && GameController.gameMode != GameController.GameMode.DoubleCross)
        {
            return;
        }

        AudioManager.PlaySound(AudioManager.Instance().newBlocks);

        // A smaller span gives a larger scale, so DoubleCross blocks are drawn bigger in the tray.
        if (GameController.gameMode == GameController.GameMode.DoubleCross)
        {
            maxHeight = Board.tileHeight * 5.5f;
        }
        else
        {
            maxHeight = Board.tileHeight * 6.5f;
        }
        scale = blockListHeight / maxHeight;
        float listPointWidth = Utilities.OrthographicBounds().size.x;
        // Slot width, e.g. camera width 9 gives slots 3 wide.
        float distanceBetween = listPointWidth / (numRandomBlocks * 1.0f);

        Board board = GameController.sharedGameController.board.GetComponent<Board>();

        // Number of blocks to create: 3 when the tray is empty, or fewer in Hard and DoubleCross,
        // where blocks remain.
        int numRan = numRandomBlocks - listBlocks.Count;
        // Slot index 0 to 2 (the upper bound is exclusive) that gets a shape guaranteed to fit the
        // board.
        int indexOfRan = UnityEngine.Random.Range(0, numRandomBlocks);

        if (listBlockData != null)
        {
            // With saved data, one block is created per entry, whatever numRan is.
            for (int i = 0; i < listBlockData.Length; ++i)
            {
                Vector3 pos = Vector3.zero;
                // Blocks spawn right of every slot, so the tween at the end slides them in.
                pos.x = listPointWidth * 1.5f;

                GameObject blockObj = GameObject.Instantiate(blockPrefab);

                Block blockScript = blockObj.GetComponent<Block>();

                blockScript.RandomBlock(false, listBlockData[i].matrix, listBlockData[i].blockColor);

                blockObj.transform.parent = gameObject.transform;
                pos.y = 0.0f;
                blockObj.transform.localPosition = pos;

                listBlocks.Add(blockObj);

            }
        }
        else
        {
            for (int i = 0; i < numRan; ++i)
            {
                Vector3 pos = Vector3.zero;
                pos.x = listPointWidth * 1.5f;

                GameObject blockObj = GameObject.Instantiate(blockPrefab);

                Block blockScript = blockObj.GetComponent<Block>();

                // Only outside Hard and DoubleCross, and only while CheckGameOver returns null,
                // does the chosen slot get a shape that is checked against the board.
                if (GameController.gameMode != GameController.GameMode.Hard && GameController.gameMode != GameController.GameMode.DoubleCross && i == indexOfRan && board.CheckGameOver() == null)
                {

                    int numIter = 0;

                    //thu lay block khong phai 1 10
                    int[,] matrix = null;
                    int color = 0;
                    // Draws with false up to ten times until CheckMatrixCanFillInBoard accepts
                    // one; on the eleventh pass it takes a shape drawn with true and stops without
                    // checking it.
                    do
                    {
                        if (numIter == 10)
                        {
                            matrix = BlockRandomData.getRandomShapeData(true, out color);
                            break;
                        }
                        matrix = BlockRandomData.getRandomShapeData(false, out color);
                        ++numIter;
                    } while (!board.CheckMatrixCanFillInBoard(matrix));

                    blockScript.RandomBlock(false, matrix, color);
                }
                else
                {
                    // A null matrix leaves the choice of shape and colour to Block.
                    blockScript.RandomBlock(false, null, 0);
                }


                blockObj.transform.SetParent(transform);

                pos.y = 0.0f;
                blockObj.transform.localPosition = pos;

                listBlocks.Add(blockObj);
            }
        }

        //sap xep lai thu tu

        int j = 0;
        // Every block is laid out again, including ones kept from earlier, so blocks that remain
        // in Hard mode are re-slotted and re-tweened.
        foreach (GameObject blockObj in listBlocks)
        {
            Block block = blockObj.GetComponent<Block>();
            Vector3 pos = Vector3.zero;
            // Centres slots around zero, e.g. width 9 and spacing 3 give x = -3, 0 and 3 for j =
            // 0, 1, 2.
            pos.x = distanceBetween * (j + 0.5f) - (listPointWidth / 2.0f);
            pos.y = 0.0f;

            //button rotate




			if(GameController.gameMode == GameController.GameMode.CanRotate)
			{
            // The button goes at the tray's bottom edge under the slot, converted to screen
            // coordinates for the UI button.
            Vector3 buttonPos = pos;
            buttonPos.y = -blockListHeight / 2;
            buttonPos = Camera.main.WorldToScreenPoint(transform.TransformPoint(buttonPos));

            // Slot j uses button j, so the controller's array needs at least numRandomBlocks
            // entries.
            UnityEngine.UI.Button buttonRotate = GameController.sharedGameController.buttonRotates[j];
            buttonRotate.gameObject.SetActive(true);
            buttonRotate.enabled = true;
            buttonRotate.transform.position = buttonPos;


            // Drops the block's earlier listener from its earlier button, so re-layout does not
            // stack listeners.
            if (block.rotateButtonAction != null)
            {
                block.rotateButton.onClick.RemoveListener(block.rotateButtonAction);
                block.rotateButtonAction = null;
            }

            {
                // The lambda captures blockParam, so each button rotates only the block in its own
                // slot.
                GameObject blockParam = blockObj;
                UnityEngine.Events.UnityAction action = () => RotateBlock(blockParam);


                buttonRotate.onClick.AddListener(action);
                block.rotateButtonAction = action;
            }

            block.rotateButton = buttonRotate;

            // Greys the button out when the block reports it cannot rotate.
            buttonRotate.interactable = block.CheckBlockCanRotate();


			}




            // The slot is stored in world space; it is the tween target, and
            // ReplaceBlockWithSmallBlock carries it over.
            block.posInBlockList = transform.TransformPoint(pos);

            blockObj.transform.localScale = Vector3.one * scale;


            iTween.MoveTo(blockObj, block.posInBlockList, 0.5f);


            ++j;

        }
        if(!renderedButton)
        {
            renderedButton = true;
        }
    }

    /// <summary>
    /// Block.RotateBy90 changes the block's own shape and returns the new absolute angle; the tween
    /// only turns the visual to that angle over 0.25 s, then calls RotateBlockReal on this object.
    /// </summary>
    void RotateBlock(GameObject block)
    {


        AudioManager.PlaySound(AudioManager.Instance().buttonClicked);
        GameController.sharedGameController.DisableBlockHint();

        float angle = block.GetComponent<Block>().RotateBy90();
        iTween.RotateTo(block, iTween.Hash(new object[]{"rotation", new Vector3(0.0f, 0.0f, -angle),
            "time", 0.25f, "onComplete", "RotateBlockReal", "onCompleteParams", block, "onCompleteTarget", gameObject}));
    }

    void RotateBlockReal(GameObject block)
    {
    }

    public void RemoveBlock(GameObject block)
    {
        // The block leaves the list before RandomBlocks runs, so the refill check sees the reduced
        // count.
        listBlocks.Remove(block);

        //remove rotate button
        if (GameController.gameMode == GameController.GameMode.CanRotate)
        {
            Block blockScript = block.GetComponent<Block>();
            if (blockScript.rotateButton)
            {
                blockScript.rotateButton.enabled = false;
                blockScript.rotateButton.onClick.RemoveListener(blockScript.rotateButtonAction);
                blockScript.rotateButtonAction = null;
            }
            
        }
        Destroy(block);
        // Refills at once in Hard and DoubleCross; other modes refill only if this was the last
        // block.
        RandomBlocks(null);
    }

    /// <summary>
    /// The block must be in listBlocks, otherwise IndexOf gives -1 and the indexer throws. The
    /// small block takes the same list index, so slot order and button index are kept. It appears
    /// where the old block currently is and tweens back to the old slot over 1 s.
    /// </summary>
    public void ReplaceBlockWithSmallBlock(GameObject block)
    {
        Vector3 pos = block.transform.position;

        int index = listBlocks.IndexOf(block);

        GameObject newBlock = GameObject.Instantiate(blockPrefab, pos, gameObject.transform.rotation);
        Block newBlockScript = newBlock.GetComponent<Block>();
        newBlockScript.RandomBlock(true, null, 0);

        newBlock.transform.parent = gameObject.transform;

        newBlock.transform.localScale = Vector3.one * scale;

        listBlocks[index] = newBlock;

        Block blockInScene = block.GetComponent<Block>();

        // The slot position is copied before the old block is destroyed.
        Vector3 oldPosInBlockList = blockInScene.posInBlockList;
        Destroy(block);

        newBlockScript.posInBlockList = oldPosInBlockList;

        // A listener exists only in CanRotate mode; the button's new listener captures newBlock,
        // so later clicks rotate the replacement.
        if (blockInScene.rotateButtonAction != null)
        {
            blockInScene.rotateButton.onClick.RemoveListener(blockInScene.rotateButtonAction);
            newBlockScript.rotateButton = blockInScene.rotateButton;

			UnityEngine.Events.UnityAction action = newBlockScript.rotateButtonAction = () => RotateBlock(newBlock);
            
            newBlockScript.rotateButton.onClick.AddListener(action);
            blockInScene.rotateButtonAction = null;
        }

        

        iTween.MoveTo(newBlock, oldPosInBlockList, 1.0f);
    }

    /// <summary>
    /// Detaches each block's listener, destroys the blocks and clears the list before dealing,
    /// because normal modes deal only into an empty tray.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < listBlocks.Count; ++i)
        {
            GameObject blockObj = (GameObject)listBlocks[i];
            Block block = blockObj.GetComponent<Block>();
            if (block.rotateButton != null && block.rotateButtonAction != null)
            {
                block.rotateButton.onClick.RemoveListener(block.rotateButtonAction);
            }
            GameObject.Destroy(blockObj);
        }
        listBlocks.Clear();


        foreach (var button in buttonRotates)
        {
            button.onClick.RemoveAllListeners();
        }



        RandomBlocks(null);
    }
}
