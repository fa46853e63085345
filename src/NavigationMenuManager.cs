/*
 * Switches between the full and small minimaps. Awake publishes the instance and Start shows the
 * small map. Taps on either button, received as "Tap on target" messages, play a sound, show one
 * menu and close the other.
 */
using UnityEngine;

class NavigationMenuManager : MonoBehaviour
{
    public static NavigationMenuManager Instance { get; private set; }

    public GameObject ShowFullMiniMapButton;
    public GameObject ShowSmallMiniMapButton;

    public NavigationMenu FullNavigationMenu;
    public NavigationMenu SmallNavigationMenu;

    public void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        this.SmallNavigationMenu.ShowCloseMenu(true);

    }

    void OnEnable()
    {
        // The listener follows the enabled state, so taps are ignored while this object is
        // disabled.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    void CheckTap(GameObject g)
    {
        if (g == ShowFullMiniMapButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            FullNavigationMenu.ShowCloseMenu(true);
            SmallNavigationMenu.ShowCloseMenu(false);

        }
        if (g == ShowSmallMiniMapButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            FullNavigationMenu.ShowCloseMenu(false);
            SmallNavigationMenu.ShowCloseMenu(true);

        }
    }
}
