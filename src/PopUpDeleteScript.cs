/*
 * Asks to confirm deleting a scenario. SetParams stores the scenario and shows the popup; tapping
 * delete removes it from the inventory, destroys its object and saves. Closing, or tapping an
 * object named "shadow", returns to the movie hub.
 */
using UnityEngine;

public class PopUpDeleteScript : MonoBehaviour 
{
    public GameObject buttonDelete;
    public GameObject buttonClose;

    Scenario scenario;
    
    void Start () 
    {

    }   

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }
    
    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }
         
    void CheckTap(GameObject go)
    {
        if (go == buttonClose || go.name == "shadow")
        {
            gameObject.SetActive(false);
            GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
            return;
        }
    
        if (go == buttonDelete)
        {
            GlobalVars.Instance.inventory.RemoveItem(scenario);
            // The inventory entry is removed before its object is destroyed.
            Destroy(scenario.gameObject);
            gameObject.SetActive(false);
            GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
            NewSaveManager.SaveGameInfosByEvents(false);
            return;
        }
    }
    
    public void SetParams(Scenario script)
    {
        gameObject.SetActive(true);
        scenario = script;
    }
}
