/*
 * Serializable quest data pairing an id with a budget taken value.
 */
using System;

[Serializable]
public class ReleaseFilmBudgetQuest
{
	public int id;
	public int budgetTaken;
}
