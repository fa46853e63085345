/// <summary>
/// Shows one localized effect line for a scenario event, but only when the passed type matches this
/// component's configured type. The matching branch loads a text template and fills in the value as
/// a percentage. Hide deactivates the object.
/// </summary>
public class ScenarioEventInfoComponent : UnityEngine.MonoBehaviour
{
	public tk2dTextMesh Text;

	public ScenarioEventRandomType ScenarioEventRandomType;
	
	public void SetParams(ScenarioEventRandomType type, int value = 0)
	{
		// A mismatched type returns before activation, so many components can get the same call
		// and only the matching one appears.
		if (ScenarioEventRandomType != type)
			return;

		gameObject.SetActive(true);
		
		if (type == ScenarioEventRandomType.RevenueBoost)
		{
			Text.text = Utils.FindTextInLocKit("random_script_effects_revenue", 0);

			// With value 15, the placeholder becomes "15%". Types with no branch activate the
			// object but leave its text unchanged.
			Text.text = Text.text.Replace("%revenueBoostPercent%", value + "%");
		}
		
		if (type == ScenarioEventRandomType.MovieMagicBoost)
		{
			Text.text = Utils.FindTextInLocKit("random_script_effects_mm", 0);

			Text.text = Text.text.Replace("%mmBoostPercent%", value + "%");
		}
		
		if (type == ScenarioEventRandomType.FamePoints)
		{
			Text.text = Utils.FindTextInLocKit("random_script_effects_fame", 0);

			Text.text = Text.text.Replace("%famePointsBoostPercent%", value + "%");
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
