/*
 * Runs the gift-code panel. While enabled it listens for taps, and OK with non-empty text sends
 * the code to the server and then applies the returned rewards. The _giftCodeCheckingInProgress
 * flag and the disabled OK button keep a second request from starting until the reply is handled.
 * UsePromoCodeItems is static and public, so other callers can apply reward JSON too. It creates
 * decorations and premium staff, adds popcorn and movie magic, and records the activation id.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Utils = Assets.Game.scripts.Utils;

public class PopUpSettingsMenuGiftCodes : MonoBehaviour
{
    // Экран ввода гифт-кода

    public GameObject ExitButton;
    public GameObject OkButton;
    public GameObject GiftCodeErrorText;
    public tk2dUITextInput GiftCodeTextInput;
    /// <summary>
    /// True from the OK tap until SendGiftCodeToServer finishes, and it blocks further OK taps in
    /// that time.
    /// </summary>
    private bool _giftCodeCheckingInProgress;
    
    public void Start () {        
	}

    /// <summary>
    /// Tap handling is tied to visibility, and the error text is hidden each time the panel opens.
    /// </summary>
    void OnEnable() {        
        GiftCodeErrorText.SetActive(false);
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable() {        
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    void CheckTap(GameObject go)
    {
        // Closing only deactivates the object, and OnDisable then removes the tap listener.
        if (go == ExitButton || go == gameObject) //Exit
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
        }
        else if (go == OkButton && !_giftCodeCheckingInProgress && !string.IsNullOrEmpty(GiftCodeTextInput.Text))
        {
            OkButton.GetComponent<TapOnElement>().SetActiveTo(false);
            _giftCodeCheckingInProgress = true;
            Coroutiner.StartCoroutine(SendGiftCodeToServer(GiftCodeTextInput.Text));            
        }        
    }

    private IEnumerator SendGiftCodeToServer(string giftCode)
    {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>
        {
            {"code", giftCode},
        };
        
        string result = string.Empty;
        // The callback fills result, and the coroutine waits for the request to finish before
        // parsing.
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.GiftCodeRequest, true, answer => { result = answer; }, paramsDictionary));
        var node = JSON.Parse(result);
        // An error field or a result of 0 shows the error text; any other result applies the
        // rewards and saves the game.
        if (node["error"] != null)
        {            
            GiftCodeErrorText.SetActive(true);
            Debug.LogError("SendGiftCodeToServer error: " + result);
        }
        else if (node["result"].AsInt == 0)
        {            
            GiftCodeErrorText.SetActive(true);
            Debug.Log("SendGiftCodeToServer result is 0: " + result);
        }
        else
        {            
            GiftCodeErrorText.SetActive(false);
            UsePromoCodeItems(node);
            NewSaveManager.SaveGameInfosByEvents();
        }

        // The reset runs after every branch, so the button is re-enabled after failures too.
        _giftCodeCheckingInProgress = false;
        OkButton.GetComponent<TapOnElement>().SetActiveTo(true);
    }

    /// <summary>
    /// Walks each item and then each entry in its inner list, acting on the entry type; types not
    /// handled here are skipped.
    /// </summary>
    public static void UsePromoCodeItems(JSONNode node)
    {
        if (node == null)
        {
            Debug.LogError("node == null in UsePromoCodeItems");
            return;
        }

        foreach (JSONNode item in node["items"].AsArray)
        {
            foreach (JSONNode iteminner in item["inner"].AsArray)
            {
                if (iteminner["type"].Value == "decoration")
                {
                    // One decoration is created per count, each with a fresh id and maintenance
                    // 100; a count of 3 gives three inventory items and three reward-popup calls.
                    for (int i = 0; i < iteminner["count"].AsInt; i++)
                    {
                        DecorationsInfo newDecorInfo = new DecorationsInfo
                        {
                            Id = NewSaveManager.GetId(),
                            DecorationId = iteminner["value"].AsInt,
                            Maintenance = 100
                        };
                        GameObject newDecorItem = (GameObject)Instantiate(GlobalVars.Instance.decorationPrefab);
                        newDecorItem.GetComponent<DecorationItem>().SetParams(newDecorInfo.Id, newDecorInfo.DecorationId, newDecorInfo.Maintenance);
                        GlobalVars.Instance.inventory.AddItem(newDecorItem.GetComponent<DecorationItem>());
                        // The decoration id is added to usedDecorations only the first time it
                        // appears.
                        if (GlobalVars.Instance.usedDecorations.Find(t => t.decorId == newDecorInfo.DecorationId) == null)
                        {
                            GlobalVars.Instance.usedDecorations.Add(new UsedDecoration { decorId = newDecorInfo.DecorationId });
                        }
                        GlobalVars.Instance.popUpRewardItem.SetDecoration(newDecorInfo.DecorationId);
                    }
                }

                if (iteminner["type"].Value == "characterPremium")
                {
                    StaffManagment.CreateNewPremiumStaff(iteminner["value"].AsInt);
                }

                // Entries with a zero count are skipped, so no empty currency reward is shown.
                if (iteminner["type"].Value == "popcorn" && iteminner["count"].AsInt != 0)
                {
                    Utils.ChangeStars(iteminner["count"].AsInt);
                    GlobalVars.Instance.popUpRewardItem.SetPopcorn(iteminner["count"].AsInt);
                }

                if (iteminner["type"].Value == "movieMagic" && iteminner["count"].AsInt != 0)
                {
                    Utils.ChangeMovieMagic(iteminner["count"].AsInt);
                    GlobalVars.Instance.popUpRewardItem.SetMovieMagic(iteminner["count"].AsInt);
                }                
            }
        }

        // The activation id is recorded only after all entries have been applied.
        NewSaveManager.AddUsedPromocode(node["activationId"]);
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);
    }
}
