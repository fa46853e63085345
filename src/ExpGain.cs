// The game's ExpGain (scene component): adds studio experience and levels the studio up by the
// thresholds of studioExpBalanceParams (the row of level L holds the experience needed to reach L).
using UnityEngine;

public class ExpGain : MonoBehaviour
{
    /// <summary>
    /// exp is the progress inside the current level. Each reached level takes its threshold off exp,
    /// raises studioLvl and queues the level for the level-up popup (LevelUpManager shows it).
    /// At the top level exp stops at the last threshold.
    /// </summary>
    public void AddExp(int amount)
    {
        GlobalVars vars = GlobalVars.Instance;
        vars.exp = (int)vars.exp + amount;

        bool levelUp = false;
        StudioExpParams next = NextLevel(vars);
        while (next != null && (int)vars.exp >= (int)next.Exp)
        {
            vars.exp = (int)vars.exp - (int)next.Exp;
            vars.studioLvl = (int)next.StudioLevel;
            vars.StudioLevelsUpList.Add(vars.studioLvl);
            levelUp = true;
            next = NextLevel(vars);
        }

        if (next != null)
        {
            vars.nextLvlExp = (int)next.Exp;
        }
        else if ((int)vars.exp > (int)vars.nextLvlExp)
        {
            vars.exp = (int)vars.nextLvlExp;
        }

        if (levelUp)
        {
            // A new studio level can open quests and main office upgrades.
            if (QuestManager.Instance != null)
            {
                QuestManager.Instance.OnStudioLevelUp();
            }
            Messenger.Broadcast("Check building upgrade availability");
        }
    }

    private static StudioExpParams NextLevel(GlobalVars vars)
    {
        int level = (int)vars.studioLvl + 1;
        return vars.studioExpBalanceParams.Find(t => (int)t.StudioLevel == level);
    }
}
