/*
 * Settings popup that scales its button panel in over 0.2 s on Start and offers remove-ads and
 * skin selection. Closing it scales the panel to zero and destroys the popup from the tween
 * callback.
 */
using UnityEngine;

public class CanvasMainMenuPopUp : MonoBehaviour
{
    public GameObject panelButtonsObj;	// panel contain all buttons

    // Use this for initialization
    void Start()
    {
        // show panel buttons
        iTween.ScaleTo(panelButtonsObj,
                        iTween.Hash("scale", Vector3.one,
                            "time", 0.2f,
							"easetype", iTween.EaseType.linear));
    }

    void Update()
    {

    }

    public void ButtonRemoveAds()
    {
        GameData gameData = GameData.GetSharedGamedata();
        // While isAdmobEnable is set, the purchase flow starts. Otherwise the popup that confirms
        // ads are already removed is shown.
        if (gameData.isAdmobEnable)
        {
            Purchaser inAppPurchaser = GlobalServices.shareInstance.inAppPurchaser;
            inAppPurchaser.BuyRemoveAds();
        }
        else
        {
            GameObject prefabObj = Resources.Load("Prefab/" + "CanvasDidRemoveAds") as GameObject;
            Instantiate(prefabObj);
        }
    }

    public void ButtonSelectSkin()
    {
        GameObject prefabObj = Resources.Load("Prefab/" + "CanvasSelectSkin") as GameObject;
        Instantiate(prefabObj);
    }

    public void ButtonFacebook()
    {
		
    }

    public void ButtonTwitter()
    {
		
    }

    public void ButtonFreeTips()
    {
		
    }

    public void ButtonClose()
    {
        // DestroyMe is called by name through oncomplete, so the popup stays until the shrink
        // ends.
        iTween.ScaleTo(panelButtonsObj,
            iTween.Hash("scale", Vector3.zero,
                "time", 0.2f,
                "easetype", iTween.EaseType.linear,
                "oncompletetarget", this.gameObject,
                "oncomplete", "DestroyMe"));
    }

    void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
