using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tutorial quest: a list of steps shown one after another. A step waits for a tap on its
/// target (or on its bubble for a plain message); place-building and reward steps wait until game
/// code calls MakeStep. After the last step the tutorial controller is told the quest is complete.
/// </summary>
public class TutorialQuestController : MonoBehaviour
{
    public List<TutorialStep> tutorialSteps = new List<TutorialStep>();
    public int currStepIndex;

    private readonly Dictionary<GameObject, int> _savedLayers = new Dictionary<GameObject, int>();

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void StartQuest()
    {
        enabled = true;
        gameObject.SetActive(true);
        foreach (TutorialStep step in tutorialSteps)
        {
            step.stepObj.SetActive(false);
        }
        currStepIndex = 0;
        ShowStep();
    }

    /// <summary>
    /// Ends the current step and shows the next one; after the last step the quest is complete.
    /// </summary>
    public void MakeStep()
    {
        if (currStepIndex < tutorialSteps.Count)
        {
            tutorialSteps[currStepIndex].stepObj.SetActive(false);
        }
        RestoreLayers();
        currStepIndex++;

        if (currStepIndex >= tutorialSteps.Count)
        {
            GameUIManager.tutorialController.QuestIsComplete(this);
            return;
        }
        ShowStep();
    }

    private void ShowStep()
    {
        if (currStepIndex >= tutorialSteps.Count)
        {
            return;
        }

        TutorialStep step = tutorialSteps[currStepIndex];
        step.stepObj.SetActive(true);

        // The step's targets are moved to the quest's layer, so the tutorial cameras draw them
        // over the shadow.
        var toSwitch = new List<GameObject>(step.manyObjectToSwitchLayer);
        if (step.objToTap != null)
        {
            toSwitch.Add(step.objToTap);
        }
        foreach (GameObject go in toSwitch)
        {
            if (go != null && !_savedLayers.ContainsKey(go))
            {
                _savedLayers.Add(go, go.layer);
                Utils.SetLayer(go, gameObject.layer);
            }
        }
    }

    private void RestoreLayers()
    {
        foreach (KeyValuePair<GameObject, int> saved in _savedLayers)
        {
            if (saved.Key != null)
            {
                Utils.SetLayer(saved.Key, saved.Value);
            }
        }
        _savedLayers.Clear();
    }

    private void CheckTap(GameObject go)
    {
        if (!enabled || currStepIndex >= tutorialSteps.Count)
        {
            return;
        }

        TutorialStep step = tutorialSteps[currStepIndex];
        switch (step.type)
        {
            case TutorialStepTypes.justMessage:
                if (go == step.stepObj || go == gameObject)
                {
                    MakeStep();
                }
                break;
            case TutorialStepTypes.tapOnElement:
                if ((step.objToTap != null && go == step.objToTap) || step.manyObjectsToTap.Contains(go))
                {
                    MakeStep();
                }
                break;
        }
    }
}

/// <summary>
/// One step of a tutorial quest: its bubble, what it waits for and the objects it lifts over the
/// tutorial shadow.
/// </summary>
[Serializable]
public class TutorialStep
{
    public TutorialStepTypes type;
    public GameObject stepObj;
    public GameObject objToTap;
    public List<GameObject> manyObjectsToTap = new List<GameObject>();
    public List<GameObject> manyObjectToSwitchLayer = new List<GameObject>();
}
