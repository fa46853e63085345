/*
 * Each frame, opens the new-studio-level popup while level-ups are queued and nothing else is
 * showing: no tutorial, open menus or reward popup, normal camera state, and the popup itself
 * closed.
 */
using UnityEngine;

class LevelUpManager : MonoBehaviour
{
    private void Update()
    {
        if (GlobalVars.Instance.StudioLevelsUpList.Count > 0 &&
            !GlobalVars.Instance.popUpNewStudioLevel.gameObject.activeInHierarchy &&
            !GameUIManager.tutorialController.gameObject.activeInHierarchy &&
            GlobalVars.Instance.CurrentMenusList.Count == 0 &&
            GlobalVars.Instance.cameraStates == CameraStates.normal &&
            !GlobalVars.Instance.popUpRewardItem.gameObject.activeInHierarchy)
        {
            GlobalVars.Instance.popUpNewStudioLevel.ShowMenu(0);
        }
    }
}
