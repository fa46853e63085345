// Stand-in for Unity's UI Toggle (UnityEngine.UI): an on/off switch.
namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }
}
