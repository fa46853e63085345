/*
 * Shows the player's social-network friends as a list of FriendInfoComponent rows, or a no-friends
 * text when the count is zero; the invite button opens the connector's invite box. Update rebuilds
 * the menu once friends appear after the full friends info has been fetched, so a menu opened
 * before that data arrived updates itself.
 */
using static Constants;
using UnityEngine;

public class FriendsComponent : MonoBehaviour
{
  public GameObject InviteFriendsButton;

  public GameObject FriendPrefab;
  public GameObject FriendsListParent;
  public GameObject FriendsParent;

  public tk2dUIScrollableArea Scroll;
  public GameObject NoFriendsText;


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
    if (go == InviteFriendsButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      GlobalVars.Instance.SocialNetworkConnector.ShowInviteBox();
    }
  }
  public void ShowMenu()
  {
    gameObject.SetActive(true);
    // Visibility follows PlayerFriendsCount, while the rows are built from PlayerFriendsInfoList.
    if (GlobalVars.Instance.SocialNetworkConnector.PlayerFriendsCount == 0)
    {
      NoFriendsText.SetActive(true);
      FriendsParent.SetActive(false);
    }
    else
    {
      NoFriendsText.SetActive(false);
      FriendsParent.SetActive(true);
    }
    // Old rows are removed first so repeated ShowMenu calls don't stack rows.
    Utils.ClearChilds(FriendsListParent.transform);

    var friends = GlobalVars.Instance.SocialNetworkConnector.PlayerFriendsInfoList;
    var friensCount = friends.Count;

    for (var i = 0; i < friensCount; i++)
    {
      var friendInfo = friends[i];

      var go = Instantiate(FriendPrefab);
      go.gameObject.SetActive(true);
      go.transform.parent = FriendsListParent.transform;
      go.name = i.ToString();
      // Rows step down 95 units from y=140.
      go.transform.localPosition = new Vector3(0, 140 - i * 95, -1f);
      go.transform.localScale = new Vector3(1, 1, 1);

      var playerComponent = go.GetComponent<FriendInfoComponent>();
      playerComponent.SetParams(friendInfo.Name, friendInfo.Avatar, (int)friendInfo.Level, friendInfo);
    }
    // With more than three friends the length is 5 + (n-4)*95, so 6 friends give 195 and 4 give 5;
    // otherwise it is fixed at 81.
    if (friensCount > 3)
    {
      Scroll.ContentLength = 5 + (friensCount - 4) * 95;
    }
    else
    {
      Scroll.ContentLength = 81;
    }
  }

  private void Update()
  {
    if (NoFriendsText.activeInHierarchy && GlobalVars.Instance.SocialNetworkConnector.PlayerFriendsCount != 0 && AndroidCommunicatorManager.Instance.GetFullFriendsInfoFromServerDone)
    {
      Debug.Log("SHOWFRIENDS");
      ShowMenu();
    }
  }
}
