/*
 * Runs the same three-slot tray for the hex board with BlockHex pieces. Unlike the square version,
 * it deals only when the tray is empty in every mode, and it scales to a fixed span of five tile
 * heights. It draws no shape that is checked against the board, and it rotates in 60-degree steps.
 * Saved data is copied into a BlockInfo. In CanRotate mode the rotate buttons come from
 * GameControllerHex, and each block stores its listener so removal, replacement and Reset can
 * detach it.
 */
using UnityEngine;
using System.Collections;
using System;

public class BlockListHex : MonoBehaviour
{


    /// <summary>
    /// Block GameObjects in slot order; layout and rotate-button indices follow this order.
    /// </summary>
    public ArrayList listBlocks;

    float maxHeight;
    /// <summary>
    /// scale = blockListHeight / (5 tile heights), e.g. tray height 4 and tileHeight 1 give 0.8.
    /// </summary>
    float scale;
    /// <summary>
    /// Read in Start from the RectTransform; it must be set before RandomBlocks scales anything.
    /// </summary>
    float blockListHeight;
    public GameObject blockPrefab;
    public GameObject tilePrefab;

	public UnityEngine.UI.Button[] buttonRotates;

    private bool renderedButton;
    /// <summary>
    /// Slot count; GameControllerHex must supply at least this many rotate buttons.
    /// </summary>
    private int numRandomBlocks = 3;

    void Start()
    {
        if (listBlocks == null)
        {
            listBlocks = new ArrayList();
        }
        blockListHeight = GetComponent<RectTransform>().rect.size.y;
    }


    /// <summary>
    /// Highest getPointScrored wins and the earlier slot wins ties; returns null when the list is
    /// empty or every score is zero or less.
    /// </summary>
    public GameObject GetBiggestBlockObj()
    {
        int max = 0;
        GameObject obj = null;
        foreach (GameObject blockObj in listBlocks)
        {
            BlockHex block = blockObj.GetComponent<BlockHex>();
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
            // Skips entries whose objects were already destroyed.
            if (blockObj)
            {
                blockObj.GetComponent<BlockHex>().UpdateSkin();
            }
        }
    }

    void Update()
    {
    }

    public void RandomBlocks(BlockDataHex[] listBlockData)
    {
        // In every mode, blocks are dealt only into an empty tray, so RemoveBlock deals three new
        // ones only after the last is gone.
        if (listBlocks.Count > 0)
        {
            return;
        }
        AudioManager.PlaySound(AudioManager.Instance().newBlocks);
        maxHeight = BoardHex.tileHeight * 5f;
        scale = blockListHeight / maxHeight;
        float listPointWidth = Utilities.OrthographicBounds().size.x;
        float distanceBetween = listPointWidth / (numRandomBlocks * 1.0f);

        // The tray is always empty here, so this is always numRandomBlocks.
        int numRan = numRandomBlocks - listBlocks.Count;

        if (listBlockData != null)
        {
            for (int i = 0; i < listBlockData.Length; ++i)
            {
                Vector3 pos = Vector3.zero;
                pos.x = listPointWidth * 1.5f;

                GameObject blockObj = GameObject.Instantiate(blockPrefab);

                BlockHex blockScript = blockObj.GetComponent<BlockHex>();


                // Saved colour goes into shapeIndex, and N and points restore the exact cells.
                BlockInfo info = new BlockInfo();
                info.N = listBlockData[i].N;
                info.points = listBlockData[i].points;
                info.shapeIndex = listBlockData[i].blockColor;

                blockScript.RandomBlock(false, info);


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

                BlockHex blockScript = blockObj.GetComponent<BlockHex>();


                // Null info lets BlockHex pick a random piece.
                blockScript.RandomBlock(false, null);


                blockObj.transform.parent = gameObject.transform;
                pos.y = 0.0f;
                blockObj.transform.localPosition = pos;
                listBlocks.Add(blockObj);
            }
        }

        //sap xep lai thu tu

        int j = 0;
        foreach (GameObject blockObj in listBlocks)
        {
            BlockHex block = blockObj.GetComponent<BlockHex>();
            Vector3 pos = Vector3.zero;
            // Spaces slots evenly around zero, e.g. spacing 3 on width 9 gives -3, 0 and 3.
            pos.x = distanceBetween * (j + 0.5f) - (listPointWidth / 2.0f);
            pos.y = 0.0f;

            //button rotate



			if(GameControllerHex.gameMode == GameController.GameMode.CanRotate)
			{
            Vector3 buttonPos = pos;
            // The button sits 2.2 tray units above the bottom edge before conversion to screen
            // space.
            buttonPos.y = -blockListHeight / 2 + 2.2f;
            buttonPos = Camera.main.WorldToScreenPoint(transform.TransformPoint(buttonPos));

            UnityEngine.UI.Button buttonRotate = GameControllerHex.sharedGameController.buttonRotates[j];
            buttonRotate.gameObject.SetActive(true);
            buttonRotate.enabled = true;
            buttonRotate.transform.position = buttonPos;
            // Removes the earlier listener so repeated layouts do not stack them.
            if (block.rotateButtonAction != null)
            {
                block.rotateButton.onClick.RemoveListener(block.rotateButtonAction);
                block.rotateButtonAction = null;
            }

            {
                // Each listener captures its own block, so the button rotates only its slot's
                // piece.
                GameObject blockParam = blockObj;
                UnityEngine.Events.UnityAction action = () => RotateBlock(blockParam);


                buttonRotate.onClick.AddListener(action);
                block.rotateButtonAction = action;
            }

            block.rotateButton = buttonRotate;

			}




            // The slot in world space is the tween target and is kept when a block is replaced.
            block.posInBlockList = transform.TransformPoint(pos);

            blockObj.transform.localScale = Vector3.one * scale;






            iTween.MoveTo(blockObj, block.posInBlockList, 0.5f);



            ++j;

        }
        if (!renderedButton)
        {
            renderedButton = true;
        }
    }

