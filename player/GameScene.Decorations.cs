// The decorations' screens as their prefabs hold them: the catalogue row's own parts and genre fits,
// the craft dialog's first grid page, buttons and four slots with no part held, the parts' tag, the
// part windows' rows (a decoration's and the general parts'), the studio decorations' buttons and
// cards, and the casting screen's setting filter.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        static void SetUpDecorationsPrefabs(GlobalVars vars)
        {
            DecorationInfo row = vars.popUpCraftDecorationsInfo.DecorationInfo.GetComponent<DecorationInfo>();
            FilmsAdopt(row);
            foreach (CraftDecorationPart part in row.craftParts)
            {
                FilmsAdopt(part);
            }
            row.openGachaButton = Child(row.gameObject, "Order").GetComponent<TapOnElement>();
            foreach (FilmGenres genre in Enum.GetValues(typeof(FilmGenres)))
            {
                if (genre != FilmGenres.None)
                {
                    DecorationGenreInfo fit = Child(row.genres, "Fit " + genre).AddComponent<DecorationGenreInfo>();
                    fit.Genre = genre;
                    FilmsAdopt(fit);
                    row.decorationGenreInfosList.Add(fit);
                }
            }

            // The part being dragged, the part waiting to be placed and their grid object are
            // the dialog's state, none in the prefab.
            CraftDialog craft = vars.popUpCraftDecorations;
            UnityEngine.Object.DestroyImmediate(craft.movingObj.gameObject);
            craft.movingObj = null;
            craft.rearrangePart = null;
            craft.gridObj = null;
            // Each of the dialog's buttons with a state of its own.
            craft.craftButton = Child(craft.gameObject, "Craft").GetComponent<TapOnElement>();
            craft.transmuteButton = Child(craft.gameObject, "Transmute").GetComponent<TapOnElement>();
            craft.craftPageButton = Child(craft.gameObject, "Craft tab").GetComponent<TapOnElement>();
            craft.transmutePageButton = Child(craft.gameObject, "Transmute tab").GetComponent<TapOnElement>();
            craft.grid.gridPages.Add(new Grid());
            for (int i = 0; i < 4; i++)
            {
                GameObject slot = Child(craft.gameObject, "Slot " + i);
                slot.tag = "craftSlot";
                craft.slots.Add(new CraftSlot
                {
                    slotObj = slot,
                    previewIcon = Child(slot, "Preview").GetComponent<tk2dSprite>(),
                    slotCaption = Child(slot, "Caption").GetComponent<tk2dTextMesh>(),
                    CraftBackground = Child(slot, "Craft background"),
                    TransmuteBackground = Child(slot, "Transmute background")
                });
            }
            // A part in the grid answers taps as a craft part.
            vars.decorCraftPartPrefab.tag = "craftPart";

            // A part's window: the decoration's four parts, each with its count, sell and buy button.
            PopUpCraftSet set = vars.popUpCraftSet;
            set.craftParts = Parts<CraftDecorationPart>(set, "Part", 4);
            for (int i = 0; i < 4; i++)
            {
                set.craftParts[i].typePart = (PartType)i;
            }
            set.buttonsSellParts = Parts<Transform>(set, "Sell", 4).Select(t => t.gameObject).ToArray();
            set.sellMeshes = set.buttonsSellParts.Select(t => Child(t, "Price").GetComponent<tk2dTextMesh>()).ToArray();
            set.buttonsBuyParts = Parts<Transform>(set, "Buy", 4).Select(t => t.gameObject).ToArray();
            set.buyMeshes = set.buttonsBuyParts.Select(t => Child(t, "Price").GetComponent<tk2dTextMesh>()).ToArray();
            set.countMeshes = Parts<tk2dTextMesh>(set, "Count", 4);

            // The general parts' window: a part of each rarity, each with its count, sell and buy button.
            PopUpCraftGeneralSet general = vars.popUpCraftGeneralSet;
            general.CraftPartsList = Parts<CraftDecorationPart>(general, "Part", 3).ToList();
            general.ButtonsSellPartsList = Parts<Transform>(general, "Sell", 3).Select(t => t.gameObject).ToList();
            general.SellMeshesTextList = general.ButtonsSellPartsList.Select(t => Child(t, "Price").GetComponent<tk2dTextMesh>()).ToList();
            general.ButtonsBuyPartsList = Parts<Transform>(general, "Buy", 3).Select(t => t.gameObject).ToList();
            general.BuyMeshesTextList = general.ButtonsBuyPartsList.Select(t => Child(t, "Price").GetComponent<tk2dTextMesh>()).ToList();
            general.CountMeshesTextList = Parts<tk2dTextMesh>(general, "Count", 3).ToList();

            // The achievements' studio decorations: a button per part of the studio, and the
            // lottery's and the choice's cards, each with its own pick button.
            DecorationsPanel panel = vars.popUpAchievements.DecorationPanel;
            panel.BackgroundDecorationButton = Child(panel.gameObject, "Background").GetComponent<DecorationButton>();
            panel.SkyDecorationButton = Child(panel.gameObject, "Sky").GetComponent<DecorationButton>();
            panel.GroundDecorationButton = Child(panel.gameObject, "Ground").GetComponent<DecorationButton>();
            panel.FenceDecorationButton = Child(panel.gameObject, "Fence").GetComponent<DecorationButton>();
            foreach (VanityCard card in new[] { panel.VanityLottery.VanityCardPrefab, vars.popUpAchievements.SelectDecorationPanel.cardPrefab }.Distinct())
            {
                card.DecorationSprite = Child(card.gameObject, "Decoration").GetComponent<tk2dSprite>();
                card.TitleText = Child(card.gameObject, "Title").GetComponent<tk2dTextMesh>();
                card.ContentText = Child(card.gameObject, "Content").GetComponent<tk2dTextMesh>();
                card.PickButton = Child(card.gameObject, "Pick");
                card.RedLine = Child(card.gameObject, "Red line");
                card.gameObject.SetActive(true);
            }

            // The casting screen's set step: the setting filter's tabs, one shown at a time (held before the
            // filter wakes, as in the prefab).
            GameObject rubricator = Child(vars.popUpShootNewFilmMenu.DecorationsStepParent, "Rubricator");
            rubricator.SetActive(false);
            RubricatorController filter = rubricator.AddComponent<RubricatorController>();
            string[] tabs = { "0. All", "1. Adventure", "2. War", "3. Space", "4. Historical", "5. Fantasy", "6. Modern" };
            filter.elements = tabs.Select(t => Child(filter.gameObject, t)).ToArray();
            rubricator.SetActive(true);
        }
    }
}
