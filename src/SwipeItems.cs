using UnityEngine;

/// <summary>
/// The swipeable strip of the scriptwriter hire window; it holds no state of its own that the
/// window reads.
/// </summary>
public class SwipeItems : MonoBehaviour
{
}
