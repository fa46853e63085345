using UnityEngine;

/// <summary>
/// A hint box over an element. Setup gives its text; a tap on the element shows the box and any
/// other tap hides it again.
/// </summary>
public class Tooltip : MonoBehaviour
{
    public GameObject target;
    public GameObject box;
    public tk2dTextMesh textMesh;

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void Setup(string text)
    {
        textMesh.text = text;
    }

    private void CheckTap(GameObject go)
    {
        if (go == target && !box.activeSelf)
        {
            Messenger<string>.Broadcast("Make a noise", Constants.SoundCommands.TooltipApearing);
            box.SetActive(true);
        }
        else
        {
            box.SetActive(false);
        }
    }
}
