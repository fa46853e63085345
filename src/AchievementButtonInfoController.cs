/*
 * Shows a red marker while any unlocked achievement's reward is unclaimed, and exposes a static
 * instance that can reveal popup buttons plus a help arrow.
 */
using System.Linq;
using UnityEngine;

class AchievementButtonInfoController : MonoBehaviour
{
    public GameObject RedCircleInformer;
    public ArrowJumping Arrow;

    public AchievementButtonInfoController()
    { }

    public static AchievementButtonInfoController Instance { get; private set; }

    void Start()
    {
        // Instance stays null until Start runs.
        Instance = this;
    }

    public void Update()
    {
        // Rechecked every frame; hidden when the list is empty or all rewards are received.
        RedCircleInformer.SetActive(
            GlobalVars.Instance.AchievementsUnlockedInfos.Any(t => !t.RewardReceived));
    }

    public void ShowArrow()
    {
        GlobalVars.Instance.popUpButton.ShowButtons();
        Utils.ShowHelpArrow(Arrow, true);
    }
}
