/*
 * Skin chooser. In each button, the first Image is a frame and the second shows the colour swatch
 * from BlockRandomData's shapeColors at the same index. Selecting a skin darkens the chosen frame
 * and applies the skin through ThemeModeController. Start marks the current skin as selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasSelectSkin : MonoBehaviour
{
    public Button[] buttons;
    public GameObject mainPanel;
    // Use this for initialization
    void Start()
    {
        // The panel takes the main camera's background colour.
        mainPanel.GetComponent<Image>().color = Camera.main.backgroundColor;

        int index = 0;
        foreach (Button btn in buttons)
        {
            // GetComponentsInChildren includes the button itself and returns Images in hierarchy
            // order. Each button needs at least two Images.
            Image[] images = btn.GetComponentsInChildren<Image>();
            Image img = images[0];
            img.color = Utilities.getColorFromRGB(160, 160, 160);

            img = images[1];
            // Buttons and shapeColors are matched by index, so shapeColors needs at least as many
            // entries as there are buttons.
            img.color = BlockRandomData.getSharedInstance().shapeColors[index];

            index++;
        }

		ButtonSelect(ThemeModeController.CurrentSkinIndex());
    }

    void Update()
    {

    }

    public void ButtonSelect(int index)
    {
        // darken all image in other buttons
        int i = 0;
        foreach (Button btn in buttons)
        {
            Image[] images = btn.GetComponentsInChildren<Image>();
            Image img = images[0];
            // The chosen frame gets grey 100 and all others grey 160, so the selection shows
            // darker.
            if (i != index)
            {
                img.color = Utilities.getColorFromRGB(160, 160, 160);
            }
            else
            {
                img.color = Utilities.getColorFromRGB(100, 100, 100);
            }
            i++;
        }

        // The skin is applied on every selection, including the initial call from Start.
        ThemeModeController.UpdateToSkinIndex(index);
    }

    public void ButtonBack()
    {
        // Closes the chooser, and the skin last chosen stays applied.
        Destroy(gameObject);
    }
}
