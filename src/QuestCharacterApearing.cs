/*
 * Fades the sprite in from transparent white and grows it from scale 1 to 1.1 each time it is
 * enabled.
 */
using System.Collections;
using UnityEngine;

public class QuestCharacterApearing : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine(Animate());
	}

	private IEnumerator Animate()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();

		Color32 from = Color.white;
		from.a = 0;

		Color32 to = Color.white;

		float t = 0f;

		// Lerp clamps t at 1, so the last tenth of a second holds full opacity and scale.
		while (t < 1.1f)
		{
			sprite.color = Color32.Lerp(from, to, t);

			transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1.1f), t);

			t += Time.deltaTime;
			yield return 0;
		}

		yield break;
	}

	private void OnApplicationQuit()
	{
		StopAllCoroutines();
	}
}
