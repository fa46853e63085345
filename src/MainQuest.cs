/*
 * Serializable main quest linking up to three sub-quests by id and type, the next and previous
 * quests, a needs entry and a profit id; strings default to the text "null" and types to none.
 */
using System;

[Serializable]
public class MainQuest
{
	public int id;
	public string header = "null";
	public string description = "null";
	public string quest1ID = "null";
	public QuestTypes quest1Type = QuestTypes.none;
	public string quest2ID = "null";
	public QuestTypes quest2Type = QuestTypes.none;
	public string quest3ID = "null";
	public QuestTypes quest3Type = QuestTypes.none;
	public string nextQuestID = "null";
	public string prevQuestID = "null";
	public string needsID = "null";
	public NeedsTypes needsType = NeedsTypes.none;
	public int profitID;
}
