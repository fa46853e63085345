using UnityEngine;

public class PopUpFinishResearch : PopUpBase
{
    public GameObject ExitButton;
    public GameObject OkButton;
    public tk2dTextMesh ResearchNameText;
    public tk2dTextMesh ResearchDescriptionText;
    public tk2dSprite ResearchCardImage;

    protected override void CheckTap(GameObject go)
    {
        // A tap on the popup body closes it too, not only the two buttons.
        if (go == ExitButton || go == OkButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }

    public void ShowMenu(int cardId)
    {
        base.ShowMenu();
        // Every asset and text key is built from the card id. Card 7 uses "researchCard7",
        // "menu_research_id7" and "menu_research_id7_description".
        // Crew training cards have no art of their own (ResourceInfoDefiner holds none): the menu
        // keeps its image for them.
        if (GlobalVars.Instance.researchedCardIdsDictionary[cardId] != ResearchCardsType.CrewTraining)
        {
            ResearchCardImage.SetSprite(ResourceInfoDefiner.GetResourceName("researchCard" + cardId));
        }
        ResearchDescriptionText.text = Utils.FindTextInLocKit("menu_research_id" + cardId + "_description", 0);
        ResearchNameText.text = Utils.FindTextInLocKit("menu_research_id" + cardId, 0);
    }
}
