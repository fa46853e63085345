/*
 * Toggles empty and full decoration images so exactly one shows; true selects the full one.
 */
using UnityEngine;

public class FinishScriptDecoration : MonoBehaviour
{
    public GameObject EmptyDecoration;
    public GameObject FullDecoration;

	public void SwitchDecorationImageState(bool state)
    {
        EmptyDecoration.SetActive(!state);
        FullDecoration.SetActive(state);
    }
}
