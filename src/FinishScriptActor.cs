/*
 * Toggles between empty and full actor images so exactly one is active.
 */
using UnityEngine;

public class FinishScriptActor : MonoBehaviour
{
    public GameObject EmptyActor;
    public GameObject FullActor;

	public void SwitchActorImageState(bool state)
    {
        EmptyActor.SetActive(!state);
        FullActor.SetActive(state);
    }
}
