/*
 * Holds two tabs, achievements and decorations, in one popup and switches between them on tap.
 * Showing a tab sets its own button inactive and the other tab's button active, closes the other
 * panel and opens its own. A tap on the exit button or on the popup's own object closes the popup.
 */
using UnityEngine;
  
public class PopUpAchievements : PopUpBase
{
    public TapOnElement AchievementsButton;
    public TapOnElement DectorationsButton;
    public GameObject ExitButton;
    public AchievementsPanel AchievementsPanel;
    public DecorationsPanel DecorationPanel;
    public SelectDecorationPanel SelectDecorationPanel;

    public override void ShowMenu()
    {
        base.ShowMenu();
        AchievementsButton.ChangeActive(false);
        DectorationsButton.ChangeActive(true);
        DecorationPanel.CloseMenu();
        SelectDecorationPanel.CloseMenu();
        AchievementsPanel.ShowMenu();
        
    }

    /// <summary>
    /// Calls the base ShowMenu rather than this class's override, so the achievements tab is not
    /// forced open. SelectDecorationPanel is left as it is.
    /// </summary>
    public void ShowDecorationsMenu()
    {
        base.ShowMenu();
        AchievementsButton.ChangeActive(true);
        DectorationsButton.ChangeActive(false);
        AchievementsPanel.CloseMenu();
        DecorationPanel.ShowMenu();
    }

    protected override void CheckTap(GameObject go)
    {     
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == AchievementsButton.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            AchievementsButton.ChangeActive(false);
            DectorationsButton.ChangeActive(true);
            DecorationPanel.CloseMenu();
            AchievementsPanel.ShowMenu();
        }
        else if (go == DectorationsButton.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            AchievementsButton.ChangeActive(true);
            DectorationsButton.ChangeActive(false);
            AchievementsPanel.CloseMenu();
            DecorationPanel.ShowMenu();
        }
    }

    public override void CloseMenu()
    {
        // With more than one menu on the list, the close is ignored and the popup stays open.
        if (GlobalVars.Instance.CurrentMenusList.Count <= 1)
        {
            base.CloseMenu();
        }
    }
}
