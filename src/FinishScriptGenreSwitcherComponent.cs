/*
 * Shows the top image for the first genre, otherwise the bottom one; HideSwitcher deactivates the
 * whole object.
 */
using UnityEngine;

public class FinishScriptGenreSwitcherComponent : MonoBehaviour
{
    public GameObject TopImage;
    public GameObject BottomImage;

    public void ShowSwitcher(bool firstGenre)
    {
        TopImage.SetActive(firstGenre);
        BottomImage.SetActive(!firstGenre);
    }

    public void HideSwitcher()
    {
        gameObject.SetActive(false);
    }
}
