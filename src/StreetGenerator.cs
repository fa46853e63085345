// The game's StreetGenerator (scene component): the studio street. It builds nothing visual; it moves the
// street's borders and expand buttons out by the bought expansions and says when that is done.
using UnityEngine;

public class StreetGenerator : MonoBehaviour
{
    public GameObject leftBorder;
    public GameObject rightBorder;
    public GameObject leftButton;
    public GameObject rightButton;
    // The expand menu the buttons open.
    public GameObject menuObject;
    public ArrowJumping leftArrow;
    public ArrowJumping rightArrow;
    // Width of one bought street part.
    public float partWidth;

    public bool DataLoaded { get; private set; }

    private float _leftBorderX;
    private float _rightBorderX;
    private float _leftButtonX;
    private float _rightButtonX;
    private int _leftParts = -1;
    private int _rightParts = -1;

    void Start()
    {
        _leftBorderX = leftBorder.transform.localPosition.x;
        _rightBorderX = rightBorder.transform.localPosition.x;
        _leftButtonX = leftButton.transform.localPosition.x;
        _rightButtonX = rightButton.transform.localPosition.x;
    }

    /// <summary>
    /// Re-places the borders and buttons whenever the expansion counts change (the first frame too,
    /// after which DataLoaded is true). Left parts extend to negative x, right parts to positive x.
    /// </summary>
    void Update()
    {
        int left = GlobalVars.Instance.leftSideExpanded;
        int right = GlobalVars.Instance.rightSideExpanded;
        if (DataLoaded && left == _leftParts && right == _rightParts)
        {
            return;
        }
        _leftParts = left;
        _rightParts = right;

        SetX(leftBorder, _leftBorderX - left * partWidth);
        SetX(leftButton, _leftButtonX - left * partWidth);
        SetX(rightBorder, _rightBorderX + right * partWidth);
        SetX(rightButton, _rightButtonX + right * partWidth);
        DataLoaded = true;
    }

    public void ShowArrow(bool left)
    {
        Utils.ShowHelpArrow(left ? leftArrow : rightArrow, true);
    }

    private static void SetX(GameObject target, float x)
    {
        Vector3 position = target.transform.localPosition;
        target.transform.localPosition = new Vector3(x, position.y, position.z);
    }
}
