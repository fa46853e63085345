using UnityEngine;

/// <summary>
/// The screen shown while the game loads: a progress bar with its percent, closed when the bar is
/// full, or the notice that the app must be updated.
/// </summary>
public class PopUpLoadScreen : MonoBehaviour
{
    public GameObject progressPart;
    public tk2dUIProgressBar progressBar;
    public tk2dTextMesh progressText;
    public GameObject appNeedUpdateMenu;

    /// <summary>
    /// Shows the load screen. active says whether the progress bar shows from the start; otherwise
    /// it shows with the first progress step.
    /// </summary>
    public void ShowLoadScreen(bool active = true)
    {
        gameObject.SetActive(true);
        appNeedUpdateMenu.SetActive(false);
        progressPart.SetActive(active);
    }

    public void ShowAppNeedUpdateMenu()
    {
        gameObject.SetActive(true);
        progressPart.SetActive(false);
        appNeedUpdateMenu.SetActive(true);
    }

    /// <summary>Progress is from 0 to 1; at 1 the loading is over and the screen closes.</summary>
    public void ChangeLoadProgress(float progress)
    {
        progressPart.SetActive(true);
        progressBar.Value = progress;
        progressText.text = Mathf.RoundToInt(Mathf.Clamp01(progress) * 100f) + "%";
        if (progress >= 1f)
        {
            gameObject.SetActive(false);
        }
    }
}
