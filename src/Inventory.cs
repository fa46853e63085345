/*
 * Holds the player's decorations, craft parts, scenarios and films in lists, and registers itself
 * in GlobalVars on Awake so other code reaches it as GlobalVars.Instance.inventory. Adding a
 * decoration or a film also updates global progress counters. The load paths skip those counters,
 * so restored items are not counted again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// The getters hand out these lists themselves, so callers see later adds and removes.
    /// </summary>
    readonly List<DecorationItem> _decorationItemList = new List<DecorationItem>();
    readonly List<CraftDecorationPart> _craftDecorationPartList = new List<CraftDecorationPart>();
    readonly List<Scenario> _scenarioList = new List<Scenario>();
    readonly List<FilmItem> _filmItemList = new List<FilmItem>();

    void Awake()
    {
        GlobalVars.Instance.inventory = this;
    }

    public void AddItem(DecorationItem item, bool fromLoad = false)
    {
        _decorationItemList.Add(item);

        // Decorations restored from a save return here, so the assemble counters grow only for
        // newly gained items; a rarity other than the three below raises nothing.
        if (fromLoad) return;

        if (item.rarity == RarityLevel.common)
            GlobalVars.Instance.AssembleDecorCommonCount++;

        if (item.rarity == RarityLevel.rare)
            GlobalVars.Instance.AssembleDecorRareCount++;

        if (item.rarity == RarityLevel.unique)
            GlobalVars.Instance.AssembleDecorUniqueCount++;
    }

    public IEnumerable<DecorationItem> GetDecorationItems()
    {
        return _decorationItemList;
    }

    public void AddItem(CraftDecorationPart item)
    {
        _craftDecorationPartList.Add(item);
    }

    public IEnumerable<CraftDecorationPart> GetCraftDecorationParts()
    {
        return _craftDecorationPartList;
    }

    public bool Contains(CraftDecorationPart inventoryItem)
    {
        return _craftDecorationPartList.Contains(inventoryItem);
    }

    public void RemoveItem(CraftDecorationPart item)
    {
        _craftDecorationPartList.Remove(item);
    }

    public void AddItem(Scenario item)
    {
        // While the tutorial is not yet completed, an added scenario's object is switched on;
        // afterwards it keeps whatever active state it has.
        if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
        {
            item.gameObject.SetActive(true);
        }

        _scenarioList.Add(item);
    }

    public void RemoveItem(Scenario item)
    {
        _scenarioList.Remove(item);
    }

    public IEnumerable<Scenario> GetScenarios()
    {
        return _scenarioList;
    }

    public void AddItem(FilmItem item)
    {
        _filmItemList.Add(item);
        GlobalVars.Instance.ShootedFilmsCount++;
    }

    /// <summary>
    /// Restores a film without touching ShootedFilmsCount, unlike AddItem.
    /// </summary>
    public void LoadItem(FilmItem item)
    {
        _filmItemList.Add(item);
    }

    public IEnumerable<FilmItem> GetFilms()
    {
        return _filmItemList;
    }

}
