/*
 * OnEnable builds the dots, marks the one at the current scroll and listens for "Tap on target"
 * messages. OnDisable destroys the dots and unsubscribes, so each enable rebuilds them. Page
 * positions are percentages of the scroll range, which is content length minus visible length.
 * SetPage and UpdatePagination turn such a percentage into a 0–1 value and animate the area there
 * over 0.3 seconds. A dot's child named "active" marks the current page, and ScrollPagination
 * reads that marker.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds one page dot per scrollLengthPerItem of scroll range, plus one. Tapping a dot or turning the wheel moves
/// the scroll area, and releasing elsewhere snaps to the nearest page.
/// </summary>
public class PaginationController : MonoBehaviour
{
    public tk2dUIScrollableArea targetScrollArea;

    public Transform paginationCenter;

    public GameObject paginationPrefab;

    public float paginationStep;

    public float scrollLengthPerItem;
    public List<GameObject> paginationObjects;

    private float tempPageIndex;

    /// <summary>
    /// Current scroll value times 100, compared with page percentages.
    /// </summary>
    private float stepInPercents;

    /// <summary>
    /// Half a page in percent, used as the tolerance around each page position.
    /// </summary>
    private float plusMinus;

    private float pagePosInPercents;

    /// <summary>
    /// Only the sign of the product is used by ScrollPagination, so a negative value reverses the
    /// wheel.
    /// </summary>
    public float wheelSpeed = 1f;

    void OnEnable()
    {
        SetPagination();
        UpdatePagination();
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        for (var i = 0; i < paginationObjects.Count; i++)
        {
            Destroy(paginationObjects[i]);
        }
        paginationObjects.Clear();
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    void CheckTap(GameObject go)
    {
        // Taps on objects that are not this controller's dots are ignored.
        if (paginationObjects.Exists(t => t == go))
        {
            SetPage(go);
        }
    }

    void SetPage(GameObject g)
    {
        // With a single dot there is nowhere to scroll, so it is only marked.
        if (paginationObjects.Count == 1)
        {
            paginationObjects[0].transform.FindChild("active").gameObject.SetActive(true);
        }
        else
        {
            var destinationPos = 0f;

            for (var i = 0; i < paginationObjects.Count; i ++)
            {
                if (g == paginationObjects[i])
                {
                    // With a range of 600 and items of 200, dot 2 gives 200*2/6 = 66.67 percent
                    // and a destination of 0.667.
                    pagePosInPercents = scrollLengthPerItem * i / ((targetScrollArea.ContentLength - targetScrollArea.VisibleAreaLength) / 100);
                    destinationPos = pagePosInPercents / 100;
                    paginationObjects[i].transform.FindChild("active").gameObject.SetActive(true);
                }
                else
                {
                    paginationObjects[i].transform.FindChild("active").gameObject.SetActive(false);
                }
            }

            Coroutiner.StartCoroutine(Utils.MoveScrollArea(targetScrollArea, targetScrollArea.Value, destinationPos, 0.3f, 0f, null,
                true));
        }
    }

    void SetPagination()
    {
        // Rounded: content 1000, visible 400 and item 200 give a range of 600 and 4 dots.
        var pagCount = Mathf.RoundToInt(Mathf.Max(0f, targetScrollArea.ContentLength - targetScrollArea.VisibleAreaLength) / scrollLengthPerItem) + 1;

        var temp = 0f;

        // Centres the row on paginationCenter: three dots with step 10 sit at -10, 0 and 10, and
        // four sit at -15, -5, 5 and 15.
        if (pagCount % 2 != 0)
        {
            temp = -((pagCount - 1) / 2 * paginationStep);
        }
        else
        {
            temp = -(((pagCount - 2) / 2 * paginationStep) + paginationStep / 2);
        }
        
        for (var i = 0; i < pagCount; i++)
        {
            var pagination = (GameObject)Instantiate(paginationPrefab);
            pagination.transform.parent = paginationCenter;
            pagination.transform.localPosition = new Vector3(temp + i*paginationStep, 0f, 0f);
            pagination.transform.localScale = Vector3.one;
            paginationObjects.Add(pagination);
        }
    }

    void ScrollPagination(float direction)
    {
        // When no dot is marked, Find returns null, nothing matches below and the wheel does
        // nothing.
        var curr = paginationObjects.Find(t => t.transform.FindChild("active").gameObject.activeSelf);

        // Moves at most one page per call, so a wheel held over several frames moves one page per
        // frame.
        for (var i = 0; i < paginationObjects.Count; i++)
        {
            if (paginationObjects[i] == curr)
            {
                if (i > 0 &&
                    direction < 0)
                {
                    SetPage(paginationObjects[i - 1]);
                }
                else if (direction > 0 &&
                    i + 1 < paginationObjects.Count)
                {
                    SetPage(paginationObjects[i + 1]);
                }
            }
        }
    }

    void Update()
    {
        // A mouse release off every dot snaps to the nearest page, while a release on a dot is
        // left to the tap handler. On other frames the wheel is read only while a layer 14 ray
        // within 1000 units hits the scroll area's own collider.
        if (Input.GetMouseButtonUp(0) && !paginationObjects.Contains(Utils.CheckTapOnLayers()))
        {
            UpdatePagination();
        }
        else
        {
            RaycastHit hit;

            var ray = GlobalVars.Instance.GUICamera.ScreenPointToRay(Input.mousePosition);
            var layerMask = 1 << 14;
            if (Physics.Raycast(ray, out hit, 1000, layerMask))
            {
                if (hit.collider.gameObject == targetScrollArea.gameObject)
                {
                    var direction = Input.GetAxis("Mouse ScrollWheel");

                    ScrollPagination(direction * wheelSpeed);
                }
            }
        }
    }

    private void UpdatePagination()
    {
        if (paginationObjects.Count == 1)
        {
            paginationObjects[0].transform.FindChild("active").gameObject.SetActive(true);
        }
        else
        {
            stepInPercents = targetScrollArea.Value * 100;
            // With a range of 600 and items of 200, the window is 16.67 percent, so a value of 0.6
            // (60) lies inside dot 2's window around 66.67 and snaps to 0.667. A value exactly on
            // a window edge matches no dot, leaving temp at 0 and scrolling to the start.
            plusMinus = scrollLengthPerItem / ((targetScrollArea.ContentLength - targetScrollArea.VisibleAreaLength) / 100) / 2;
            var temp = 0f;

            for (var i = 0; i < paginationObjects.Count; i++)
            {
                pagePosInPercents = scrollLengthPerItem * i / ((targetScrollArea.ContentLength - targetScrollArea.VisibleAreaLength) / 100);
                if (pagePosInPercents - plusMinus < stepInPercents && stepInPercents < pagePosInPercents + plusMinus)
                {
                    paginationObjects[i].transform.FindChild("active").gameObject.SetActive(true);
                    temp = pagePosInPercents / 100;
                }
                else
                {
                    paginationObjects[i].transform.FindChild("active").gameObject.SetActive(false);
                }
            }

            Coroutiner.StartCoroutine(Utils.MoveScrollArea(targetScrollArea, targetScrollArea.Value, temp, 0.3f, 0f, null,
                true));
        }
    }
}
