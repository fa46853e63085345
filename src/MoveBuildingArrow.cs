/*
 * Shows a step-by-step arrow: StartMovingAnimation enables the arrow and the image for part 1 to
 * 4, and part -1 hides it through StopAnimation.
 */
using UnityEngine;

public class MoveBuildingArrow : MonoBehaviour
{
    public GameObject FirstStepImage;
    public GameObject SecondStepImage;
    public GameObject ThirdStepImage;
    public GameObject FourthStepImage;

    public void StartMovingAnimation(int partNumber)
    {
        gameObject.SetActive(true);
        // Images from earlier calls are not switched off here, so parts shown in sequence stay
        // visible together; numbers other than 1 to 4 and -1 only enable the arrow.
        if (partNumber == 1)
        {
            FirstStepImage.SetActive(true);
        }
        if (partNumber == 2)
        {
            SecondStepImage.SetActive(true);
        }
        if (partNumber == 3)
        {
            ThirdStepImage.SetActive(true);
        }
        if (partNumber == 4)
        {
            FourthStepImage.SetActive(true);
        }
        if (partNumber == -1)
        {
            StopAnimation();
        }
    }

    public void StopAnimation()
    {
        gameObject.SetActive(false);
        SecondStepImage.SetActive(false);
        ThirdStepImage.SetActive(false);
        FourthStepImage.SetActive(false);
    }
}
