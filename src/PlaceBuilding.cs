using System.Linq;
using UnityEngine;

/// <summary>
/// Placing a building bought in the shop: the type's preview follows the pointer along the street
/// (green where the ground is free, red over another building). The accept button pays and puts the
/// building there, which starts its construction; the cancel button puts the preview away.
/// </summary>
public class PlaceBuilding : MonoBehaviour
{
    public BuildingsBuffer buildingsBuffer;
    public GameObject acceptButton;
    public GameObject cancelButton;

    /// <summary>
    /// True while the preview overlaps no other building.
    /// </summary>
    public bool canPlaceHere;

    private BuildingType _type;
    private int _time;
    private int _workers;
    private int _price;
    private int _level;
    private bool _free;
    private GameObject _preview;

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    /// <summary>
    /// Shows the preview of a building of type at the centre of the view; level is the level it
    /// will have when built. A free building is not charged.
    /// </summary>
    public void SetParams(BuildingType type, int time, int workers, int price, bool free, int level)
    {
        ReleasePreview();
        _type = type;
        _time = time;
        _workers = workers;
        _price = price;
        _free = free;
        _level = level;

        if (Camera.main != null)
        {
            transform.position = new Vector3(Camera.main.transform.position.x, transform.position.y, transform.position.z);
        }
        _preview = buildingsBuffer.GetPreview(type);
        if (_preview != null)
        {
            _preview.transform.parent = transform;
            _preview.transform.localPosition = Vector3.zero;
            _preview.SetActive(true);
        }
        gameObject.SetActive(true);
        GlobalVars.Instance.cameraStates = CameraStates.replaceBuilding;
    }

    void Update()
    {
        if (Input.GetMouseButton(0) && Camera.main != null)
        {
            float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }
        canPlaceHere = _preview != null && !_preview.GetComponentsInChildren<BuildSlotController>().Any(t => t.red.enabled);
    }

    private void CheckTap(GameObject go)
    {
        if (go == acceptButton)
        {
            Place();
        }
        else if (go == cancelButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Close();
        }
    }

    private void Place()
    {
        if (!canPlaceHere || (!_free && !Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(_price, acceptButton)))
        {
            return;
        }

        GameObject building = buildingsBuffer.GetParent(_type);
        if (building == null)
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "Build start");
        if (!_free)
        {
            Utils.ChangeMoney(-_price);
        }

        building.transform.parent = buildingsBuffer.transform.parent;
        building.transform.position = new Vector3(_preview.transform.position.x, building.transform.position.y, building.transform.position.z);
        building.SetActive(true);

        Construct construct = building.GetComponent<Construct>();
        construct.type = _type;
        construct.Id = NewSaveManager.GetId();
        construct.buildingLvl = _level - 1;
        if (!GlobalVars.Instance.allConstructs.Contains(construct))
        {
            GlobalVars.Instance.allConstructs.Add(construct);
        }
        construct.StartBuildNewOffice(_time, _workers, _price, _time, 0);

        Close();

        // A tutorial step that waits for a building to be placed goes on now.
        TutorialQuestController quest = GameUIManager.tutorialController.currentTutorialQuest;
        if (GameUIManager.tutorialController.gameObject.activeInHierarchy && quest != null && quest.currStepIndex < quest.tutorialSteps.Count &&
            quest.tutorialSteps[quest.currStepIndex].type == TutorialStepTypes.placeBuild)
        {
            quest.MakeStep();
        }
    }

    private void Close()
    {
        ReleasePreview();
        gameObject.SetActive(false);
        GlobalVars.Instance.cameraStates = CameraStates.normal;
    }

    private void ReleasePreview()
    {
        if (_preview != null)
        {
            buildingsBuffer.AddPreview(_type, _preview);
            _preview = null;
        }
    }
}
