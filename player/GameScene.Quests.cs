// The quests' and rewards' parts that the scene and its prefabs hold: the quest dialogs' speakers, the
// achievements button's dot and the achievements tab with its plane prefab, the daily quests' goals and
// crates, the daily login reward's day rows, and the street's expand menu, hidden as the scene keeps it.
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        // The quest characters (aaron, doc, olivia, charlie, tristan), by character id - 1.
        private const int QuestCharacters = 5;

        static void SetUpQuestsPrefabs(GlobalVars vars)
        {
            vars.streetGenerator.menuObject.SetActive(false);

            PopUpQuestInfo questInfo = vars.popUpQuestInfo;
            PopUpQuestList questList = vars.popUpQuestList;
            for (int i = 0; i < QuestCharacters; i++)
            {
                questInfo.LeftCharactersList.Add(Child(questInfo.Dialog, "Left " + (i + 1)));
                questInfo.RightCharactersList.Add(Child(questInfo.Dialog, "Right " + (i + 1)));
                questList.Characters.Add(Child(questList.DialogParent, "Character " + (i + 1)));
            }

            // The achievements button's red dot, shown while a reached tier waits to be taken.
            vars.menuController.buttonAchievementsMenuWeb.AddComponent<AchievementButtonInfoController>();

            // The achievements tab inside its window, its planes inside it, made from a hidden prefab.
            AchievementsPanel achievements = vars.popUpAchievements.AchievementsPanel;
            achievements.transform.SetParent(vars.popUpAchievements.transform, false);
            achievements.planesParent.SetParent(achievements.transform, false);
            typeof(AchievementsPanel).GetField("achievementPlanePrefab", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(achievements, QuestsOwnParts(Prefab<AchievementPlane>("AchievementPlane")));

            // The daily quests: a goal per slot (ten fill the points bar) and a crate per reward row.
            PopUpDailyQuest dailyQuest = vars.popUpDailyQuest;
            for (int i = 0; i < 10; i++)
            {
                dailyQuest.DailyQuestGoalsList.Add(Child(dailyQuest.gameObject, "Goal " + i).AddComponent<DailyQuestGoal>());
            }
            for (int i = 0; i < 3; i++)
            {
                DailyQuestCrate crate = Child(dailyQuest.gameObject, "Crate " + i).AddComponent<DailyQuestCrate>();
                crate.Index = i;
                dailyQuest.DailyQuestCrateList.Add(crate);
            }

            // One row per day of the balance's login rewards; the button is on the menu.
            PopUpDailyRewards dailyRewards = vars.popUpDailyRewards;
            dailyRewards.MenuChild.transform.SetParent(dailyRewards.transform, false);
            dailyRewards.GetRewardButton.transform.SetParent(dailyRewards.MenuChild.transform, false);
            for (int day = 1; day <= 7; day++)
            {
                dailyRewards.DailyRewards.Add(Child(dailyRewards.MenuChild, "Day " + day).AddComponent<DailyRewardInfo>());
            }
        }

        // The parts that the stand-in handed a prefab's component, each in a blank group of its own,
        // go inside the prefab, so that each copy gets its own.
        private static T QuestsOwnParts<T>(T prefab) where T : Component
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = field.GetValue(prefab);
                Transform part = value is GameObject go ? go.transform : (value as Component)?.transform;
                if (part != null && part.parent != null && part.parent.parent == null && part.parent.name == part.name + " group")
                {
                    part.parent.SetParent(prefab.transform, false);
                }
            }
            return prefab;
        }
    }
}
