/*
 * Popup that lists decorations filtered by setting, with arrows that cycle through setting pages
 * and a button that switches to the crafting popup. Opening the popup or changing the page
 * rebuilds the list. Decorations are filtered, sorted into priority groups and laid out in a
 * horizontal row. Child objects named by their index are reused, and any left over are hidden.
 * Index 0 shows every decoration and index n shows setting n−1. The first opening also fires the
 * craft tutorial trigger and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


/// <summary>
/// Класс попапа с информацией о декорациях.
/// </summary>
public class PopUpCraftDecorationsInfo : PopUpBase
{
    #region Служебные массивы.

    /// <summary>
    /// Список декораций выбранного сеттинга.
    /// </summary>
    private List<DecorationParams> decorateBySettingsList = new List<DecorationParams>();

    #endregion

    #region Прочие переменные.

    /// <summary>
    /// Текущий сеттинг.
    /// </summary>
    private int currentSettingsIndex;

    /// <summary>
    /// Кнопка выхода.
    /// </summary>
    public GameObject exitButton;

    /// <summary>
    /// Кнопка перехода к предыдущему сеттингу.
    /// </summary>
    public GameObject prevSettingsButton;

    /// <summary>
    /// Кнопка перехода к следующему сеттингу.
    /// </summary>
    public GameObject nextSettingsButton;

    /// <summary>
    /// Скролируемая область сеттингов.
    /// </summary>
    public tk2dUIScrollableArea scrollArea;

    /// <summary>
    /// Список сеттингов.
    /// </summary>
    public List<GameObject> settingsList;

    /// <summary>
    /// Объект-родитель декораций.
    /// </summary>
    public GameObject DecorationInfoParent;

    /// <summary>
    /// Префаб информации о декорациях.
    /// </summary>
    public GameObject DecorationInfo;

    /// <summary>
    /// Скролируемая область декораций.
    /// </summary>
    public tk2dUIScrollableArea decorationsScrollArea;

    /// <summary>
    /// Кнопка перехода к крафту.
    /// </summary>
    public GameObject OpenCraftButton;

    /// <summary>
    /// Кнопка перехода к каталогу.
    /// </summary>
    public GameObject OpenCatalogButton;

    #endregion

    #region Методы.

    /// <summary>
    /// Метод показа меню.
    /// </summary>
    public override void ShowMenu()
    {
        base.ShowMenu();

        // The trigger fires only once, and the flag is saved right away so it stays set after a
        // reload.
        if (!GameUIManager.tutorialController.CraftTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Craft");
            GameUIManager.tutorialController.CraftTriggerShowed = true;

            NewSaveManager.SaveGameInfosByEvents();
        }
        // Clears the catalog button's tapped state each time the menu opens.
        OpenCatalogButton.GetComponent<TapOnElement>().SetTappedTo(false);

        CreateDecorations();
    }

    /// <summary>
    /// Метод закрытия меню.
    /// </summary>
    public override void CloseMenu()
    {
        // The popup closes only when at most one menu is listed as open; otherwise the call does
        // nothing.
        if (GlobalVars.Instance.CurrentMenusList.Count <= 1)
        {
            base.CloseMenu();
        }
    }

    /// <summary>
    /// Инициализация объекта.
    /// </summary>
    public void Start()
    {
        // Scroll length for the setting pages is 300 per page after the first, plus 80; for
        // example, 4 pages give 3*300+80 = 980.
        scrollArea.ContentLength = (settingsList.Count - 1) * 300 + 80;
    }

    /// <summary>
    /// Метод, вызываемый при активации объекта.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        // Each enable starts on the first page, which lists all decorations, with the scroll at
        // the start.
        scrollArea.Value = 0;
        currentSettingsIndex = 0;

        ShowScrollElement(currentSettingsIndex);
    }

    /// <summary>
    /// Метод, проверяющий нажатие кнопок объектов.
    /// </summary>
    /// <param name="go">Объект</param>
    protected override void CheckTap(GameObject go)
    {
        if (go == OpenCraftButton)
        {
            gameObject.SetActive(false);
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            // This popup is deactivated directly rather than through CloseMenu, and the crafting
            // popup opens at its grid's current page.
            GlobalVars.Instance.popUpCraftDecorations.ShowMenu(null, GlobalVars.Instance.popUpCraftDecorations.grid.pageIndex);
        }
        else if (go == exitButton) // Выходим из меню
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == prevSettingsButton) // Переключение предыдущего сеттинга
        {
            // Prev and next wrap around: prev from index 0 goes to the last index, and next from
            // the last index goes to 0.
            if (currentSettingsIndex > 0)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                currentSettingsIndex--;
                ShowScrollElement(currentSettingsIndex);
            }
            else if (currentSettingsIndex == 0)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                currentSettingsIndex = settingsList.Count - 1;
                ShowScrollElement(currentSettingsIndex);
            }
        }
        else if (go == nextSettingsButton) // Переключение следующего сеттинга
        {
            if (currentSettingsIndex < settingsList.Count - 1)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                currentSettingsIndex++;
                ShowScrollElement(currentSettingsIndex);
            }
            else if (currentSettingsIndex == settingsList.Count - 1)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                currentSettingsIndex = 0;
                ShowScrollElement(currentSettingsIndex);
            }
        }
    }

    /// <summary>
    /// Метод, показывающий скролл выбранного индекса.
    /// </summary>
    /// <param name="index">Индекс</param>
    private void ShowScrollElement(int index)
    {
        foreach (GameObject go in settingsList)
        {
            // Only the selected setting page stays active.
            go.SetActive(settingsList.IndexOf(go) == index);
        }

        CheckSwitchSettingButtons();
        CreateDecorations();
    }

    /// <summary>
    /// Метод, пересоздающий декорации.
    /// </summary>
    public void RecreateDecorations()
    {
        // Keeps the scroll position across the rebuild, since CreateDecorations resets it to 0.
        var oldScrollAreaValue = decorationsScrollArea.Value;

        CreateDecorations();

        decorationsScrollArea.Value = oldScrollAreaValue;
    }

    /// <summary>
    /// Метод, создающий декорации.
    /// </summary>
    private void CreateDecorations()
    {
        decorateBySettingsList.Clear();

        foreach (var decoration in GlobalVars.Instance.decorParams)
        {
            // Index 0 takes every decoration; other indices match the setting value plus one, so
            // index 1 means setting 0.
            if (currentSettingsIndex == 0)
            {
                decorateBySettingsList.Add(decoration);
            }
            else if ((int)decoration.setting + 1 == currentSettingsIndex)
            {
                decorateBySettingsList.Add(decoration);
            }
        }

        // LINQ ordering is stable, so this id order settles ties within the groups built below.
        decorateBySettingsList = decorateBySettingsList.OrderBy(t => t.decorId.GetDecryptedValue()).ToList();

        var sortedDecorationsList = new List<DecorationParams>();

        // First group: decorations with 4 craft items and no owned copy, highest rarity first.
        sortedDecorationsList.AddRange(
            decorateBySettingsList.Where(t => Utils.GetItemsCountForDecorationCraft((int)t.decorId) == 4 && Utils.GetDecorationsCount((int)t.decorId) == 0)
                .OrderByDescending(t => (int)t.rarity).ToList());

        // Second group: owned decorations, those with the most copies first, then by rarity.
        sortedDecorationsList.AddRange(
            decorateBySettingsList.Where(t => Utils.GetDecorationsCount((int)t.decorId) > 0)
                .OrderByDescending(t => Utils.GetDecorationsCount((int)t.decorId))
                .ThenByDescending(t => t.rarity).ToList());

        // Next come unowned decorations by craft item count, from 3 down to 0. Within each count,
        // the order is higher rarity first, then those listed in usedDecorations, then lower id.
        // An unowned decoration whose count lies outside 0 to 4 falls into no group and is not
        // listed.
        for (var i = 3; i >= 0; i--)
        {
            sortedDecorationsList.AddRange(
                decorateBySettingsList.Where(t => Utils.GetItemsCountForDecorationCraft((int)t.decorId) == i && Utils.GetDecorationsCount((int)t.decorId) == 0)
                    .OrderByDescending(t => (int)t.rarity)
                    .ThenByDescending(t => GlobalVars.Instance.usedDecorations.Select(ud => ud.decorId).Contains(t.decorId))
                    .ThenBy(t => t.decorId.GetDecryptedValue()).ToList());
        }

        decorateBySettingsList = sortedDecorationsList.ToList();

        // Existing children are queued for reuse and found by name, so they must be named 0 to
        // childCount−1, as the loop below names them.
        var unusedObjects = new Queue<GameObject>();

        for (var i = 0; i < DecorationInfoParent.transform.childCount; i++)
        {
            unusedObjects.Enqueue(DecorationInfoParent.transform.FindChild(i.ToString()).gameObject);
        }

        var number = 0;

        foreach (var decorationItem in decorateBySettingsList)
        {
            // Reuses a queued child or instantiates a new one from the prefab.
            var newObject = unusedObjects.Count > 0 ? unusedObjects.Dequeue() : Instantiate(DecorationInfo);
            if (!newObject.gameObject.activeInHierarchy) newObject.gameObject.SetActive(true);
            newObject.transform.parent = DecorationInfoParent.transform;
            newObject.name = number.ToString();

            // Items are placed 410 units apart starting at x = −280: item 0 at −280, item 1 at 130
            // and item 2 at 540.
            newObject.transform.localPosition = new Vector3(-280 + 410 * number, -517, 13.36f);
            newObject.transform.localScale = new Vector3(1, 1, 1);

            var decorationInfo = newObject.GetComponent<DecorationInfo>();

            // Shows the lowest maintenance among owned copies whose maintenance is above 0, or 100
            // when there are none; the count passed covers only those copies.
            var currentMaintenance = 100;
            var decorations = GlobalVars.Instance.inventory.GetDecorationItems()
                .Where(t => t.decor_id == decorationItem.decorId && t.maintenance > 0).ToList();
            if (decorations.Count > 0)
            {
                foreach (var decoration in decorations)
                {
                    if (decoration.maintenance < currentMaintenance)
                    {
                        currentMaintenance = decoration.maintenance;
                    }
                }
            }
            decorationInfo.SetParams((int)decorationItem.decorId, decorationItem.decorName, currentMaintenance,
                decorationItem.rarity, decorations.Count());

            number++;
        }

        // Children not needed this time are hidden, not destroyed, so later rebuilds can reuse
        // them.
        foreach (var go in unusedObjects)
        {
            go.SetActive(false);
        }

        decorationsScrollArea.Value = 0;

        // With two or fewer items, the content length is set to 51, just above the visible length
        // of 50. Otherwise it grows by 410 per item beyond two; for example, 5 items give 360 +
        // 410*3 = 1590.
        if (decorateBySettingsList.Count <= 2)
        {
            decorationsScrollArea.VisibleAreaLength = 50;
            decorationsScrollArea.ContentLength = 51;
        }
        else
        {
            decorationsScrollArea.VisibleAreaLength = 500;
            decorationsScrollArea.ContentLength = 360 + 410 * (decorateBySettingsList.Count - 2);
        }
    }

    /// <summary>
    /// Метод, проверяющий необходимость переключения значка активного сеттнга.
    /// </summary>
    private void CheckSwitchSettingButtons()
    {
    }

    #endregion
}
