/*
 * Swaps this street block's tk2d sprite to match the main office level whenever a "Check building
 * upgrade availability" message is broadcast.
 */
using UnityEngine;

public class StreetPartSwitcher : MonoBehaviour {

    [System.Serializable]
    public class StreetSpriteRequirements
    {
        public int minValue;
        public int maxValue;
        public string spriteName;
    }

    public StreetSpriteRequirements[] requirements;

    void OnEnable()
    {
        Messenger.AddListener("Check building upgrade availability", SetSprite);
    }

    public void OnDestroy()
    {
        Messenger.RemoveListener("Check building upgrade availability", SetSprite);
    }

    void SetSprite()
    {
        tk2dSprite streetBlockSprite = GetComponent<tk2dSprite>();


        // Ranges are inclusive. If several entries match, each one sets the sprite in turn, so the
        // last match in the array stays shown. If none match, the sprite is left unchanged.
        foreach (StreetSpriteRequirements requirement in requirements)
        {
            if (requirement.minValue <= GlobalVars.Instance.MainOfficeLevel
                && requirement.maxValue >= GlobalVars.Instance.MainOfficeLevel)
            {
                streetBlockSprite.SetSprite(requirement.spriteName);
            }
        }

    }
	
}
