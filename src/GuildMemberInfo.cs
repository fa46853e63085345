/*
 * One guild member: player and Facebook ids as ObscuredString, plus type, points and studio name.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class GuildMemberInfo
{
    public ObscuredString PlayerId;
    public string Type;
    public int Points;
    public ObscuredString FacebookId;
    public string StudioName;
}
