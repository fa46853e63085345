/*
 * Shows one boost card and, when its use button is tapped, plays a dust animation and turns the
 * card into an active BoostCardEffect. The tap listener is registered only while the object is
 * enabled. The coroutine adds the effect to GlobalVars, starts its timer with TimeInMinutes
 * converted to seconds, destroys this card and then refreshes the card deck popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BoostCardInfo : MonoBehaviour
{
    public BoostCardType BoostCardType;
    public MarketingCardLevel BoostCardLevel;
    public GameObject CardTypes;
    public GameObject Dusts;
    public GameObject UseButton;
    public ObscuredInt TimeInMinutes;

    public void Start()
    {
        SetParams(BoostCardType, BoostCardLevel);
    }

    public void SetParams(BoostCardType boostCardType, MarketingCardLevel boostCardLevel)
    {
        BoostCardType = boostCardType;
        BoostCardLevel = boostCardLevel;
        for (int i = 0; i < CardTypes.transform.childCount; i++)
        {
            CardTypes.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Assumes the children of CardTypes are ordered like the MarketingCardLevel values; for
        // example, a level with value 2 shows child 2 and hides the rest.
        CardTypes.transform.GetChild((int) BoostCardLevel).gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        // Paired with OnDisable, so a disabled card does not react to taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        if (go == UseButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Coroutiner.StartCoroutine(ShowDisappearingAnimation());
        }
    }

    IEnumerator ShowDisappearingAnimation()
    {
        // Hides all direct children, then turns back on only Dusts.
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            child.gameObject.SetActive(false);
        }

        Dusts.SetActive(true);

        tk2dSpriteAnimator lastAnimator = null;
        for (int i = 0; i < Dusts.transform.childCount; i++)
        {
            var child = Dusts.transform.GetChild(i);
            var animator = child.GetComponent<tk2dSpriteAnimator>();
            animator.SetFrame(0);
            animator.Play();

            lastAnimator = animator;
        }

        // Waits only on the last animator started, which needs at least one child of Dusts with a
        // tk2dSpriteAnimator.
        while (lastAnimator.GetComponent<tk2dSpriteAnimator>().Playing)
        {
            yield return null;
        }

        // For example, a TimeInMinutes of 15 gives 900 seconds, both for the effect and for its
        // timer.
        var boostEffect = new BoostCardEffect(BoostCardType, BoostCardLevel, (int)TimeInMinutes * 60);

        GlobalVars.Instance.boostCards.Add(boostEffect);
        Coroutiner.StartCoroutine(Utils.ChangeBoostCardTime((int)TimeInMinutes * 60, boostEffect));
        // DestroyImmediate removes the card at once, before the deck is refreshed on the next
        // line.
        DestroyImmediate(gameObject);
        GlobalVars.Instance.popUpCardDeck.UpdateBoostsCards();
    }
}
