// The game's ArrowsController (scene component): which steps of the first tutorial are done, so the
// arrows over their buildings are no longer shown. TutorialController sets the flags at each step.
using UnityEngine;

public class ArrowsController : MonoBehaviour
{
    public bool contractCompleted;
    public bool buildCompleted;
    public bool scriptCompleted;
    public bool hangarCompleted;
}
