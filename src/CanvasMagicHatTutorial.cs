/*
 * Two-page magic-hat tutorial popup that also shows the current hat count. The first Next press
 * switches to the page-two text, and the second closes the popup through the inherited hide.
 */
using UnityEngine;

public class CanvasMagicHatTutorial : CanvasGame
{
    public UnityEngine.UI.Text textPage;
    public UnityEngine.UI.Text textContent1;
    public UnityEngine.UI.Text textContent2;
    public UnityEngine.UI.Text textNumHat;

    private int page = 1;

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        if (textNumHat != null)
        {
            textNumHat.text = "x" + GameData.GetSharedGamedata().numMagicHat.ToString();
        }
    }

    public void ButtonNextPage()
    {
        page++;
        // page starts at 1, so the first press makes it 2 and shows page two. The next press makes
        // it 3 and hides the popup.
        if (page == 2)
        {
            textContent1.gameObject.SetActive(false);
            textContent2.gameObject.SetActive(true);

            textPage.text = "2/2";
        }
        else
        {
            HidePanelMain();
        }
    }
}
