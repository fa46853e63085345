/*
 * Serializable decoration balance: id, decoration type, genre, and revenue and movie magic boosts
 * as ObscuredFloat.
 */
using System;

using CodeStage.AntiCheat.ObscuredTypes;
[Serializable]
public class StudioDecorationBalance
{
    public ObscuredInt Id;

    public StudioDecorationType Type;

    public FilmGenres Genre;

    public ObscuredFloat RevenueBoost;

    public ObscuredFloat MovieMagicBoost;
}
