using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The achievements tab of the achievements window: one plane per achievement of the balance,
/// those with a reward waiting first. Taking a reward sorts the list again.
/// </summary>
public class AchievementsPanel : MonoBehaviour
{
    // AchievementPlane is internal, so the prefab field cannot be public.
    [SerializeField]
    private AchievementPlane achievementPlanePrefab;
    public Transform planesParent;
    public tk2dUIScrollableArea scrollArea;

    private const float PlaneHeight = 180f;

    private readonly List<AchievementPlane> _planes = new List<AchievementPlane>();

    public void ShowMenu()
    {
        gameObject.SetActive(true);
        List<AchievementType> types = GlobalVars.Instance.achievementBalanceParams.Select(t => t.AchievementType).Distinct().ToList();
        while (_planes.Count < types.Count)
        {
            AchievementPlane plane = Instantiate(achievementPlanePrefab);
            plane.transform.parent = planesParent;
            plane.transform.localScale = Vector3.one;
            plane.gameObject.SetActive(true);
            _planes.Add(plane);
        }
        while (_planes.Count > types.Count)
        {
            Destroy(_planes[_planes.Count - 1].gameObject);
            _planes.RemoveAt(_planes.Count - 1);
        }
        for (int i = 0; i < types.Count; i++)
        {
            _planes[i].SetParams(types[i], SortPlanes);
        }
        SortPlanes();
    }

    public void CloseMenu()
    {
        gameObject.SetActive(false);
    }

    private void SortPlanes()
    {
        List<AchievementPlane> sorted = _planes.OrderByDescending(t => t.IsCurrentRewardAvailable).ThenBy(t => (int)t.AchievementType).ToList();
        for (int i = 0; i < sorted.Count; i++)
        {
            sorted[i].transform.localPosition = new Vector3(0f, -PlaneHeight * i, -1f);
        }
        scrollArea.ContentLength = PlaneHeight * sorted.Count;
    }
}
