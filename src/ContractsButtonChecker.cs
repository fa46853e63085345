/*
 * On each enable, picks the button caption key and tap state from whether contracts are allowed:
 * contracts caption with tapping on, otherwise the unavailable caption with tapping off.
 */
using UnityEngine;

public class ContractsButtonChecker : MonoBehaviour
{

    public GetTextFromFile TextFromFile;
    public TapOnElement TapOnElement;

	
	void OnEnable ()
	{
	    if (QuestManager.Instance.CanDoContracts())
	    {
            TextFromFile.caption = "menu_building_contracts_btn";
	        TextFromFile.UpdateText();
            TapOnElement.SetActiveTo(true);
	    }
	    else
        {
            TextFromFile.caption = "menu_building_contractunavailable_btn";
            TextFromFile.UpdateText();
            TapOnElement.SetActiveTo(false);
	    }
	}
}
