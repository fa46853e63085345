/*
 * Sets the heading of a divider row in the guild list to leader, members or approval; only the
 * members heading shows a count, as "n/50".
 */
using UnityEngine;

class GuildDividerPlane : MonoBehaviour
{
  public tk2dTextMesh Text;
  public tk2dTextMesh CountText;

  public void SetLeaderText()
  {
    Text.text = Utils.FindTextInLocKit("menu_guild_leader");
  }

  public void SetMembersText(int count)
  {
    Text.text = Utils.FindTextInLocKit("menu_guild_members");
    CountText.gameObject.SetActive(true);
    CountText.text = count + "/50";
  }

  public void SetApprovalText()
  {
    Text.text = Utils.FindTextInLocKit("menu_guild_approval");
  }
}
