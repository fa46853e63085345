/*
 * Runs a popup where the player assigns free post-production staff to nine special-effect cards,
 * either for one of their own films or for a special-effects contract. ShowMenu and
 * ShowMenuFromContracts pick the mode, bind the office, reset the running totals and lay out the
 * three card groups. CheckTap routes every tap, and assignments arrive back from
 * PopUpAssingToVfxCard through ShowMenuAfterAssign. Card-to-staff pairs, budget, minutes and the
 * free-slot counter are shared state, so each assign must be balanced by a removal that reverses
 * it. On accept, the collected staff and card effects are handed to the office through SetParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PopUpVfx : PopUpBase
{
    private enum Mode
    {
        common,
        contract
    }

    /// <summary>
    /// Set only by the two show methods: common by ShowMenu, contract by ShowMenuFromContracts. It
    /// decides whether accepting charges money, whether the trends button is used and whether
    /// closing cancels the contract.
    /// </summary>
    private Mode _mode;
    /// <summary>
    /// Experience reward copied from the contract data, passed to the office only when a contract
    /// is accepted.
    /// </summary>
    private ObscuredInt _contractExp;
    /// <summary>
    /// Contract effect id; it picks the single card group shown: up to 3 is basic effects, 4 to 6
    /// is characters, anything higher is advanced CGI.
    /// </summary>
    private ObscuredInt _cardNumber;
    private VfxContract _vfxContract;
    private PostProdOfficeStage _office;
    private FilmItem _film;
    /// <summary>
    /// Running price of the assigned staff. Prices are added only when a film is bound, so in
    /// contract mode nothing is added to it.
    /// </summary>
    private ObscuredInt _budget;
    /// <summary>
    /// Running total in minutes; it is multiplied by 60 wherever seconds are needed for display or
    /// for the office.
    /// </summary>
    private ObscuredInt _time;
    /// <summary>
    /// Free assignment slots left; it starts at GetSpecialEffectsCount, falls by one when a new
    /// card gets staff and rises by one when staff is removed from a card.
    /// </summary>
    private ObscuredInt _specialEffectsCount;


    /// <summary>
    /// Keyed by card id, so each card holds at most one staff member; its values feed
    /// WasStaffAssigned and the staff list given to the office.
    /// </summary>
    private readonly Dictionary<int, FilmStaff> _specialistsDictionary = new Dictionary<int, FilmStaff>();
    /// <summary>
    /// Cards that have staff, in the order they were first assigned; the card effects handed to the
    /// office are built in this order.
    /// </summary>
    private readonly List<CardInfo> _cardsList = new List<CardInfo>();
    /// <summary>
    /// The nine card objects in fixed order, exposed through Cards.
    /// </summary>
    private readonly List<GameObject> _cards = new List<GameObject>();

    public List<GameObject> Cards
    {
        get { return _cards; }
    }

    public GameObject HolderVfxTrigger;
    public GameObject HolderMaxVfx;

    public GameObject BasicEffects;
    public GameObject BasicEffectsUnavailable;
    public GameObject BasicEffectsAvailableParent;
    public GameObject BasicEffectsAvailable;
    public GameObject BasicEffectsActive;

    public GameObject Characters;
    public GameObject CharactersUnavailable;
    public GameObject CharactersAvailableParent;
    public GameObject CharactersAvailable;
    public GameObject CharactersActive;

    public GameObject AdvancedCgi;
    public GameObject AdvancedCgiUnavailable;
    public GameObject AdvancedCgiAvailableParent;
    public GameObject AdvancedCgiAvailable;
    public GameObject AdvancedCgiActive;

    public GameObject ExitButton;
    public GameObject BackButton;
    public GameObject BasicEffectsCards;
    public GameObject CharactersCards;
    public GameObject AdvancedCgiCards;

    public GameObject SunsetCardAssignButton;
    public GameObject NoirCardAssignButton;
    public GameObject CarCardAssignButton;
    public GameObject RobotCardAssignButton;
    public GameObject DragonCardAssignButton;
    public GameObject TigerCardAssignButton;
    public GameObject PlanetCardAssignButton;
    public GameObject MetropolisCardAssignButton;
    public GameObject DisasterCardAssignButton;

    public GameObject SunsetCard;
    public GameObject NoirCard;
    public GameObject CarCard;
    public GameObject RobotCard;
    public GameObject DragonCard;
    public GameObject TigerCard;
    public GameObject PlanetCard;
    public GameObject MetropolisCard;
    public GameObject DisasterCard;

    public PopUpAssingToVfxCard PopUpAssingToVfxCard;

    public GameObject Vfx;
    public GameObject AcceptButton;
    public GameObject UnavailableAcceptButton;
    public tk2dTextMesh PriceText;
    public tk2dTextMesh TimeText;
    public GameObject ButtonPriceInfoParent;
    public GameObject ButtonTimeInfoParent;
    public GameObject ButtonContractInfoParent;
    public tk2dTextMesh SpecialEffectsCountText;
    public GameObject ButtonChangeTrends;
    public tk2dTextMesh ButtonChangeTrendsText;

    /// <summary>
    /// All three groups unlock at office level 1, so any office with level 1 or more sees every
    /// group as available.
    /// </summary>
    private const int BasicEffectsUnlockLevel = 1;
    private const int CharactersUnlockLevel = 1;
    private const int AdvancedCgiUnlockLevel = 1;

    /// <summary>
    /// Filling here means Cards is populated before any other script reads it.
    /// </summary>
    private void Awake()
    {
        FillCards();
    }

    private void FillCards()
    {
        // Clearing first keeps repeated calls from UpdateCards from adding the nine cards again.
        _cards.Clear();
        _cards.Add(SunsetCard);
        _cards.Add(NoirCard);
        _cards.Add(CarCard);
        _cards.Add(RobotCard);
        _cards.Add(DragonCard);
        _cards.Add(TigerCard);
        _cards.Add(PlanetCard);
        _cards.Add(MetropolisCard);
        _cards.Add(DisasterCard);
    }

    /// <summary>
    /// Dispatches on which object was tapped; tapping the popup's own background counts as closing
    /// it.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        // закрытие
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            if (_mode == Mode.contract)
                _vfxContract.ContractChoosenCancelled();
        }
            // перемещение со второго окна назад
        else if (go == BackButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Reopens film selection for the same office, then slides this window out to x 1000
            // and deactivates it when the slide ends.
            GlobalVars.Instance.popUpSelectFilmForVfx.ShowMenu(_office, true);

            Action finaliser = () => gameObject.SetActive(false);

            Coroutiner.StartCoroutine(Utils.ShowWindow(Vfx.transform, new Vector3(0, 0, Vfx.transform.localPosition.z),
                new Vector3(1000, 0, Vfx.transform.localPosition.z), false, finalizeAction: finaliser));
        }
            // видимость панелей ограничений
        else if (go == HolderVfxTrigger)
        {
            // The holder panels are hint overlays that the player dismisses by tapping them.
            HolderVfxTrigger.SetActive(false);
        }
        else if (go == HolderMaxVfx)
        {
            HolderMaxVfx.SetActive(false);
        }
            // включение нужной панели по кнопкам
        else if (go == BasicEffects)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ActivateVfxPlane(BasicEffects);
        }
        else if (go == Characters)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ActivateVfxPlane(Characters);
        }
        else if (go == AdvancedCgi)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ActivateVfxPlane(AdvancedCgi);
        }
            // назначение сотрудников по кнопкам привязанным к плашкам с вфх
        else if (go == SunsetCardAssignButton || go == NoirCardAssignButton || go == CarCardAssignButton ||
                 go == RobotCardAssignButton || go == DragonCardAssignButton || go == TigerCardAssignButton ||
                 go == PlanetCardAssignButton || go == MetropolisCardAssignButton || go == DisasterCardAssignButton)
        {
            // Assignment is only offered while a slot is left; otherwise the max-effects hint is
            // shown instead.
            if (_specialEffectsCount > 0)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");

                // Candidates are post-production workers who are not busy and not already placed
                // on another card in this popup; the query is lazy and Count runs it.
                var allSpecialists = GlobalVars.Instance.allStaff.Select(t => t.GetComponent<FilmStaff>())
                    .Where(t => t.Type == CharacterType.postProdWorker && !t.IsCharacterBusy && !WasStaffAssigned(t));

                if (allSpecialists.Count() == 0)
                {
                    GlobalVars.Instance.popUpNoFreeStaff.ShowMenu();
                }
                else
                {
                    // The card's CardInfo sits two transform levels above its assign button; the
                    // mode flag, film and office level go to the assignment popup with it.
                    PopUpAssingToVfxCard.ShowMenu(go.transform.parent.transform.parent.GetComponent<CardInfo>(),
                        _mode == Mode.common, _film, _office.lvl);
                }
            }
            else
                HolderMaxVfx.SetActive(true);
        }
            // послано одно из полей с ВФХ эфектами
        else if (go == SunsetCard || go == NoirCard || go == CarCard || go == RobotCard || go == DragonCard ||
                 go == TigerCard || go == PlanetCard || go == MetropolisCard || go == DisasterCard)
        {
            // который может быть уже по выбранным
            if (_specialistsDictionary.ContainsKey(go.GetComponent<CardInfo>().CardId))
            {
                // снятие спецы с фильма
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                // Removing first gives back the staff's minutes, price and slot, so the popup
                // reopened next adds the new pick as a fresh assignment on an empty card.
                RemoveStaffFromCard(go.GetComponent<CardInfo>());

                PopUpAssingToVfxCard.ShowMenu(go.GetComponent<CardInfo>(), _mode == Mode.common, _film, _office.lvl);
            }
        }
            // отправка фильма на склейку
        else if (go == AcceptButton)
        {
            // Common mode only proceeds when the money check passes; the budget is then charged,
            // added to the film's budget, and control moves to the office.
            if (_mode == Mode.common && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(_budget, go))
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                Utils.ChangeMoney(-_budget);
                _film.budget += _budget;

                PrepareForOffice();

                gameObject.SetActive(false);

                Utils.MoveCameraTo(_office.transform, null);
            }
            if (_mode == Mode.contract)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                
                // Contract mode charges nothing; the office gets the staff, the card effects, the
                // time as seconds and as minutes, the contract flag, the reward experience and the
                // contract itself.
                _office.SetParams(_film, _specialistsDictionary.Values.ToList(),
                    _cardsList.Select(t => t.GetCardEffect()).ToList(), _time*60, _time, true, _contractExp,
                    _vfxContract);

                // Calling the base close skips this class's override, which would otherwise cancel
                // the contract that was just accepted.
                base.CloseMenu();
            }
        }
            // смена трендов жанров на карточках за деньги
        else if (go == ButtonChangeTrends &&
                 Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(
                     GlobalVars.Instance.globalVarsBalanceParams.VfxRefreshTrendsCostInDollars, ButtonChangeTrends))
        {
            // Charges the configured cost once, then regenerates the genre on each of the nine
            // cards.
            Utils.ChangeMoney(-GlobalVars.Instance.globalVarsBalanceParams.VfxRefreshTrendsCostInDollars);
            SunsetCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
            NoirCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
            CarCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
            RobotCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
            DragonCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
            TigerCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
            PlanetCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
            MetropolisCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
            DisasterCard.transform.GetComponent<CardInfo>().GenerateNewFilmGenre();
        }
    }

    /// <summary>
    /// In contract mode, closing by any route also tells the contract that the choice was
    /// cancelled.
    /// </summary>
    public override void CloseMenu()
    {
        base.CloseMenu();

        if (_mode == Mode.contract)
            _vfxContract.ContractChoosenCancelled();
    }

    // главное меню включения меню
    public void ShowMenu(PostProdOfficeStage office, FilmItem film)
    {
        // Slides the window in from x 1000 to x 0, keeping its current depth.
        Vfx.SetActive(true);
        Coroutiner.StartCoroutine(Utils.ShowWindow(Vfx.transform, new Vector3(1000, 0, Vfx.transform.localPosition.z),
            new Vector3(0, 0, Vfx.transform.localPosition.z), true));

        GlobalVars.Instance.cameraStates = CameraStates.menu;
        gameObject.SetActive(true);

        ButtonChangeTrends.SetActive(true);
        ButtonChangeTrendsText.text =
            Helper.GetCostView(GlobalVars.Instance.globalVarsBalanceParams.VfxRefreshTrendsCostInDollars);

        // The first time this menu opens, it starts the tutorial quest and saves the shown flag
        // straight away; on later opens the trigger hint stays hidden.
        if (!GameUIManager.tutorialController.VfxMenuTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Vfx");
            GameUIManager.tutorialController.VfxMenuTriggerShowed = true;

            //сохранение что показали триггер вфх меню
            NewSaveManager.SaveGameInfosByEvents();
        }
        else
        {
            HolderVfxTrigger.SetActive(false);
        }

        // _office must be set before GetSpecialEffectsCount and ActivateVfxPlane run, because both
        // read its level.
        _mode = Mode.common;
        _office = office;
        _film = film;
        _specialistsDictionary.Clear();
        _cardsList.Clear();
        _budget = 0;
        _time = 0;
        _specialEffectsCount = GetSpecialEffectsCount();

        ButtonPriceInfoParent.SetActive(true);
        ButtonTimeInfoParent.SetActive(true);
        ButtonContractInfoParent.SetActive(false);

        SetSpecialEffectText();

        AcceptButton.SetActive(false);
        UnavailableAcceptButton.SetActive(true);
        // Each card is set up against the film's main genre and its extra genres for this office.
        SunsetCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);
        NoirCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);
        CarCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);
        RobotCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);
        DragonCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);
        TigerCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);
        PlanetCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);
        MetropolisCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);
        DisasterCard.transform.GetComponent<CardInfo>().SetFilmGenre(film.genre, film.multigenres, office);

        // Contract mode may have hidden groups or moved one up to the basic group's row. This
        // restores all three groups, placing characters 142.5 below basic effects and advanced CGI
        // 285 below.
        BasicEffects.SetActive(true);
        Characters.SetActive(true);
        Characters.transform.localPosition = new Vector3(Characters.transform.localPosition.x,
            BasicEffects.transform.localPosition.y - 142.5f, Characters.transform.localPosition.z);
        AdvancedCgi.SetActive(true);
        AdvancedCgi.transform.localPosition = new Vector3(AdvancedCgi.transform.localPosition.x,
            BasicEffects.transform.localPosition.y - 285, AdvancedCgi.transform.localPosition.z);

        ActivateVfxPlane(BasicEffects);

        // OnTriggerExit removes itself when it fires, so subscribing on each open does not stack
        // handlers once the trigger ends.
        if (GameUIManager.tutorialController.NeedShowVfxTrigger)
        {
            GameUIManager.tutorialController.OnTriggerExit += OnTriggerExit;
            GameUIManager.tutorialController.StartVfxTrigger();
        }
        // Back to film selection exists only in common mode; the contract path hides it.
        BackButton.SetActive(true);
    }

    /// <summary>
    /// Opens the same popup for a contract: no film is bound, the price and time panels give way to
    /// contract info, and the trends button is hidden.
    /// </summary>
    public void ShowMenuFromContracts(VfxContract vfxContract)
    {
        Vfx.SetActive(true);
        ButtonChangeTrends.SetActive(false);
        Coroutiner.StartCoroutine(Utils.ShowWindow(Vfx.transform, new Vector3(1000, 0, Vfx.transform.localPosition.z),
            new Vector3(0, 0, Vfx.transform.localPosition.z), true));

        _contractExp = vfxContract.VfxContractData.RewardCharExp;
        _cardNumber = vfxContract.VfxContractData.VfxId;
        _vfxContract = vfxContract;

        GlobalVars.Instance.cameraStates = CameraStates.menu;
        gameObject.SetActive(true);

        _mode = Mode.contract;
        _office = vfxContract.Office;
        _film = null;
        _specialistsDictionary.Clear();
        _cardsList.Clear();
        _budget = 0;
        _time = 0;
        _specialEffectsCount = GetSpecialEffectsCount();

        
        ButtonPriceInfoParent.SetActive(false);
        ButtonTimeInfoParent.SetActive(false);
        ButtonContractInfoParent.SetActive(true);

        SetSpecialEffectText();

        AcceptButton.SetActive(false);
        UnavailableAcceptButton.SetActive(true);

        // Every card is configured from the contract's office and effect id; which cards are
        // usable is left to CardInfo.
        SunsetCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);
        NoirCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);
        CarCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);
        RobotCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);
        DragonCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);
        TigerCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);
        PlanetCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);
        MetropolisCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);
        DisasterCard.transform.GetComponent<CardInfo>().SetStateFromContract(_office, _cardNumber);

        // Shows only the group holding the contract's effect and moves it onto the basic group's
        // row. For example, id 5 fails the first test and passes the second, so only characters is
        // shown, at the top position.
        if (_cardNumber <= 3)
        {
            ActivateVfxPlane(BasicEffects);
            Characters.SetActive(false);
            AdvancedCgi.SetActive(false);
        }
        else if (_cardNumber <= 6)
        {
            ActivateVfxPlane(Characters);
            Characters.transform.localPosition = new Vector3(Characters.transform.localPosition.x,
                BasicEffects.transform.localPosition.y, Characters.transform.localPosition.z);
            BasicEffects.SetActive(false);
            AdvancedCgi.SetActive(false);
        }
        else
        {
            ActivateVfxPlane(AdvancedCgi);
            AdvancedCgi.transform.localPosition = new Vector3(AdvancedCgi.transform.localPosition.x,
                BasicEffects.transform.localPosition.y, AdvancedCgi.transform.localPosition.z);
            Characters.SetActive(false);
            BasicEffects.SetActive(false);
        }

        if (GameUIManager.tutorialController.NeedShowVfxTrigger)
        {
            GameUIManager.tutorialController.OnTriggerExit += OnTriggerExit;
            GameUIManager.tutorialController.StartVfxTrigger();
        }

        BackButton.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the card list and asks each of the nine cards to regenerate its genre if CardInfo
    /// decides it needs to.
    /// </summary>
    public void UpdateCards()
    {
        FillCards();

        SunsetCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
        NoirCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
        CarCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
        RobotCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
        DragonCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
        TigerCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
        PlanetCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
        MetropolisCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
        DisasterCard.transform.GetComponent<CardInfo>().GenerateFilmGenreIfNeed();
    }

    private void OnTriggerExit()
    {
        // Returns the camera to menu state once the tutorial trigger ends, and unsubscribes so the
        // handler runs once per subscription.
        GlobalVars.Instance.cameraStates = CameraStates.menu;

        GameUIManager.tutorialController.OnTriggerExit -= OnTriggerExit;
    }

    // эта функция отрабатывает когда вызывается  pop up assign to vfx card 
    public void ShowMenuAfterAssign()
    {
        gameObject.SetActive(true);

        SetSpecialEffectText();

        AcceptButton.SetActive(_specialistsDictionary.Count > 0);
        UnavailableAcceptButton.SetActive(_specialistsDictionary.Count <= 0);

        if (_mode == Mode.common)
            ButtonChangeTrends.SetActive(_specialistsDictionary.Count <= 0);
    }

    // эта функция отрабатывает когда вызывается pop up assign to vfx card 
    public void ShowMenuAfterAssign(FilmStaff filmStaff, CardInfo cardInfo, int minutes)
    {
        // A card with no staff consumes one slot. A card that already has staff first takes off
        // the old member's recomputed minutes and price before the new member is stored.
        if (!(_specialistsDictionary.ContainsKey(cardInfo.CardId)))
        {
            _specialistsDictionary.Add(cardInfo.CardId, filmStaff);
            _specialEffectsCount--;
        }
        else
        {
            _time -= PopUpAssingToVfxCard.GetStaffMinutes(cardInfo.CardId, _specialistsDictionary[cardInfo.CardId],
                _film, _office.lvl);
            _budget -= _specialistsDictionary[cardInfo.CardId].icon.GetComponent<CharInfo>()
                .GetVFXPrice(_film.FilmTier);

            _specialEffectsCount++;

            _specialistsDictionary.Remove(cardInfo.CardId);
            _specialistsDictionary.Add(cardInfo.CardId, filmStaff);
        }

        // A card enters the list once, however often its staff changes.
        if (!_cardsList.Contains(cardInfo))
            _cardsList.Add(cardInfo);
        if (_film != null)
            _budget += filmStaff.icon.GetComponent<CharInfo>().GetVFXPrice(_film.FilmTier);
        // Minutes come from the caller. For example, old staff at 30 minutes replaced by new staff
        // at 45 moves _time by -30 then +45.
        _time += minutes;
        SetSpecialEffectText();

        if (_mode == Mode.common)
            ButtonChangeTrends.SetActive(_specialistsDictionary.Count <= 0);

        cardInfo.AssignButton.SetActive(false);

        var staffPlane = cardInfo.StaffPlane.gameObject;
        staffPlane.SetActive(true);
        // The plate shows this member's time, converted from minutes to seconds for formatting.
        staffPlane.transform.FindChild("ForCasting").FindChild("time").GetComponent<tk2dTextMesh>().text =
            Utils.FormatIntToUsualTimeString(minutes*60, 2);

        var uMiniPlane = cardInfo.StaffPlane;
        var childTransforms = new List<Transform>();
        // Old avatar children are gathered first and destroyed afterwards; children whose name
        // contains "bricks" are kept.
        for (var i = 0; i < uMiniPlane.avatarPlace.transform.childCount; ++i)
        {
            var ch = uMiniPlane.avatarPlace.transform.GetChild(i);
            if (ch.name.Contains("bricks"))
                continue;
            childTransforms.Add(uMiniPlane.avatarPlace.transform.GetChild(i));
        }
        childTransforms.ForEach(t => Destroy(t.gameObject));

        // A copy of the staff's avatar is put into the avatar place on the same render layer, at
        // local position (1,1,1) and unit scale.
        var obj = Instantiate(filmStaff.icon.GetComponent<CharInfo>().avatar.gameObject);
        Utils.SetLayer(obj, uMiniPlane.avatarPlace.gameObject.layer);
        obj.transform.parent = uMiniPlane.avatarPlace;
        obj.transform.localPosition = Vector3.one;
        obj.transform.localScale = Vector3.one;

        // Puts each space-separated part of the object name on its own line, each part followed by
        // a newline; "Ann Lee" becomes "Ann\nLee\n".
        var nameArr = ((UnityEngine.Object)filmStaff).name.Split(' ').ToList();
        var name = string.Empty;
        foreach (var part in nameArr)
            name = name + part + '\n';

        uMiniPlane.characterName.text = name;
        uMiniPlane.staff = filmStaff;
        uMiniPlane.SetTierImage();
        uMiniPlane.avatarPlace.GetChild(0).GetComponent<MeshRenderer>().enabled = false;

        gameObject.SetActive(true);

        // Price and time labels are only refreshed once at least one card has staff.
        if (_specialistsDictionary.Count > 0)
        {
            AcceptButton.SetActive(true);
            UnavailableAcceptButton.SetActive(false);
            PriceText.text = Helper.GetCostView(_budget);
            TimeText.text = Utils.FormatIntToUsualTimeString(_time*60, 2);
        }
    }

    /// <summary>
    /// Searches the assigned staff with default equality, so the cost grows with the number of
    /// assigned cards.
    /// </summary>
    public bool WasStaffAssigned(FilmStaff staff)
    {
        return _specialistsDictionary.Values.Contains(staff);
    }

    // логика вфх
    private void ActivateVfxPlane(GameObject vfxPlane)
    {
        // разблокировка вфх плоскостей
        UnlockVfxPlanes();

        // сбрасывание всего
        BasicEffectsCards.SetActive(false);
        // All three card containers are hidden first, so at most one is visible afterwards.
        CharactersCards.SetActive(false);
        AdvancedCgiCards.SetActive(false);

        // установка требуемой плоскости
        vfxPlane.SetActive(true);

        // Cards appear only when the office level meets the group's unlock level; below that the
        // group is shown but its cards stay hidden.
        if (vfxPlane == BasicEffects && _office.lvl >= BasicEffectsUnlockLevel)
        {
            BasicEffectsUnavailable.SetActive(false);
            BasicEffectsAvailable.SetActive(false);
            BasicEffectsActive.SetActive(true);

            // установка доступности Basic Cards отдельно от самой плоскости
            BasicEffectsCards.SetActive(true);
        }
        if (vfxPlane == Characters && _office.lvl >= CharactersUnlockLevel)
        {
            CharactersUnavailable.SetActive(false);
            CharactersAvailable.SetActive(false);
            CharactersActive.SetActive(true);

            // установка доступности Characters Cards отдельно от самой плоскости
            CharactersCards.SetActive(true);
        }
        if (vfxPlane == AdvancedCgi && _office.lvl >= AdvancedCgiUnlockLevel)
        {
            AdvancedCgiUnavailable.SetActive(false);
            AdvancedCgiAvailable.SetActive(false);
            AdvancedCgiActive.SetActive(true);

            // установка доступности AdvancedCgi Cards отдельно от самой плоскости
            AdvancedCgiCards.SetActive(true);
        }
    }

    /// <summary>
    /// Clears all active highlights, then shows each group as available or unavailable depending on
    /// the office level, with the available parent following the same state.
    /// </summary>
    private void UnlockVfxPlanes()
    {
        BasicEffectsActive.SetActive(false);
        CharactersActive.SetActive(false);
        AdvancedCgiActive.SetActive(false);

        if (_office.lvl >= BasicEffectsUnlockLevel)
        {
            BasicEffectsUnavailable.SetActive(false);
            BasicEffectsAvailable.SetActive(true);
            BasicEffectsAvailableParent.SetActive(true);
        }
        else
        {
            BasicEffectsUnavailable.SetActive(true);
            BasicEffectsAvailable.SetActive(false);
            BasicEffectsAvailableParent.SetActive(false);
        }

        if (_office.lvl >= CharactersUnlockLevel)
        {
            CharactersUnavailable.SetActive(false);
            CharactersAvailable.SetActive(true);
            CharactersAvailableParent.SetActive(true);
        }
        else
        {
            CharactersUnavailable.SetActive(true);
            CharactersAvailable.SetActive(false);
            CharactersAvailableParent.SetActive(false);
        }

        if (_office.lvl >= AdvancedCgiUnlockLevel)
        {
            AdvancedCgiUnavailable.SetActive(false);
            AdvancedCgiAvailable.SetActive(true);
            AdvancedCgiAvailableParent.SetActive(true);
        }
        else
        {
            AdvancedCgiUnavailable.SetActive(true);
            AdvancedCgiAvailable.SetActive(false);
            AdvancedCgiAvailableParent.SetActive(false);
        }
    }

    /// <summary>
    /// Slot count by office level: below 3 gives 1, from 3 to 5 gives 2, from 6 up gives 3. Levels
    /// of 0 or below also give 1.
    /// </summary>
    private int GetSpecialEffectsCount()
    {
        if (_office.lvl < 3)
            return 1;
        if (_office.lvl < 6)
            return 2;
        return 3;
    }

    /// <summary>
    /// The card must already have staff, because the dictionary indexer throws for a missing key;
    /// CheckTap checks this before calling.
    /// </summary>
    private void RemoveStaffFromCard(CardInfo cardInfo)
    {
        // Minutes are recomputed through the assignment popup instead of being stored, so the
        // total only balances if that calculation gives what was added.
        _time -= PopUpAssingToVfxCard.GetStaffMinutes(cardInfo.CardId, _specialistsDictionary[cardInfo.CardId], _film,
            _office.lvl);
        if (_film != null)
            _budget -= _specialistsDictionary[cardInfo.CardId].icon.GetComponent<CharInfo>()
                .GetVFXPrice(_film.FilmTier);
        _specialEffectsCount++;

        _specialistsDictionary.Remove(cardInfo.CardId);
        _cardsList.Remove(cardInfo);

        // Gives the card back its assign button and hides the staff plate, reversing what
        // ShowMenuAfterAssign showed.
        cardInfo.AssignButton.SetActive(true);
        cardInfo.StaffPlane.gameObject.SetActive(false);
    }

    // производится сохранение последних параметров перед отдачей на день инфу в фильм
    // для кнопки сабмит
    private void PrepareForOffice()
    {
        // The film is marked busy before the office receives the staff and effects, with time
        // passed as seconds and minutes and the contract flag off.
        _film.busy = true;
        _office.SetParams(_film, _specialistsDictionary.Values.ToList(),
            _cardsList.Select(t => t.GetCardEffect()).ToList(), _time*60, _time, false);

        gameObject.SetActive(false);

        // Camera control goes back to normal play once the popup is hidden.
        GlobalVars.Instance.cameraStates = CameraStates.normal;
    }

    private void SetSpecialEffectText()
    {
        // Displays used slots over total. For example, an office at level 4 has 2 slots; after one
        // assignment _specialEffectsCount is 1, so the text reads "1/2".
        SpecialEffectsCountText.text = (GetSpecialEffectsCount() - _specialEffectsCount) + "/" +
                                       GetSpecialEffectsCount();
    }
}
