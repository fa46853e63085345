/*
 * Tapping this object adds count to the money balance when isCoins is set, or to the stars
 * otherwise.
 */
using UnityEngine;

public class GetInvestmentPlane : MonoBehaviour
{
	public int count;
	public bool isCoins;

	void OnEnable()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}

	void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}

	void CheckTap(GameObject g)
	{
        // Each tap grants count again, and the component never removes itself.
        if (g == gameObject)
        {
            if (isCoins)
            {
                Utils.ChangeMoney(count);
            }
            else
            {
                Utils.ChangeStars(count);
            }
        }
	}
}
