/*
 * One slot row in the trailer popup; by its index and the trailer's slot count it shows a buy-slot
 * button, a settle button or the settled actor's card. It handles taps while enabled and reports
 * through the callbacks given to SetParams: onUpdatePlanes after buying a slot, settling or
 * removing an actor, and showActorBusyHolder when a busy actor cannot be removed. SetParams must
 * run before taps are handled, since the handlers use the stored trailer and actor.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SettleTrailerPlane : MonoBehaviour
{
    public GameObject BuySlotButton;
    public GameObject SettleActorButton;
    public GameObject RemoveActorFromTrailerButton;
    public GameObject ActorPlane;
    public tk2dTextMesh SlotPriceText;
    public Transform AvatarPlace;
    public tk2dTextMesh NameMesh;
    public tk2dTextMesh LvlMesh;
    public tk2dSprite LevelStar;
    public UniversalMiniPlane CharacterPlane;

    private TrailerController _trailer;
    private FilmStaff _actor;
    /// <summary>
    /// Zero-based slot position, compared with TrailerSlotsCount to tell owned slots from
    /// purchasable ones.
    /// </summary>
    private int _currentIndex;
    private System.Action _onUpdatePlanes;
    private System.Action _showActorBusyHolder;

    public void SetParams(TrailerController trailer, FilmStaff actor, int index, System.Action onUpdatePlanes,
        System.Action showActorBusyHolder)
    {
        _trailer = trailer;
        _actor = actor;
        _currentIndex = index;
        _onUpdatePlanes = onUpdatePlanes;
        _showActorBusyHolder = showActorBusyHolder;
        UpdateView();
    }

    public void OnEnable()
    {
        // Listening only while enabled keeps a hidden plane from reacting to taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    public void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        if (go == BuySlotButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            int priceInPopcorn = GlobalVars.Instance.globalVarsBalanceParams.TrailerSlotCostInPopcorn;
            // Only when this check passes is the price deducted and a slot added.
            if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(priceInPopcorn, go))
            {
                Utils.ChangeStars(-priceInPopcorn);
                _trailer.IncreaseSlotsCount();
                AnalyticsManager.Instance.TrailersBuyingAdditionalSpace(_trailer.transform.parent.GetComponent<Construct>().Id, priceInPopcorn, _trailer.TrailerSlotsCount);
                // All planes are redrawn so the new slot shows up.
                _onUpdatePlanes();
            }
        }

        if (go == SettleActorButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpSettleStaffToTrailer.ShowMenu(_trailer, _onUpdatePlanes);
        }

        if (go == RemoveActorFromTrailerButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // A busy actor stays settled and the busy notice is shown instead.
            if (!_actor.IsCharacterBusy)
            {
                _actor.RemoveFromTrailer();
                _onUpdatePlanes();
                NewSaveManager.SaveGameInfosByEvents(false);
            }
            else
            {
                _showActorBusyHolder();
            }
        }
    }

    private void UpdateView()
    {
        // All three states are hidden, then exactly one is shown below.
        SettleActorButton.SetActive(false);
        BuySlotButton.SetActive(false);
        ActorPlane.SetActive(false);

        // Index i is an owned slot when i + 1 <= TrailerSlotsCount, e.g. with 2 slots indices 0
        // and 1 are owned and index 2 shows the buy button.
        if (_currentIndex + 1 <= _trailer.TrailerSlotsCount)
        {
            if (_actor == null)
            {
                SettleActorButton.SetActive(true);
            }
            else
            {
                ActorPlane.SetActive(true);
            }
        }
        else
        {
            BuySlotButton.SetActive(true);
            SlotPriceText.text = GlobalVars.Instance.globalVarsBalanceParams.TrailerSlotCostInPopcorn.ToString();
        }

        if (_actor != null)
        {
            // Children are collected first and then destroyed, clearing any earlier avatar before
            // the new one is added.
            List<Transform> transformsList = new List<Transform>();
            for (int i = 0; i < AvatarPlace.childCount; i++)
            {
                transformsList.Add(AvatarPlace.GetChild(i));
            }
            transformsList.ForEach(t => Destroy(t.gameObject));

            var meshRenderer = AvatarPlace.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                // The placeholder mesh is hidden once a real avatar is placed.
                meshRenderer.enabled = false;
            }
           
            var avatarGameObject = Instantiate(_actor.icon.GetComponent<CharInfo>().avatar.gameObject);
            Utils.SetLayer(avatarGameObject, AvatarPlace.gameObject.layer);

            avatarGameObject.transform.parent = AvatarPlace;
            avatarGameObject.transform.localPosition = Vector3.one;
            avatarGameObject.transform.localScale = Vector3.one;

            // Each space-separated word goes on its own line, so a two-word name becomes two lines
            // with a trailing newline.
            var names = _actor.name.Split(' ').ToList();
            string nameText = string.Empty;
            foreach (var n in names)
            {
                nameText += n + "\n";
            }

            NameMesh.text = nameText;
            LvlMesh.text = _actor.lvl.ToString();
            Utils.SetLevelStarSprite(_actor.lvl, LevelStar);
            CharacterPlane.staff = _actor;
            CharacterPlane.SetTierImage();
        }
    }
}
