/*
 * Shows a minimap camera when its button is tapped and lets the player drag on it to move the main
 * camera. Start records the viewport x and collider x, and ShowMiniMap restores them each time the
 * map opens, because Update pushes both off screen every frame outside the normal camera state.
 * Taps reach CheckTap through the "Tap on target" message registered in Start.
 */
using UnityEngine;

public class MiniMapController : MonoBehaviour
{
    public GameObject showMapButton;
    public Transform miniMapCollider;
    private float startViewportX;
    private float startColliderX;

	// Use this for initialization
    void Start()
    {
        startViewportX = GetComponent<Camera>().rect.x;
        startColliderX = miniMapCollider.transform.localPosition.x;
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void CheckTap(GameObject g)
    {
        if (g == showMapButton)
        {
            ShowMiniMap();
        }
    }

    void ShowMiniMap()
    {
        // set actual screen size
        float screenHeight = Screen.height;
        float screenWidth = Screen.width;
        // Scales the collider by the ratio of actual to base screen size; for example, a screen
        // twice the base width gives an x scale of 2.
        miniMapCollider.localScale = new Vector3(screenWidth / Utils.GetBaseWidth(), screenHeight / Utils.GetBaseHeight(), 1);
        Vector3 tmpPos = miniMapCollider.transform.localPosition;
        tmpPos.x = startColliderX;
        tmpPos.y = showMapButton.transform.localPosition.y * GlobalVars.Instance.offsetFactors.y; // позиция от левого нижнего угла (0,0 по центру)
        miniMapCollider.transform.localPosition = tmpPos;

        Rect rect = GetComponent<Camera>().rect;
        rect.x = startViewportX;
        // Width follows the vertical offset factor; a factor of 1 gives 90% of the screen width.
        rect.width = 0.9f * GlobalVars.Instance.offsetFactors.y;
        GetComponent<Camera>().rect = rect;
        GetComponent<Camera>().enabled = true;
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Holding the button recentres the main camera on every frame that
            // Utils.CheckTapOnLayers finds a hit, so dragging across the map keeps moving the
            // view.
            GameObject check = Utils.CheckTapOnLayers();
            if (check != null)
            {
                SetMainCameraPos();
            }
        }
        // Outside the normal state this runs every frame, pushing the viewport to x = 1 (off the
        // right edge) and the collider far to the side, so the map stays hidden.
        if (GlobalVars.Instance.cameraStates != CameraStates.normal)
        {
            Rect rect = GetComponent<Camera>().rect;
            rect.x = 1;
            GetComponent<Camera>().rect = rect;

            Vector3 tmpPos = miniMapCollider.transform.localPosition;
            tmpPos.x = 1000 * GlobalVars.Instance.offsetFactors.x;
            miniMapCollider.transform.localPosition = tmpPos;
        }
    }


    void SetMainCameraPos()
    {
        if (Camera.main == null || GetComponent<Camera>() == null)
        {
            return;
        }

        Vector3 worldPos = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        print(worldPos);
        Vector3 mainCameraPos = Camera.main.transform.position;

        // Each axis is taken only when it is strictly inside cameraFrame, so a point past one edge
        // still moves the camera along the other axis; z is always kept.
        if (worldPos.x > GlobalVars.Instance.cameraFrame.xMin && worldPos.x < GlobalVars.Instance.cameraFrame.xMax)
        {
            mainCameraPos.x = worldPos.x;
        }
        if (worldPos.y > GlobalVars.Instance.cameraFrame.yMin && worldPos.y < GlobalVars.Instance.cameraFrame.yMax)
        {
            mainCameraPos.y = worldPos.y;
        }
        Camera.main.transform.position = mainCameraPos;
    }
}
