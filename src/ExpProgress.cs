/*
 * Every frame, fills the bar with the player's experience over the next-level threshold: 250 of
 * 1000 gives 25 percent, a value of 0.25.
 */
using UnityEngine;

public class ExpProgress : MonoBehaviour
{
    public tk2dUIProgressBar progressBar;

    public int temp;

    void Start()
    {

    }

    void Update()
    {
        ChangeProgress();
    }

    float ProgressInPercents()
    {
        float inPercents = ((int)GlobalVars.Instance.exp / ((int)GlobalVars.Instance.nextLvlExp / 100f));
        return inPercents;
    }

    void ChangeProgress()
    {
        progressBar.Value = ProgressInPercents() / 100;
    }
}
