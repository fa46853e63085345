/*
 * Awake copies the four office-level arrays set in the inspector into the matching GlobalVars
 * fields, so other components can read them from there.
 */
using UnityEngine;

public class SWOfficeWorklist : MonoBehaviour 
{
    public OfficeLevels[] scriptersWorklist;
    public OfficeLevels[] hangarWorklist;
    public OfficeLevels[] postProdWorklist;
    public OfficeLevels[] producersWorklist;

    void Awake()
    {
        GlobalVars.Instance.scriptersWorklist = scriptersWorklist;
        GlobalVars.Instance.hangarWorklist = hangarWorklist;
        GlobalVars.Instance.postProdWorklist = postProdWorklist;
        GlobalVars.Instance.producersWorklist = producersWorklist;
    }

    void Update()
    {
    }
}
