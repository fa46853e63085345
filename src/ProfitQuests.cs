/*
 * Serializable quest reward: coins, premium, studio experience and an id defaulting to "null".
 */
using System;

[Serializable]
public class ProfitQuests
{
	public int coins;
	public int premium;
	public int expToStudio;
	public string id = "null";
}
