/*
 * One bracket's id with its minimum and maximum percent.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class StinkyCheeseBracketParams
{
    public int BracketId;

    public int MinPercent;

    public int MaxPercent;
}
