/*
 * SetMenu stores the contracter, contract and hangar, fills the texts from the contract and then
 * lists the crew. The same fields are read later by FillStaff, GetSkill and StartContract. A tap
 * on a crew plane hands that plane's staff to StartContract, which gives the contract to the
 * hangar, marks the contracter and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Takes a contracter's shooting contract in a hangar: shows what it asks for (a crew member of a
/// type with at least a skill value in a genre), its rewards and time, and the free crew members
/// who qualify. Tapping one sends them to the hangar for the contract.
/// </summary>
public class PopUpHangarContracts : PopUpBase
{
    public GameObject ExitButton;
    public tk2dTextMesh GoalText;
    public ProgressBarStars RequiredSkillStars;
    public tk2dTextMesh MoneyText;
    public tk2dTextMesh MovieMagicText;
    public tk2dTextMesh TimeText;
    public UniversalMiniPlane StaffPlanePrefab;
    public Transform StaffPlanesParent;
    public tk2dUIScrollableArea StaffScrollArea;
    public GameObject NoStaffInfo;

    private const float PlaneWidth = 226f;

    private Contracter _contracter;
    private HangarContractParamsData _contract;
    private FilmMaking _hangar;
    private readonly List<UniversalMiniPlane> _planes = new List<UniversalMiniPlane>();

    public void SetMenu(Contracter contracter, HangarContractParamsData contract, FilmMaking hangar)
    {
        _contracter = contracter;
        _contract = contract;
        _hangar = hangar;
        ShowMenu();

        // The localized goal text holds the %charcontype% and %genre% placeholders; the genre key
        // is "global_genres_" plus the enum name in lower case.
        GoalText.text = Utils.FindTextInLocKit("menu_contract_h_name")
            .Replace("%charcontype%", Utils.FindTextInLocKit(StaffTypeTextKey(contract.staffType)))
            .Replace("%genre%", Utils.FindTextInLocKit("global_genres_" + contract.genre.ToString().ToLower()));
        // currVal is a float, and the cast drops its fraction for the stars, while FillStaff
        // compares against the full value: with 3.5 the window shows 3 stars, but a skill of 3 is
        // left out and 4 is the lowest listed.
        RequiredSkillStars.SetStars((int)contract.currVal);
        MoneyText.text = Helper.GetCostView((int)contract.rewardHardCurrency);
        MovieMagicText.text = Helper.GetCostView((int)contract.rewardMM);
        TimeText.text = Utils.FormatIntToUsualTimeString((int)contract.hardContractTime, 2);
        FillStaff();
    }

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            return;
        }
        // The tap may land on the plane itself or on one of its direct children; deeper children
        // do not match.
        UniversalMiniPlane plane = _planes.FirstOrDefault(p => p.gameObject == go || (go.transform.parent != null && p.transform == go.transform.parent));
        if (plane != null)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            StartContract(plane.staff);
        }
    }

    private void StartContract(FilmStaff staff)
    {
        // The window closes first; the contract starts in the hangar, the contracter is marked,
        // and the save comes last so it holds both changes.
        CloseMenu();
        _hangar.StartContract(_contracter, staff);
        _contracter.ContractInProcess();
        NewSaveManager.SaveGameInfosByEvents(false);
    }

    private void FillStaff()
    {
        // The old planes are destroyed so that reopening for another contract does not stack
        // lists.
        foreach (UniversalMiniPlane plane in _planes)
        {
            Destroy(plane.gameObject);
        }
        _planes.Clear();

        foreach (PersonController person in GlobalVars.Instance.allStaff)
        {
            FilmStaff staff = person.GetComponent<FilmStaff>();
            // Crew qualify only with a FilmStaff, the contract's type, not busy and at least the
            // required skill.
            if (staff == null || staff.Type != _contract.staffType || staff.IsCharacterBusy || GetSkill(staff) < _contract.currVal)
            {
                continue;
            }
            UniversalMiniPlane plane = Instantiate(StaffPlanePrefab);
            plane.transform.parent = StaffPlanesParent;
            plane.transform.localScale = Vector3.one;
            // Each plane goes right of the last: the third sits at x = 226 * 2 = 452.
            plane.transform.localPosition = new Vector3(PlaneWidth * _planes.Count, 0f, -1f);
            plane.gameObject.SetActive(true);
            plane.SetParamsForCasting(staff, _contract.genre, new List<FilmGenres>());
            _planes.Add(plane);
        }
        NoStaffInfo.SetActive(_planes.Count == 0);
        StaffScrollArea.ContentLength = PlaneWidth * _planes.Count;
    }

    private static string StaffTypeTextKey(CharacterType type)
    {
        switch (type)
        {
            case CharacterType.actor:
                return "global_chartype_actor";
            case CharacterType.director:
                return "global_chartype_dir";
            case CharacterType.cameraman:
                return "global_chartype_camera";
            default:
                // Other types get an empty key, so their name part comes from looking up an empty
                // key.
                return string.Empty;
        }
    }

    /// <summary>VFX staff count their visuals, the others their main skill in the contract's genre.</summary>
    private int GetSkill(FilmStaff staff)
    {
        if (staff.Type == CharacterType.postProdWorker)
        {
            return staff.visuals;
        }
        // Staff with no skill entry for the genre count 0 and fail any positive requirement.
        StaffSkills skill = staff.mainSkill.FirstOrDefault(t => t.genre == _contract.genre);
        return skill != null ? (int)skill.skill : 0;
    }
}
