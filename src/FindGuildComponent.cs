/*
 * Loads the full guild list from the server when the menu is opened, keeps it in _guildsInfoList,
 * and builds a vertical list of GuildPlane rows from it. Searching, through the find button or the
 * Return key, filters the cached list by a case-insensitive substring of the name and rebuilds the
 * rows without a new request. Tapping a row reaches ShowGuildInfo through the callback each plane
 * receives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Constants;
using SimpleJSON;
using UnityEngine;

public class FindGuildComponent : MonoBehaviour
{
  public GameObject FindButton;
  public tk2dTextMesh FindText;
  public tk2dUITextInput FindTextInput;
  public tk2dUIScrollableArea GuildsScrollArea;
  public Transform GuildsItemsScrollParent;
  public GameObject GuildPlanePrefab;
  public tk2dTextMesh GuildNotFoundText;

  /// <summary>
  /// Cache of the last loaded list; every search filters this instead of querying the server.
  /// </summary>
  private List<GuildInfo> _guildsInfoList = new List<GuildInfo>();

  private void OnEnable()
  {
    Messenger<GameObject>.AddListener(Constants.Keys.TapOnTargetKey, CheckTap);
  }
  private void OnDisable()
  {
    Messenger<GameObject>.RemoveListener(Constants.Keys.TapOnTargetKey, CheckTap);
  }

  private void CheckTap(GameObject go)
  {
    if (go == FindButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      FindGuild();
    }
  }
  public void ShowMenu()
  {
    // Loading happens only when the menu was inactive, so calling ShowMenu while it is open sends
    // no new request.
    if (!gameObject.activeInHierarchy)
    {
      gameObject.SetActive(true);

      Coroutiner.StartCoroutine(SendLoadGuildsRequestToServer());
      Clear();
    }
  }
  private IEnumerator SendLoadGuildsRequestToServer()
  {
    string result = string.Empty;
    yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadGuildsListRequest, true, (answer) =>
    {
      result = answer;
    }));
    // Array elements are read as data[0], data[1], and so on until an index yields null; a reply
    // with two guilds adds two entries and stops at index 2.
    _guildsInfoList.Clear();

    var data = JSONNode.Parse(result);
    var i = 0;
    while (true)
    {
      var elementInfo = data[i];
      if (elementInfo != null)
      {
        _guildsInfoList.Add(new GuildInfo
        {
          Id = elementInfo["guildId"].AsInt,
          Name = elementInfo["title"],
          Points = elementInfo["points"].AsInt,
          LogoId = elementInfo["logoId"].AsInt
        });
        i++;
      }
      else
      {
        break;
      }
    }

    CreateGuildsPlanes(_guildsInfoList);

  }
  private void CreateGuildsPlanes(List<GuildInfo> response)
  {
    // Existing rows are collected first and then destroyed, so each rebuild replaces the previous
    // rows.
    var oldPlanes = new List<Transform>();
    for (int i = 0; i < GuildsItemsScrollParent.transform.childCount; i++)
    {
      var plane = GuildsItemsScrollParent.transform.GetChild(i);
      oldPlanes.Add(plane);
    }
    oldPlanes.ForEach((t) => Destroy(t.gameObject));

    // The not-found text shows for an empty list, for example a search with no matches.
    GuildNotFoundText.gameObject.SetActive(response.Count == 0);

    var counter = 0;
    foreach (var guildInfo in response)
    {
      var go = Instantiate(GuildPlanePrefab.gameObject);
      go.SetActive(true);
      go.transform.parent = GuildsItemsScrollParent.transform;
      go.name = counter.ToString();
      // Rows are spaced 95 units apart from y=142: row 0 at 142, row 1 at 47, row 2 at -48.
      go.transform.localPosition = new Vector3(0, 142 - 95 * counter, -1f);
      go.transform.localScale = new Vector3(1, 1, 1);

      var playerComponent = go.GetComponent<GuildPlane>();
      playerComponent.SetParams(counter + 1, guildInfo.Id, guildInfo.Name, guildInfo.LogoId, guildInfo.Points, ShowGuildInfo);

      counter++;
    }
    // Scroll length is 0 with no rows, 1 with up to four, otherwise 95 per row beyond four; 6 rows
    // give (6-4)*95 = 190.
    if (counter == 0)
    {
      GuildsScrollArea.ContentLength = 0;
    }
    else if (counter > 4)
    {
      GuildsScrollArea.ContentLength = (counter - 4) * 95;
    }
    else
    {
      GuildsScrollArea.ContentLength = 1;
    }
  }
  private void ShowGuildInfo(int guildId)
  {
    GlobalVars.Instance.popUpGuilds.ShowInfoAboutGuildMenu(guildId);
  }
  private void FindGuild()
  {
    // Both sides are lowercased, so "dragon" matches "Red Dragons"; the query is read from
    // FindText.
    CreateGuildsPlanes(_guildsInfoList.Where(t => t.Name.ToLower().Contains(FindText.text.ToLower())).ToList());
  }
  private void Update()
  {
    // Return triggers the same search as the find button.
    if (Input.GetKeyDown(KeyCode.Return))
    {
      FindGuild();
    }
  }
  private void Clear()
  {
    // Only the search input is reset; the rows stay until the load finishes and rebuilds them.
    FindTextInput.Text = string.Empty;
  }
}
