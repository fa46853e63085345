/*
 * On each tap of this button the camera moves to a contracter whose completed contract is still
 * waiting, and an arrow is placed above it for five seconds. Scenario contracters are tried first,
 * then VFX ones, then hangar ones. _contracters records the targets shown in the current round, so
 * repeated taps step through all of them, and once every waiting one has been shown the round
 * restarts. _canFindAnotherContracter ignores taps until the camera move reports back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

class ContractersButtonComponent : MonoBehaviour
{
    /// <summary>
    /// Targets shown this round; cleared on enable and when WereAllContractersShown finds nothing
    /// new.
    /// </summary>
    List<GameObject> _contracters = new List<GameObject>();
    public GameObject Arrow;

    bool _canFindAnotherContracter = false;

    IEnumerator _showArrow = null;

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        _contracters.Clear();
        _canFindAnotherContracter = true;
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        if (go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The click sound plays even when the tap is ignored during a camera move.
            if (!_canFindAnotherContracter)
            {
                return;
            }

            // With waiting contracters A and B, taps go to A, then B, then the list is cleared and
            // the third tap returns to A.
            if (WereAllContractersShown())
            {
                _contracters.Clear();
            }

            GameObject needGo = null;
            foreach(var scenarioContractGo in GlobalVars.Instance.ContractersInScenarioList.Where(t => t.IsContractCompleted))
            {
                if (!_contracters.Contains(scenarioContractGo.gameObject))
                {
                    needGo = scenarioContractGo.gameObject;
                    break;
                }
            }      
            
            if (needGo == null)
            {
                foreach (var vfxContractGo in GlobalVars.Instance.ContractersInVfxList.Where(t => t.IsContractCompleted))
                {
                    if (!_contracters.Contains(vfxContractGo.gameObject))
                    {
                        needGo = vfxContractGo.gameObject;
                        break;
                    }
                }

                if (needGo == null)
                {
                    // Hangar contracters count as waiting while their ContractDone marker is
                    // active.
                    foreach (var hangarContractGo in GlobalVars.Instance.ContractersInHangarList.Where(t => t.ContractDone.activeInHierarchy))
                    {
                        if (!_contracters.Contains(hangarContractGo.gameObject))
                        {
                            needGo = hangarContractGo.gameObject;
                            break;
                        }
                    }
                }
            }

            if (needGo != null)
            {
                _canFindAnotherContracter = false;
                // The flag is set again by the callback passed to MoveCameraTo.
                Utils.MoveCameraTo(needGo.transform, SetCanFindAnotherContracter);
                _contracters.Add(needGo);

                // Stopping the previous arrow routine keeps its five second timer from hiding the
                // arrow at the new target early.
                if (_showArrow != null)
                {
                    StopCoroutine(_showArrow);
                }
                _showArrow = ShowArrow(needGo);
                StartCoroutine(_showArrow);
            }
        }
    }

    private void SetCanFindAnotherContracter()
    {
        _canFindAnotherContracter = true;
    }
    /// <summary>
    /// Uses the same filters as CheckTap and also returns true when nothing is waiting.
    /// </summary>
    private bool WereAllContractersShown()
    {
        foreach (var scenarioContractGo in GlobalVars.Instance.ContractersInScenarioList.Where(t => t.IsContractCompleted))
        {
            if (!_contracters.Contains(scenarioContractGo.gameObject))
            {
                return false;
            }
        }

        foreach (var vfxContractGo in GlobalVars.Instance.ContractersInVfxList.Where(t => t.IsContractCompleted))
        {
            if (!_contracters.Contains(vfxContractGo.gameObject))
            {
                return false;
            }
        }

        foreach (var hangarContractGo in GlobalVars.Instance.ContractersInHangarList.Where(t => t.ContractDone.activeInHierarchy))
        {
            if (!_contracters.Contains(hangarContractGo.gameObject))
            {
                return false;
            }
        }
        return true;
    }

    IEnumerator ShowArrow(GameObject contracter)
    {
        // Parenting the arrow to the target makes it follow 200 units above it; afterwards it is
        // returned to the button.
        Arrow.transform.parent = contracter.transform;
        Arrow.transform.localPosition = new Vector3(0, 200, -2);
        Arrow.SetActive(true);
        yield return new WaitForSeconds(5.0f);
        Arrow.transform.parent = transform;
        Arrow.SetActive(false);
    }
}