    /// <summary>
    /// BlockHex.RotateBy60 updates the piece and returns its new absolute angle; the tween turns
    /// the visual to it over 0.25 s.
    /// </summary>
    void RotateBlock(GameObject block)
    {


        AudioManager.PlaySound(AudioManager.Instance().buttonClicked);

        GameControllerHex.sharedGameController.DisableBlockHint();

        float angle = block.GetComponent<BlockHex>().RotateBy60();
        iTween.RotateTo(block, iTween.Hash(new object[]{"rotation", new Vector3(0.0f, 0.0f, -angle),
            "time", 0.25f, "onComplete", "RotateBlockReal", "onCompleteParams", block, "onCompleteTarget", gameObject}));
    }

    public void RemoveBlock(GameObject block)
    {
        // Removal comes before the refill call so the empty-tray check sees the new count.
        listBlocks.Remove(block);

        //remove rotate button
        if (GameControllerHex.gameMode == GameController.GameMode.CanRotate)
        {
            BlockHex blockScript = block.GetComponent<BlockHex>();
            if (blockScript.rotateButton)
            {
                blockScript.rotateButton.enabled = false;
                blockScript.rotateButton.onClick.RemoveListener(blockScript.rotateButtonAction);
                blockScript.rotateButtonAction = null;
            }
            
        }
        Destroy(block);


        // Deals a new set only if this was the last block.
        RandomBlocks(null);
    }

    /// <summary>
    /// The block must be in listBlocks. Its replacement takes the same index, starts at the old
    /// block's world position and tweens back to the stored slot over 1 s.
    /// </summary>
    public void ReplaceBlockWithSmallBlock(GameObject block)
    {
        Vector3 pos = block.transform.position;


        int index = listBlocks.IndexOf(block);

        GameObject newBlock = GameObject.Instantiate(blockPrefab);
        BlockHex newBlockScript = newBlock.GetComponent<BlockHex>();
        newBlockScript.RandomBlock(true, null);

        newBlock.transform.parent = gameObject.transform;

        // World position is set after parenting, so it lands exactly where the old block was.
        newBlock.transform.position = pos;

        newBlock.transform.localScale = Vector3.one * scale;

        BlockHex blockInScene = block.GetComponent<BlockHex>();

        listBlocks[index] = newBlock;


        Vector3 oldPosInBlockList = block.GetComponent<BlockHex>().posInBlockList;

        Destroy(block);

        newBlockScript.posInBlockList = oldPosInBlockList;

        // The button listener moves to the new block only when the old one had one, which happens
        // only in CanRotate mode.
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
    /// Detaches stored listeners and destroys every block, then clears the list so RandomBlocks
    /// deals a fresh set.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < listBlocks.Count; ++i)
        {
            GameObject blockObj = (GameObject)listBlocks[i];
            BlockHex block = blockObj.GetComponent<BlockHex>();
            if (block.rotateButton != null && block.rotateButtonAction != null)
            {
                block.rotateButton.onClick.RemoveListener(block.rotateButtonAction);
            }
            GameObject.Destroy(blockObj);
        }
        listBlocks.Clear();
        RandomBlocks(null);
    }
}
