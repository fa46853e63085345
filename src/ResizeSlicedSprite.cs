/*
 * Sizes a sliced background sprite to fit a text mesh, and hides it together with its optional
 * collider when the text is empty or inactive. Awake sets the first size from the text renderer's
 * world bounds plus padding, scaled by base height over screen height. Update toggles visibility
 * every frame and, when the screen size differs from _currScreen, recomputes the size through
 * GetSize, or sets it to zero when check is set.
 */
using UnityEngine;

public class ResizeSlicedSprite : MonoBehaviour
{
    private MeshRenderer _meshRenderer;
    private BoxCollider _boxCollider;
    public float verticalAdd;
    public float horizontalAdd;
    public tk2dTextMesh target;
    private tk2dSlicedSprite sprite;
    private Vector2 _currScreen;
    public bool check;

    private void Awake()
    {
        if (target == null)
        {
            target = transform.GetComponentInChildren<tk2dTextMesh>();
        }
        sprite = GetComponent<tk2dSlicedSprite>();
        _meshRenderer = GetComponent<MeshRenderer>();
        _boxCollider = GetComponent<BoxCollider>();

        //костыль
        if (verticalAdd == 30)
        {
            verticalAdd += 30;
        }

        Bounds size = target.GetComponent<Renderer>().bounds;
        float x = Screen.height;
        x = Utils.GetBaseHeight() / x;
        // Example: text bounds 50 wide, horizontalAdd 10, and a base height of half the screen
        // height give x = 0.5 and a width of (50 + 10) * 2 * 0.5 = 60.
        sprite.dimensions = new Vector2((size.max.x - size.min.x + horizontalAdd) * 2 * x, (size.max.y - size.min.y + verticalAdd) * 2 * x);
    }

    private void Foo2()
    {

    }

    private void Update()
    {
        if (target == null) return;

        // Both the renderer and the collider follow the text's visibility, so an empty label
        // neither draws nor catches taps. The collider is optional.
        if (string.IsNullOrEmpty(target.text) || !target.gameObject.activeInHierarchy)
        {
            _meshRenderer.enabled = false;
            if (_boxCollider != null)
            {
                _boxCollider.enabled = false;
            }
            
        }
        else
        {
            if (!_meshRenderer.enabled)
            {
                _meshRenderer.enabled = true;
                if (_boxCollider != null)
                {
                    _boxCollider.enabled = true;
                }
            }
        }

        if (_currScreen.x == Screen.width && _currScreen.y == Screen.height) return;

        if (!check)
        {
            sprite.dimensions = new Vector2(GetSize().x, GetSize().y);
        }
        else
        {
            sprite.dimensions = new Vector2();
        }
    }

    /// <summary>
    /// The text extent is multiplied by the scale ratio while the padding is divided by it. The x
    /// size uses the height ratio and the y size uses the width ratio. Example with a ratio of 0.5,
    /// text 50 wide and horizontalAdd 10: 50 * 2 * 0.5 + 10 * 2 / 0.5 = 90.
    /// </summary>
    private Vector2 GetSize()
    {
        Bounds size = target.GetComponent<Renderer>().bounds;
        float y = Screen.height, x = Screen.width;
        y = Utils.GetBaseHeight() / y;
        x = 1.0f * Utils.GetBaseWidth() / x;
        return new Vector2
        {
            x = (size.max.x - size.min.x) * 2 * y + horizontalAdd * 2 / y,
            y = (size.max.y - size.min.y) * 2 * x + verticalAdd * 2 / x
        };
    }
}
