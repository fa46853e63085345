/*
 * A reward display contract: it receives a bonus item and reports its content height.
 */
using UnityEngine;

public interface IReward
{
  void SetBonusItem(BunusInnerItem bonusItem);
  int GetContentHight();
}
