/// <summary>
/// A research card contract with an effect, id and type, plus card type and state enums.
/// </summary>
public interface IResearchCardEffect
{
    void SetEffect();

    int CardId { get; }

    ResearchCardsType ResearchType { get; }
}

public enum ResearchCardsType { Vfx, Map, CrewTraining, Special }

public enum ResearchCardState { Closed, Opened, Used }
