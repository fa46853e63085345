/*
 * Lists post-production workers who could process one VFX card, shows each one's processing time
 * and, in common mode, a price, and hands the chosen worker back to popUpApplyVfx. ShowMenu
 * rebuilds the list: it removes old planes, filters and sorts the staff, works out minutes through
 * GetStaffMinutes and caches them per worker in a dictionary. CheckTap listens only while the
 * popup is enabled and reads that cache when a free worker's plane is tapped, so ShowMenu must
 * fill it first. Closing without a choice calls ShowMenuAfterAssign with no arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PopUpAssingToVfxCard : MonoBehaviour
{
    /// <summary>
    /// Card being assigned; set by ShowMenu and passed on with the chosen worker in CheckTap.
    /// </summary>
    CardInfo _cardInfo;

    public GameObject ExitButton;
    public GameObject StaffPlaneParent;
    public UniversalMiniPlane StaffPlane;
    public tk2dUIScrollableArea Scroll;

    /// <summary>
    /// Minutes per worker, filled in the same pass that creates each plane, so every tappable plane
    /// has an entry.
    /// </summary>
    private readonly Dictionary<FilmStaff, int> _staffWithMinutesDictionary = new Dictionary<FilmStaff, int>();

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means taps reach CheckTap only while the
        // popup is visible.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    // Проверка всех событий нажатия
    private void CheckTap(GameObject go)
    {
        //если нажат на кнопку отмены обработки - откройм колоду карт
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
            GlobalVars.Instance.popUpApplyVfx.ShowMenuAfterAssign();
        }
            //если нажали на панель с сотрудником - назначим его в сцену
        else if (go.transform.parent.GetComponent<UniversalMiniPlane>() != null)
        {
            var miniPlane = go.transform.parent.GetComponent<UniversalMiniPlane>();
            // Planes of busy workers ignore taps.
            if (!miniPlane.staff.IsCharacterBusy)
            {
                // The indexer throws if the worker has no entry; ShowMenu adds one for every plane
                // it builds.
                var staffMinutes = _staffWithMinutesDictionary[miniPlane.staff];

                //назначим соту
                GlobalVars.Instance.popUpApplyVfx.ShowMenuAfterAssign(miniPlane.staff, _cardInfo, staffMinutes);

                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// film may be null; GetStaffMinutes then uses the office-level contract timing. commonMode
    /// only controls whether the price is shown.
    /// </summary>
    public void ShowMenu(CardInfo cardInfo, bool commonMode, FilmItem film, int vfxOfficeLevel)
    {
        gameObject.SetActive(true);

        // Cleared before refilling, because Add below throws on a worker already present from the
        // previous opening.
        _staffWithMinutesDictionary.Clear();

        _cardInfo = cardInfo;

        // Очищение старых плашек в сетке
        List<Transform> oldPlanes = new List<Transform>();

        // Children are collected first and destroyed afterwards. Those whose name contains
        // "bricks" are kept.
        for (int i = 0; i < StaffPlaneParent.transform.childCount; i++)
        {
            Transform child = StaffPlaneParent.transform.GetChild(i);
            if (child.name.Contains("bricks")) continue;
            oldPlanes.Add(StaffPlaneParent.transform.GetChild(i));
        }
        oldPlanes.ForEach(t =>
        {
            Destroy(t.gameObject);
        });

        // Заполним нижнее меню персонажами

        var i2 = 0;

        // Only postProdWorker staff, with free workers ahead of busy ones. The query is deferred,
        // so it runs again each time it is enumerated.
        var sit = GlobalVars.Instance.allStaff.Where(t => t.type == CharacterType.postProdWorker).OrderBy(t => t.GetComponent<FilmStaff>().IsCharacterBusy); // обработчик виф. эффектов

        // проверим, не закончилось ли обучение
        foreach (var pc in sit)
        {
            // Runs over all matching workers before they are sorted by level.
            pc.GetComponent<FilmStaff>().icon.GetComponent<CharInfo>().CheckIfNeedToFinishEducation(false);
        }
        // сортируем по левелам
        sit = sit.OrderByDescending(t => t.GetComponent<FilmStaff>().lvl.GetDecryptedValue());

        // First throws if no balance entry matches the card id.
        VfxBalanceParams vfxParams = GlobalVars.Instance.vfxBalanceParams.First(t => (int)t.Id == _cardInfo.CardId);
        
        // заполним каждый
        foreach (PersonController pc in sit)
        {
            var fs = pc.GetComponent<FilmStaff>();

            // Workers already assigned in popUpApplyVfx get no plane and no dictionary entry.
            if (GlobalVars.Instance.popUpApplyVfx.WasStaffAssigned(fs)) continue;
            
            var minutes = GetStaffMinutes(_cardInfo.CardId, fs, film, vfxOfficeLevel);
            _staffWithMinutesDictionary.Add(fs, minutes);
            var miniPlane = (GameObject)Instantiate(StaffPlane.gameObject);

            miniPlane.gameObject.SetActive(true);
            miniPlane.transform.parent = StaffPlaneParent.transform;
            miniPlane.name = i2.ToString();

            // Rows are 250 apart: index 0 sits at y = -12, index 1 at y = -262.
            miniPlane.transform.localPosition = new Vector3(5, (-250 * i2) - 12, -1);
            miniPlane.transform.localScale = new Vector3(1, 1, 1);

            UniversalMiniPlane miniPlanePopup = miniPlane.GetComponent<UniversalMiniPlane>();

            // Three states: busy, qualified (visuals at least MinLvl) with active button and time,
            // or too low with the unavailable button and error info.
            if (fs.IsCharacterBusy)
            {
                miniPlanePopup.ShowBusyInfo(fs);
            }
            else if (vfxParams.MinLvl <= fs.visuals)
            {
                //активна кнопка
                GameObject activeButton = miniPlane.transform.FindChild("Move In Button").gameObject;
                activeButton.SetActive(true);

                // если fx, добавим инфо
                GameObject vfxInfo = miniPlane.transform.FindChild("ForCasting").FindChild("info").gameObject;
                vfxInfo.SetActive(true);

                //время обработки
                GameObject vfxInfoTime = vfxInfo.transform.FindChild("time").gameObject;
                vfxInfoTime.SetActive(true);
                // Minutes are turned into seconds for the formatter.
                vfxInfoTime.GetComponent<tk2dTextMesh>().text = Utils.FormatIntToUsualTimeString(minutes * 60, 2);

                //цена обработки
                Transform vfxInfoCost = vfxInfo.transform.FindChild("price");

                // цена указывается только в общем режиме
                if (commonMode)
                {
                    vfxInfoCost.gameObject.SetActive(true);
                    vfxInfoCost.GetComponent<tk2dTextMesh>().text = Helper.GetCostView(fs.icon.GetComponent<CharInfo>().GetVFXPrice(film.FilmTier));
                }
                else
                {
                    GameObject dollar = vfxInfo.transform.FindChild("dollar").gameObject;
                    dollar.SetActive(false);
                    vfxInfoCost.gameObject.SetActive(false);
                }
            }
            else
            {
                //активна кнопка
                GameObject activeButton = miniPlane.transform.FindChild("Unavailable Move In Button").gameObject;
                activeButton.SetActive(true);

                // если fx, добавим инфо
                GameObject vfxInfo = miniPlane.transform.FindChild("ForCasting").FindChild("nolvlerr").gameObject;
                vfxInfo.SetActive(true);
            }



            // АВАТАРКА *******************

            // сделаем из нее копию чел. инфо с ее структурой, а не только спрайт (чтобы была иерархия и дальше можно было 
            // изменять уровни, плашки и прочее)

            var ava = (GameObject)Instantiate(fs.icon.GetComponent<CharInfo>().avatar.gameObject);
            Utils.SetLayer(ava, miniPlanePopup.avatarPlace.gameObject.layer);
            ava.transform.parent = miniPlanePopup.avatarPlace;
            ava.transform.localPosition = Vector3.one;
            ava.transform.localScale = Vector3.one;


            //сюда пропишем имя и фамилию в отдельные строки
            var names = fs.name.Split(' ').ToList();
            var namesWithNewline = string.Empty;
            foreach (var name in names)
            {
                namesWithNewline += name + "\n";
            }
            miniPlanePopup.characterName.text = namesWithNewline;

            // и пропишем его класс непосредственно в интерфейсный элемент, чтоб тыкать на него и назначать в сцену
            miniPlanePopup.staff = fs;

            // сетим уровень в МиниИнфо
            miniPlanePopup.SetLevel();
            // ставим флажок серии (не медиатор)
            miniPlanePopup.SetTierImage();

            // на аве выключим рендер первого дочернего объекта
            miniPlanePopup.avatarPlace.GetChild(0).GetComponent<MeshRenderer>().enabled = false;

            i2++;
        }
        // Scroll length grows by 250 per row past the second: 2 rows give 140, 4 rows give 640;
        // fewer than 2 give 81.
        if (i2 >= 2)
        {
            Scroll.ContentLength = 140 + (i2 - 2) * 250;
        }
        else
        {
            Scroll.ContentLength = 81;
        }
    }

    /// <summary>
    /// With a film, time = (scripting + filming seconds) × factor, where factor = TimeFactor −
    /// (min(visuals, MaxLvl) − MinLvl) × TimeFactorBonus. For example, 3000 s, TimeFactor 1, bonus
    /// 0.1, MinLvl 3, visuals 5 gives factor 0.8, 2400 s, 40 minutes. Ceiling rounds part minutes
    /// up, so 2401 s gives 41. Below MinLvl the subtracted term is negative and the factor grows.
    /// Without a film, the result is ceil(MinLvl × TimeCoef / 60) and does not depend on the
    /// worker.
    /// </summary>
    public int GetStaffMinutes(int cardId, FilmStaff filmStaff, FilmItem film, int vfxOfficeLevel)
    {
        VfxBalanceParams vfxParams = GlobalVars.Instance.vfxBalanceParams.First(t => (int)t.Id == cardId);
        ObscuredInt visuals = filmStaff.visuals;
        if (film != null)
        {
            float time = (int)film.scriptingDurationTimeInSeconds + (int)film.filmingDurationTimeInSeconds;
            Debug.Log("SECONDS=" + time);
            float timeFactor = vfxParams.TimeFactor - ((Math.Min((int)visuals, (int)vfxParams.MaxLvl) - (int)vfxParams.MinLvl) * vfxParams.TimeFactorBonus);
            Debug.Log("timeFactor=" + timeFactor);
            time = time * timeFactor;
            return (int)Math.Ceiling(time / 60f);
        }
        else
        {
            VfxContractsParams vfxContractsParams = GlobalVars.Instance.vfxContractsParamsBalanceParams.First(t => (int)t.BuildingLevel == vfxOfficeLevel);
            // Both factors are cast to int and multiplied as integers before the float division.
            // MinLvl 3 and TimeCoef 100 give 300 / 60 = 5.
            return (int)Math.Ceiling(((int)vfxParams.MinLvl * (int)vfxContractsParams.TimeCoef) / 60f);
        }
    }
}
