/*
 * Shows the active studio decoration for each of the four studio parts and routes taps on the
 * panel. A tap on a part's button opens the achievements pop-up's decoration choice for that part.
 * A tap on the lottery button opens the vanity lottery. Taps arrive through the "Tap on target"
 * Messenger event, which the panel listens to only while it is enabled.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The studio decorations tab of the achievements window: the decoration picked for each part of
/// the studio (a tap on one opens the choice for that part) and the button to the decoration
/// lottery.
/// </summary>
public class DecorationsPanel : MonoBehaviour
{
    public DecorationButton BackgroundDecorationButton;
    public DecorationButton SkyDecorationButton;
    public DecorationButton GroundDecorationButton;
    public DecorationButton FenceDecorationButton;
    public GameObject LotteryButton;
    public VanityLottery VanityLottery;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a hidden panel reacts to no taps.
    /// </summary>
    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);
        // The lottery closes once a decoration is picked in it, which shows this panel again.
        VanityLottery.gameObject.SetActive(false);
        // Every button is redrawn each time the panel is shown, so a choice made elsewhere appears
        // when the panel comes back.
        ShowDecoration(BackgroundDecorationButton, StudioDecorationType.Background);
        ShowDecoration(SkyDecorationButton, StudioDecorationType.Sky);
        ShowDecoration(GroundDecorationButton, StudioDecorationType.Ground);
        ShowDecoration(FenceDecorationButton, StudioDecorationType.Fence);
    }

    public void CloseMenu()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the first matching branch acts, and the lottery button is checked before the four part
    /// buttons.
    /// </summary>
    private void CheckTap(GameObject go)
    {
        if (go == LotteryButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            VanityLottery.ShowMenu();
        }
        else if (go == BackgroundDecorationButton.gameObject)
        {
            SelectDecoration(StudioDecorationType.Background);
        }
        else if (go == SkyDecorationButton.gameObject)
        {
            SelectDecoration(StudioDecorationType.Sky);
        }
        else if (go == GroundDecorationButton.gameObject)
        {
            SelectDecoration(StudioDecorationType.Ground);
        }
        else if (go == FenceDecorationButton.gameObject)
        {
            SelectDecoration(StudioDecorationType.Fence);
        }
    }

    private void SelectDecoration(StudioDecorationType type)
    {
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        GlobalVars.Instance.popUpAchievements.SelectDecorationPanel.Show(type);
    }

    /// <summary>
    /// The part's active id is looked up in StudioDecorationBalances. When the part has no active
    /// entry, or no balance row carries that id, the button falls back to the part's default look.
    /// </summary>
    private static void ShowDecoration(DecorationButton button, StudioDecorationType type)
    {
        StudioDecorationBalance active = null;
        if (GlobalVars.Instance.ActiveStudioDecorations.ContainsKey(type))
        {
            int id = GlobalVars.Instance.ActiveStudioDecorations[type];
            active = GlobalVars.Instance.StudioDecorationBalances.FirstOrDefault(d => (int)d.Id == id);
        }
        if (active != null)
        {
            button.SetActiveDecoration(active);
        }
        else
        {
            button.InitDefault(type);
        }
    }
}
