/*
 * Lets the player staff VFX cards with post-production workers, either for a film or for a VFX
 * contract, and totals the cost and time before handing the choice to the post-production office.
 * ShowMenu and ShowMenuFromContracts reset the shared state and build the card planes once.
 * CheckTap routes every tap. The public ShowMenuAfterAssign records a staff member on a card.
 * RemoveStaffFromCard undoes an assignment. The state lives in _specialistsDictionary, _cardsList,
 * _budget, _time and _specialEffectsCount, and Accept passes it to the office's SetParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using static Constants;
using UnityEngine;

public class PopUpApplyVfx : PopUpBase
{
    /// <summary>
    /// Cards that currently have staff on them, in the order they were first staffed; their card
    /// effects go to the office on accept.
    /// </summary>
    private readonly List<CardInfo> _cardsList = new List<CardInfo>();
    /// <summary>
    /// Every CardInfo built by CreateVfxPlanes across all three tiers; it is filled once and then
    /// reused for tap matching, genre updates and contract state.
    /// </summary>
    private List<CardInfo> _vfxCardsList = new List<CardInfo>();
    /// <summary>
    /// Maps a card's CardId to its assigned staff, so each card holds at most one worker;
    /// WasStaffAssigned searches the values to keep one worker off two cards.
    /// </summary>
    private readonly Dictionary<int, FilmStaff> _specialistsDictionary = new Dictionary<int, FilmStaff>();

    public GameObject ExitButton, BackButton;
    /// <summary>
    /// Chooses between film staffing (common, paid and with a slot count from the office level) and
    /// contract staffing (unpaid, one slot).
    /// </summary>
    private Mode _mode;
    public tk2dTextMesh SpecialEffectsCountText;

    public GameObject BasicEffects, Characters, AdvancedCgi;
    public GameObject BasicEffectsActive, CharactersActive, AdvancedCgiActive;
    public GameObject BasicEffectsInactive, CharactersInactive, AdvancedCgiInactive;

    public GameObject VfxCardPrefab;

    public tk2dUIScrollableArea BasicEffectsScrollArea, CharactersScrollArea, AdvancedCgiScrollArea;
    public GameObject BasicEffectsScrollParent, CharactersScrollParent, AdvancedCgiScrollParent;

    public GameObject ButtonChangeTrends;
    public tk2dTextMesh ButtonChangeTrendsText;

    public PopUpAssingToVfxCard PopUpAssingToVfxCard;

    private PostProdOfficeStage _office;
    private FilmItem _film;

    public GameObject AcceptButton;
    public tk2dTextMesh PriceText;
    public tk2dTextMesh TimeText;
    /// <summary>
    /// Reward experience taken from the contract data and passed to the office on a contract
    /// accept.
    /// </summary>
    private ObscuredInt _contractExp;
    public GameObject HolderMaxVfx;
    /// <summary>
    /// VFX id from the contract; it picks the visible tier tab: up to 3 is basic effects, up to 6
    /// is characters, anything above is advanced CGI.
    /// </summary>
    private ObscuredInt _cardNumber;
    private VfxContract _vfxContract;
    public tk2dTextMesh AcceptButtonContractText;
    public GameObject AcceptButtonPrice;
    public GameObject AcceptButtonTime;
    /// <summary>
    /// Free slots left: set to the total on open, lowered on each new assignment and raised on each
    /// removal or replacement.
    /// </summary>
    private ObscuredInt _specialEffectsCount;
    /// <summary>
    /// Sum of assigned staff VFX prices for the film; it stays 0 in contract mode because prices
    /// are only added when a film is set.
    /// </summary>
    private ObscuredInt _budget;
    /// <summary>
    /// Total staff time in minutes; the office receives it both as seconds (times 60) and as
    /// minutes.
    /// </summary>
    private ObscuredInt _time;
    private ObscuredInt _refreshTrendsPriceInDollars;
    /// <summary>
    /// Original local positions of the Characters and AdvancedCgi tabs, saved before a contract
    /// opening lifts them to the BasicEffects row and restored by ShowMenu.
    /// </summary>
    private Vector3? _charactersStartPos;
    private Vector3? _advancedCgiStartPos;

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == BackButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            GlobalVars.Instance.popUpSelectFilmForVfx.ShowMenu(_office, true);
        }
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
        else if (go == ButtonChangeTrends)
        {
            // The refresh costs a fixed dollar amount; when money is short the check shows the buy
            // menu and nothing changes, otherwise every card rolls a new genre.
            if (Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(GlobalVars.Instance.globalVarsBalanceParams.VfxRefreshTrendsCostInDollars, ButtonChangeTrends))
            {
                Utils.ChangeMoney(-GlobalVars.Instance.globalVarsBalanceParams.VfxRefreshTrendsCostInDollars);
                foreach (var item in _vfxCardsList)
                    item.GenerateNewFilmGenre();
            }
        }
        else if (go == HolderMaxVfx)
        {
            HolderMaxVfx.SetActive(false);
        }
        else if (go == AcceptButton)
        {
            // Film mode charges the total budget and also adds it to the film's own budget before
            // handing off to the office.
            if (_mode == Mode.common && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(_budget, go))
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                Utils.ChangeMoney(-_budget);
                _film.budget += _budget;
                PrepareForOffice();
                gameObject.SetActive(false);

                Utils.MoveCameraTo(_office.transform);
            }
            // Contract mode has no money check; the office gets the extra contract flag, the
            // reward experience and the contract itself.
            if(_mode == Mode.contract)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                _office.SetParams(_film, _specialistsDictionary.Values.ToList(),
                    _cardsList.Select(t => t.GetCardEffect()).ToList(),
                    _time*60, _time, true, _contractExp, _vfxContract);
                GlobalVars.Instance.cameraStates = CameraStates.normal;
                gameObject.SetActive(false);
                // The contract's time, which its studio experience comes from.
                _vfxContract.VfxContractData.TimeInSeconds = _time * 60;
                _vfxContract.ContractInProcess();
            }
        }

        // Both card loops run after the button chain above, whatever matched there.
        foreach (var cardInfo in _vfxCardsList)
        {
            if (go == cardInfo.AssignButton)
            {
                // When no slot is free, the max-VFX notice appears instead of the assign popup.
                if (_specialEffectsCount>0)
                {
                    Messenger<string>.Broadcast("Make a noise", "acceptButton");
                    // Candidates are post-production workers not already on another card of this
                    // popup.
                    var staffCount = GlobalVars.Instance.allStaff
                    .Select(t => t.GetComponent<FilmStaff>())
                    .Where(t => t.Type == CharacterType.postProdWorker && !WasStaffAssigned(t)).ToList();
                    if (staffCount.Count() == 0)
                    {
                        GlobalVars.Instance.popUpNoFreeStaff.ShowMenu();
                    }
                    else
                    {
                        // The assign button sits two levels below the card object that carries the
                        // CardInfo.
                        PopUpAssingToVfxCard.ShowMenu(go.transform.parent.transform.parent.GetComponent<CardInfo>(),
                            _mode == Mode.common, _film, _office.lvl);
                    }
                }
                else
                {
                    HolderMaxVfx.SetActive(true);
                }
            }
        }

        // Tapping a card that already has staff frees that staff, returning its slot, time and
        // price, and then reopens the assign popup so a replacement can be picked.
        foreach (var cardInfo in _vfxCardsList)
        {
            if (go == cardInfo.gameObject)
            {
                if (_specialistsDictionary.ContainsKey(go.GetComponent<CardInfo>().CardId))
                {
                    Messenger<string>.Broadcast("Make a noise", "acceptButton");
                    RemoveStaffFromCard(go.GetComponent<CardInfo>());
                    PopUpAssingToVfxCard.ShowMenu(go.GetComponent<CardInfo>(), _mode == Mode.common, _film, _office.lvl);
                }
            }
        }
    }

    /// <summary>
    /// In contract mode closing tells the contract the choice was cancelled; Accept hides the popup
    /// with SetActive instead, so an accepted contract does not get this call.
    /// </summary>
    public override void CloseMenu()
    {
        base.CloseMenu();
        if (_mode == Mode.contract)
            _vfxContract.ContractChoosenCancelled();
    }

    /// <summary>
    /// Opens the popup for a film in the given office and resets all totals and assignments.
    /// </summary>
    public void ShowMenu(PostProdOfficeStage office, FilmItem film)
    {
        _office = office;
        _film = film;
        _budget = 0;
        _time = 0;
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        gameObject.SetActive(true);

        _specialistsDictionary.Clear();
        // Mode is set to common first so the slot count follows the office level, not a prior
        // contract opening.
        _mode = Mode.common;
        _specialEffectsCount = GetSpecialEffectsCount();
        SetSpecialEffectText();
        ActivateVfxPlane(BasicEffects);
        BasicEffects.SetActive(true);
        Characters.SetActive(true);
        AdvancedCgi.SetActive(true);
        // Undoes the tab move made by a contract opening.
        if (_charactersStartPos.HasValue)
            Characters.transform.localPosition = _charactersStartPos.Value;
        if (_advancedCgiStartPos.HasValue)
            AdvancedCgi.transform.localPosition = _advancedCgiStartPos.Value;
        // Cards must exist before their genres are set from the film.
        CreateVfxPlanesIfNeed();
        foreach (var item in _vfxCardsList)
        {
            item.SetFilmGenre(film.genre, film.multigenres, office);
        }
        ButtonChangeTrends.SetActive(true);
        _refreshTrendsPriceInDollars = GlobalVars.Instance.globalVarsBalanceParams.VfxRefreshTrendsCostInDollars;
        ButtonChangeTrendsText.text = Helper.GetCostView(_refreshTrendsPriceInDollars);
        _cardsList.Clear();
        AcceptButton.SetActive(false);
        ButtonChangeTrends.SetActive(true);
        BackButton.SetActive(true);
        AcceptButtonContractText.gameObject.SetActive(false);
        AcceptButtonPrice.gameObject.SetActive(true);
        // Film mode shows the price row, so the time text drops to y -13 below it; contract mode
        // puts it back at 0.
        AcceptButtonTime.transform.localPosition = new Vector3(AcceptButtonTime.transform.localPosition.x, -13f, AcceptButtonTime.transform.localPosition.z);
    }

    /// <summary>
    /// Opens the popup for a contract: one slot, no trends button, no back button, no price, and
    /// only the tier tab that holds the contract's card.
    /// </summary>
    public void ShowMenuFromContracts(VfxContract vfxContract)
    {
        ButtonChangeTrends.SetActive(false);
        _contractExp = vfxContract.VfxContractData.RewardCharExp;
        _cardNumber = vfxContract.VfxContractData.VfxId;
        _vfxContract = vfxContract;
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        gameObject.SetActive(true);

        // Cards are built before the loop below puts each one into its contract state.
        CreateVfxPlanesIfNeed();
        _mode = Mode.contract;
        _office = vfxContract.Office;
        _film = null;
        _specialistsDictionary.Clear();
        _cardsList.Clear();
        _budget = 0;
        _time = 0;
        _specialEffectsCount = GetSpecialEffectsCount();
        SetSpecialEffectText();
        AcceptButton.SetActive(false);
        foreach (var item in _vfxCardsList)
        {
            item.SetStateFromContract(_office, _cardNumber);
        }
        // For example, a VfxId of 5 shows only the Characters tab, lifted to the BasicEffects row;
        // the start position is saved only on the first lift, so it stays the original one.
        if (_cardNumber <= 3)
        {
            ActivateVfxPlane(BasicEffects);
            Characters.SetActive(false);
            AdvancedCgi.SetActive(false);
        }
        else if (_cardNumber <= 6)
        {
            ActivateVfxPlane(Characters);
            if (!_charactersStartPos.HasValue)
                _charactersStartPos = Characters.transform.localPosition;
            Characters.transform.localPosition = new Vector3(Characters.transform.localPosition.x, BasicEffects.transform.localPosition.y, Characters.transform.localPosition.z);
            BasicEffects.SetActive(false);
            AdvancedCgi.SetActive(false);
        }
        else
        {
            ActivateVfxPlane(AdvancedCgi);
            if (!_advancedCgiStartPos.HasValue)
                _advancedCgiStartPos = AdvancedCgi.transform.localPosition;
            AdvancedCgi.transform.localPosition = new Vector3(AdvancedCgi.transform.localPosition.x, BasicEffects.transform.localPosition.y, AdvancedCgi.transform.localPosition.z);
            Characters.SetActive(false);
            BasicEffects.SetActive(false);
        }
        BackButton.SetActive(false);
        AcceptButtonContractText.gameObject.SetActive(false);
        AcceptButtonPrice.gameObject.SetActive(false);
        AcceptButtonTime.transform.localPosition = new Vector3(AcceptButtonTime.transform.localPosition.x, 0f, AcceptButtonTime.transform.localPosition.z);
    }

    /// <summary>
    /// _vfxCardsList is non-empty after the first build, so the planes are built once per popup
    /// instance; tiers 1, 2 and 3 feed the three tabs.
    /// </summary>
    private void CreateVfxPlanesIfNeed()
    {
        if (_vfxCardsList.Count == 0)
        {
            CreateVfxPlanes(BasicEffectsScrollArea, BasicEffectsScrollParent, VfxCardPrefab, GlobalVars.Instance.vfxBalanceParams.Where(t => t.VfxTier == 1).ToList());

            CreateVfxPlanes(CharactersScrollArea, CharactersScrollParent, VfxCardPrefab, GlobalVars.Instance.vfxBalanceParams.Where(t => t.VfxTier == 2).ToList());

            CreateVfxPlanes(AdvancedCgiScrollArea, AdvancedCgiScrollParent, VfxCardPrefab, GlobalVars.Instance.vfxBalanceParams.Where(t => t.VfxTier == 3).ToList());
        }
    }

    /// <summary>
    /// Shows used slots over total; for example, office level 4 gives 2 slots, and after one
    /// assignment _specialEffectsCount is 1, so the text reads 1/2.
    /// </summary>
    private void SetSpecialEffectText()
    {
        SpecialEffectsCountText.text = Utils.FindTextInLocKit("menu_vfx_slots") + " " + (GetSpecialEffectsCount() - _specialEffectsCount) + "/" + GetSpecialEffectsCount();
    }

    /// <summary>
    /// Contract mode always has one slot; otherwise office level 0–2 gives 1, 3–5 gives 2 and 6 or
    /// higher gives 3. _office must already be set.
    /// </summary>
    private int GetSpecialEffectsCount()
    {
        if (_mode == Mode.contract)
            return 1;
        if (_office.lvl < 3)
            return 1;
        if (_office.lvl < 6)
            return 2;
        return 3;
    }

    /// <summary>
    /// Resets all three tabs to inactive with hidden scroll areas, then marks the given tab active
    /// and shows its scroll area; any other object enables itself but changes no tab.
    /// </summary>
    private void ActivateVfxPlane(GameObject vfxPlane)
    {
        BasicEffectsScrollArea.gameObject.SetActive(false);
        CharactersScrollArea.gameObject.SetActive(false);
        AdvancedCgiScrollArea.gameObject.SetActive(false);

        BasicEffectsActive.SetActive(false);
        CharactersActive.SetActive(false);
        AdvancedCgiActive.SetActive(false);

        BasicEffectsInactive.SetActive(true);
        CharactersInactive.SetActive(true);
        AdvancedCgiInactive.SetActive(true);
        vfxPlane.SetActive(true);

        if (vfxPlane == BasicEffects)
        {
            BasicEffectsActive.SetActive(true);
            BasicEffectsInactive.SetActive(false);
            BasicEffectsScrollArea.gameObject.SetActive(true);
        }

        if (vfxPlane == Characters)
        {
            CharactersActive.SetActive(true);
            CharactersInactive.SetActive(false);
            CharactersScrollArea.gameObject.SetActive(true);
        }

        if (vfxPlane == AdvancedCgi)
        {
            AdvancedCgiActive.SetActive(true);
            AdvancedCgiInactive.SetActive(false);
            AdvancedCgiScrollArea.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Clears the parent's existing children, then lays one card per balance entry in a row,
    /// passing its position within the tier (starting at 1) to SetParams.
    /// </summary>
    private void CreateVfxPlanes(tk2dUIScrollableArea scrollArea, GameObject parentTransform, GameObject cardPrefab, List<VfxBalanceParams> vfxCards)
    {
        var list = new List<Transform>();
        for (int i = 0; i < parentTransform.transform.childCount; i++)
        {
            var child = parentTransform.transform.GetChild(i);
            list.Add(child);
        }
        list.ForEach(t => Destroy(t.gameObject));
        var xIndex = 0;
        for (int i = 0; i < vfxCards.Count; i++)
        {
            var card = vfxCards[i];
            var newVfxCard = Instantiate(cardPrefab);
            newVfxCard.SetActive(true);
            newVfxCard.transform.parent = parentTransform.transform;
            // Cards sit 330 units apart starting at x 58, for example at 58, 388 and 718.
            newVfxCard.transform.localPosition = new Vector3(58 + 330 * xIndex, 20, -75);
            newVfxCard.transform.localScale = Vector3.one;
            var cardInfo = newVfxCard.GetComponent<CardInfo>();
            _vfxCardsList.Add(cardInfo);
            cardInfo.SetParams(card.Id, card.VfxTier, i + 1, card.MinLvl);
            xIndex++;
        }

        // Three cards give a content length of 250 + 2 × 330 = 910; zero or one card sets it to 1,
        // so the area has nothing to scroll.
        if (xIndex > 1)
        {
            scrollArea.ContentLength = 250 + (xIndex - 1) * 330;
        }
        else
        {
            scrollArea.ContentLength = 1f;
        }
    }

    /// <summary>
    /// Each frame, the trends cost and the total price turn the "enough" or "not enough" colour
    /// against the player's current resources.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (Utils.CheckResources(_refreshTrendsPriceInDollars))
        {
            ButtonChangeTrendsText.color = ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            ButtonChangeTrendsText.color = ColorConstants.ButtonNotEnoughValueColor;
        }

        if (Utils.CheckResources(_budget))
        {
            PriceText.color = ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            PriceText.color = ColorConstants.ButtonNotEnoughValueColor;
        }
    }

    public bool WasStaffAssigned(FilmStaff staff)
    {
        return _specialistsDictionary.Values.Contains(staff);
    }

    /// <summary>
    /// Re-shows the popup after the assign popup returns, without changing any assignment.
    /// </summary>
    public void ShowMenuAfterAssign()
    {
        gameObject.SetActive(true);
        SetSpecialEffectText();
        AcceptButton.SetActive(_specialistsDictionary.Count > 0);
        if (_mode == Mode.common)
        {
            ButtonChangeTrends.SetActive(_specialistsDictionary.Count <= 0);
        }
    }

    /// <summary>
    /// Records filmStaff on the card for the given minutes, replacing any staff already there, then
    /// redraws the card's staff plane and the totals.
    /// </summary>
    public void ShowMenuAfterAssign(FilmStaff filmStaff, CardInfo cardInfo, int minutes)
    {
        if (!_specialistsDictionary.ContainsKey(cardInfo.CardId))
        {
            _specialistsDictionary.Add(cardInfo.CardId, filmStaff);
            _specialEffectsCount--;

        }
        else
        {
            // Replacement: the old staff's minutes and price are taken off and its slot returned
            // first, so the net slot count is unchanged. For example, a budget of 100 and 30
            // minutes from worker A, replaced by B at 80 and 20 minutes, ends at 80 and 20.
            _time = _time - PopUpAssingToVfxCard.GetStaffMinutes(cardInfo.CardId, _specialistsDictionary[cardInfo.CardId], _film, _office.lvl);
            _budget = _budget - (_specialistsDictionary[cardInfo.CardId].icon.GetComponent<CharInfo>().GetVFXPrice(_film.FilmTier));
            _specialEffectsCount++;
            _specialistsDictionary.Remove(cardInfo.CardId);
            _specialistsDictionary.Add(cardInfo.CardId, filmStaff);
        }
        if (!_cardsList.Contains(cardInfo))
            _cardsList.Add(cardInfo);
        // The price is added only when a film is set, which keeps contract-mode budgets at 0.
        if (_film != null)
            _budget = _budget + (filmStaff.icon.GetComponent<CharInfo>().GetVFXPrice(_film.FilmTier));
        _time = _time + minutes;
        SetSpecialEffectText();
        if (_mode == Mode.common)
        {
            ButtonChangeTrends.SetActive(_specialistsDictionary.Count <= 0);
        }
        cardInfo.AssignButton.SetActive(false);
        var staffPlane = cardInfo.StaffPlane.gameObject;
        staffPlane.SetActive(true);


        // The staff plane's ForCasting child holds the price, dollar and time texts; the time
        // shows this card's minutes, while the price shows the running total _budget.
        var priceTextTr = staffPlane.transform.FindChild("ForCasting").FindChild("price");
        var priceDollarTr = staffPlane.transform.FindChild("ForCasting").FindChild("dollar");

        staffPlane.transform.FindChild("ForCasting").FindChild("time").GetComponent<tk2dTextMesh>().text = Utils.FormatIntToUsualTimeString(minutes * 60);

        priceTextTr.GetComponent<tk2dTextMesh>().text = Helper.GetCostView(_budget);
        
        if (_mode == Mode.contract)
        {
            priceTextTr.gameObject.SetActive(false);
            priceDollarTr.gameObject.SetActive(false);
        }
        else
        {
            priceTextTr.gameObject.SetActive(true);
            priceDollarTr.gameObject.SetActive(true);
        }
        var staff = cardInfo.StaffPlane;

        // Removes the previous avatar but keeps children whose names contain "bricks", then puts
        // in a fresh copy of the staff avatar on the avatar place's layer.
        var list = new List<Transform>();
        for (int i = 0; i < staff.avatarPlace.transform.childCount; i++)
        {
            var child = staff.avatarPlace.transform.GetChild(i);
            if (child.name.Contains("bricks")) continue;
            list.Add(staff.avatarPlace.transform.GetChild(i));
        }
        list.ForEach(t => Destroy(t.gameObject));

        var avatar = Instantiate(filmStaff.icon.GetComponent<CharInfo>().avatar.gameObject);
        Utils.SetLayer(avatar, staff.avatarPlace.gameObject.layer);
        avatar.transform.parent = staff.avatarPlace;
        avatar.transform.localPosition = Vector3.one;
        avatar.transform.localScale = Vector3.one;
        // Each space-separated word goes on its own line, so "Ann Lee" becomes "Ann\nLee\n".
        var nameStrArr = filmStaff.name.Split(' ').ToList();
        var topStr = string.Empty;

        foreach (var str in nameStrArr)
            topStr += str + "\n";


        staff.characterName.text = topStr;
        staff.staff = filmStaff;
        staff.SetTierImage();

        gameObject.SetActive(true);
        // Every renderer under the avatar place, including the new avatar and the kept bricks,
        // ends up disabled.
        for (var i = 0; i < staff.avatarPlace.transform.childCount; i++)
        {
            var child = staff.avatarPlace.transform.GetChild(i);
            child.GetComponent<MeshRenderer>().enabled = false;
        }
        // Accept appears once any card is staffed, with the total price and the time shown in
        // seconds formatting.
        if (_specialistsDictionary.Count > 0)
        {
            AcceptButton.SetActive(true);
            PriceText.text = Helper.GetCostView(_budget);
            TimeText.text = Utils.FormatIntToUsualTimeString(_time*60);
        }
        else
        {
            ButtonChangeTrends.SetActive(false);
        }
    }

    /// <summary>
    /// Reverses one assignment: the minutes are recomputed through GetStaffMinutes, the price comes
    /// off only when a film is set, the slot is returned and the card shows its assign button
    /// again. The card must already be in the dictionary.
    /// </summary>
    private void RemoveStaffFromCard(CardInfo cardInfo)
    {
        _time = _time - PopUpAssingToVfxCard.GetStaffMinutes(cardInfo.CardId, _specialistsDictionary[cardInfo.CardId], _film, _office.lvl);
        if(_film!=null)
            _budget = _budget - (_specialistsDictionary[cardInfo.CardId].icon.GetComponent<CharInfo>().GetVFXPrice(_film.FilmTier));
        _specialEffectsCount++;
        _specialistsDictionary.Remove(cardInfo.CardId);
        _cardsList.Remove(cardInfo);
        cardInfo.AssignButton.SetActive(true);
        cardInfo.StaffPlane.gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks the film busy so it is taken, sends the staff, card effects and time (in seconds and
    /// minutes) to the office, and returns the camera to normal.
    /// </summary>
    private void PrepareForOffice()
    {
        _film.busy = true;
        _office.SetParams(_film, _specialistsDictionary.Values.ToList(),
            _cardsList.Select(t => t.GetCardEffect()).ToList(),
            _time * 60, _time);
        gameObject.SetActive(false);
        GlobalVars.Instance.cameraStates = CameraStates.normal;
    }

    /// <summary>
    /// Common is film staffing opened by ShowMenu; contract is opened by ShowMenuFromContracts.
    /// </summary>
    enum Mode
    {
        common,
        contract
    }
}
