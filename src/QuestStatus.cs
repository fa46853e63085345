/*
 * Serializable progress of one quest: completion flag, type, counter and display text.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class QuestStatus 
{
	public bool isComplete;
	public QuestTypes type = QuestTypes.none;
	public int counter;
	public string text = string.Empty;
}
