/*
 * Xunit tests that drive the research lab through simulated taps and check both the live game
 * state and the save held by the test server. Each test opens a GameRun, seeds the server's save
 * with a lab through StudioWithLab, and then plays menus by broadcasting tap messages and running
 * frames. State is read from GlobalVars.Instance, and saved state is polled through SavedGame,
 * which keeps a static parsed copy of the server's save text. The same cache, Time.timeScale and
 * the game singletons are shared by every test in the class.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xunit collection run one after another, which the shared GlobalVars.Instance,
/// Time.timeScale, Messenger listeners and static save cache rely on.
/// </summary>
[Collection("Game")]
public class ResearchTests
{
    [Fact]
    public void ResearchingACardChargesMovieMagicAndRunsTheLabTimer()
    {
        using (var run = new GameRun())
        {
            ResearchLabStage lab = StudioWithLab(run, 1);
            PopUpResearchLab popUp = GlobalVars.Instance.popUpResearchLab;
            // The balance is taken before any tap so the charge can be asserted as a difference
            // later.
            int movieMagic = GlobalVars.Instance.movieMagic;

            Tap(run, lab.gameObject);
            Assert.True(popUp.gameObject.activeSelf);
            Assert.True(popUp.Main.activeSelf);
            Tap(run, popUp.CrewTrainingCard);
            Assert.True(popUp.Crew.activeSelf);
            // Card searches inactive children too, so the card is found by its CardId even before
            // its page is shown.
            CrewTrainingCardInfo card = Card<CrewTrainingCardInfo>(popUp.CrewCardsParent, 10);
            Assert.True(card.gameObject.activeSelf);
            Tap(run, card.gameObject);
            Assert.True(card.Selected.activeSelf);
            Assert.True(popUp.CrewTrainingAcceptButton.activeSelf);
            // The price shown before accepting is the same amount asserted as charged after the
            // popup closes.
            Assert.Equal("40", popUp.CrewTrainingMovieMagicText.text);
            Tap(run, popUp.CrewTrainingAcceptButton);

            Assert.False(popUp.gameObject.activeSelf);
            Assert.Equal(movieMagic - 40, (int)GlobalVars.Instance.movieMagic);
            Assert.True(lab.isBusy);
            Assert.True(lab.timer.activeSelf);
            // A range is used, not an exact value, because frames have already run since the
            // accept tap.
            Assert.InRange((float)lab.time, 100f, 120f);
            Assert.False(string.IsNullOrEmpty(lab.timerLeft.text));
            // The save reaches the server only after the game writes it, so the test polls;
            // SavedResearch stays null until the lab's save entry holds a job.
            Assert.True(run.RunUntil(() => SavedResearch(run) != null));
            Assert.Equal(10, SavedResearch(run).CardId);
            Assert.Equal(ResearchCardsType.CrewTraining, SavedResearch(run).Type);
            Assert.Equal(movieMagic - 40, SavedGame(run).Studio.MovieMagic);
        }
    }

    [Fact]
    public void SpeedingUpAResearchPaysPopcornAndShowsTheCheckMark()
    {
        using (var run = new GameRun())
        {
            ResearchLabStage lab = StudioWithLab(run, 1);
            // With the lab busy, tapping it opens the speed-up popup instead of the research menu,
            // as the next asserts check.
            StartResearch(run, lab, 10);
            int popcorn = GlobalVars.Instance.popcorn;
            PopUpSpeedUpEvents speedUp = GlobalVars.Instance.popUpSpeedUpEvents;

            Tap(run, lab.gameObject);
            Assert.True(speedUp.gameObject.activeSelf);
            Assert.False(GlobalVars.Instance.popUpResearchLab.gameObject.activeSelf);
            // Trim makes the comparison ignore whitespace around the price mesh text.
            Assert.Equal("3", speedUp.priceMesh.text.Trim());
            Tap(run, speedUp.speedUpButton);

            Assert.False(speedUp.gameObject.activeSelf);
            Assert.Equal(popcorn - 3, (int)GlobalVars.Instance.popcorn);
            Assert.True(lab.checkMark.activeSelf);
            Assert.False(lab.timer.activeSelf);
            // After paying, the job counts as finished at once: the check mark replaces the timer
            // without waiting.
            Assert.True(lab.IsBusyAndJobIsFinished());
            Assert.True(run.RunUntil(() => SavedGame(run).Studio.Popcorn == popcorn - 3));
        }
    }

    [Fact]
    public void CollectingAResearchAppliesTheCardAndShowsTheFinishMenu()
    {
        using (var run = new GameRun())
        {
            ResearchLabStage lab = StudioWithLab(run, 1);
            StartResearch(run, lab, 10);
            var researched = new List<int>();
            // Collects every card id broadcast under "research"; the listener is removed at the
            // end of the test.
            Messenger<int>.AddListener("research", researched.Add);
            int exp = GlobalVars.Instance.exp;
            int studioLevel = GlobalVars.Instance.studioLvl;

            // The check mark shows only when the timer ends, and collecting is done by tapping it.
            WaitForCheckMark(run, lab.checkMark);
            Tap(run, lab.checkMark);

            Assert.False(lab.isBusy);
            Assert.False(lab.checkMark.activeSelf);
            Assert.Equal(new[] { 10 }, researched);
            // The counter value matches the 5% named in the card's description checked below.
            Assert.Equal(5, GlobalVars.Instance.BoostActors);
            Assert.Equal(ResearchCardsType.CrewTraining, GlobalVars.Instance.researchedCardIdsDictionary[10]);
            PopUpFinishResearch finish = GlobalVars.Instance.popUpFinishResearch;
            Assert.True(finish.gameObject.activeSelf);
            Assert.Equal("Acting Classes", finish.ResearchNameText.text);
            Assert.Equal("Actors gain 5% more experience.", finish.ResearchDescriptionText.text);
            // Two minutes of research give two studio experience, flown in by the finish animation.
            Assert.True(run.RunUntil(() => GlobalVars.Instance.exp == exp + 2 || GlobalVars.Instance.studioLvl > studioLevel));
            Assert.True(run.RunUntil(() => SavedGame(run).ResearchedCards.ContainsKey(10)));
            // Collecting clears the job from the lab's save entry while the card moves to
            // ResearchedCards.
            Assert.Null(SavedResearch(run));
            Assert.Equal(5, SavedGame(run).Counters["BoostActors"]);

            Tap(run, finish.OkButton);
            Assert.False(finish.gameObject.activeSelf);
            Messenger<int>.RemoveListener("research", researched.Add);
        }
    }

    [Fact]
    public void AResearchRunningAtSaveTimeRunsOnAfterALoad()
    {
        using (var run = new GameRun())
        {
            ResearchLabStage lab = StudioWithLab(run, 1);
            StartResearch(run, lab, 10);
            Assert.True(run.RunUntil(() => SavedResearch(run) != null));
            // The saved remaining time becomes the expected value after the reload, with one
            // second of slack either way.
            float timeLeft = SavedResearch(run).TimeLeft;

            // StartAndLoad restarts the game from the server's save; the lab objects are rebuilt,
            // so the old lab reference is not used afterwards.
            Assert.True(run.StartAndLoad());
            run.RunFrames(2);

            // The reloaded lab is looked up again; Single also checks that exactly one lab was
            // rebuilt.
            Construct building = GlobalVars.Instance.allConstructs.Single(t => t.type == BuildingType.researchLab);
            ResearchLabStage loaded = building.GetComponentsInChildren<ResearchLabStage>().Single();
            Assert.Equal(1, loaded.lvl);
            Assert.True(loaded.isBusy);
            Assert.Equal(10, loaded.CardEffect.CardId);
            Assert.InRange((float)loaded.time, timeLeft - 1f, timeLeft + 1f);
            Assert.True(loaded.timer.activeSelf);
            Assert.False(loaded.checkMark.activeSelf);

            WaitForCheckMark(run, loaded.checkMark);
            Tap(run, loaded.checkMark);
            Assert.Equal(5, GlobalVars.Instance.BoostActors);
        }
    }

    [Fact]
    public void NotEnoughMovieMagicOpensTheBuyMenuAndStartsNothing()
    {
        using (var run = new GameRun())
        {
            ResearchLabStage lab = StudioWithLab(run, 1);
            PopUpResearchLab popUp = GlobalVars.Instance.popUpResearchLab;
            int movieMagic = GlobalVars.Instance.movieMagic;

            Tap(run, lab.gameObject);
            Tap(run, popUp.SpecialCard);
            // With the default 100 movie magic from StudioWithLab, this card costs more than the
            // balance, as the asserts below expect.
            SpecialCardInfo card = Card<SpecialCardInfo>(popUp.SpecialParent, 42);
            Tap(run, card.SelectButton);
            Tap(run, popUp.SpecialAcceptButton);

            PopUpNeedMoreMoney needMore = GlobalVars.Instance.popUpNeedMoreMoney;
            Assert.True(needMore.gameObject.activeSelf);
            Assert.Equal("Not enough movie magic", needMore.TitleText.text);
            Assert.Equal(movieMagic, (int)GlobalVars.Instance.movieMagic);
            Assert.False(lab.isBusy);
            // The buy menu opens over the research menu, which stays open and charges nothing.
            Assert.True(popUp.gameObject.activeSelf);
        }
    }

    [Fact]
    public void AGroupWithNothingOpenShowsTheUpgradeOrTheAllResearchedNotice()
    {
        // At lab level 1 the second special card needs an upgrade once the first is researched.
        using (var run = new GameRun())
        {
            // The larger balance pays for several researches in one run.
            ResearchLabStage lab = StudioWithLab(run, 1, 1000);
            PopUpResearchLab popUp = GlobalVars.Instance.popUpResearchLab;
            // The card is looked up before its group is opened, which works because Card includes
            // inactive children.
            ResearchAndCollect(run, lab, popUp.SpecialCard, Card<SpecialCardInfo>(popUp.SpecialParent, 42).SelectButton, popUp.SpecialAcceptButton);

            Tap(run, lab.gameObject);
            Tap(run, popUp.SpecialCard);
            Assert.True(popUp.HolderNeedUpgradeBuilding.activeSelf);
            Assert.False(popUp.HolderFullResearch.activeSelf);
            Assert.False(popUp.Special.activeSelf);
            Tap(run, popUp.HolderNeedUpgradeBuilding);
            Assert.False(popUp.HolderNeedUpgradeBuilding.activeSelf);
        }

        // At lab level 2 both special cards can be researched, and then the group is full.
        using (var run = new GameRun())
        {
            ResearchLabStage lab = StudioWithLab(run, 2, 1000);
            PopUpResearchLab popUp = GlobalVars.Instance.popUpResearchLab;
            ResearchAndCollect(run, lab, popUp.SpecialCard, Card<SpecialCardInfo>(popUp.SpecialParent, 42).SelectButton, popUp.SpecialAcceptButton);
            ResearchAndCollect(run, lab, popUp.SpecialCard, Card<SpecialCardInfo>(popUp.SpecialParent, 43).SelectButton, popUp.SpecialAcceptButton);
            // Card 43 turns on multi-genre; the later test shows card 42 alone turns on
            // transmuting but not multi-genre.
            Assert.True(GlobalVars.Instance.IsMultiGenreAvailable);

            Tap(run, lab.gameObject);
            // With both special cards researched, the group reports full progress before it is
            // opened.
            Assert.Equal("100%", popUp.SpecialResearchedText.text);
            Tap(run, popUp.SpecialCard);
            Assert.True(popUp.HolderFullResearch.activeSelf);
            Assert.False(popUp.HolderNeedUpgradeBuilding.activeSelf);
            Assert.False(popUp.Special.activeSelf);
        }
    }

    // The other groups' cards through the same lab, and what collecting each gives: a map card
    // raises a building cap, a VFX card opens a VFX card and the next card of its line, a special
    // card unlocks transmuting.
    [Fact]
    public void EachGroupsCardGivesItsEffectAndOpensTheCardsThatNeedIt()
    {
        using (var run = new GameRun())
        {
            ResearchLabStage lab = StudioWithLab(run, 1, 1000);
            PopUpResearchLab popUp = GlobalVars.Instance.popUpResearchLab;

            ResearchAndCollect(run, lab, popUp.MapUpgradesCard, Card<MapCardInfo>(popUp.MapCardsParent, 36).SelectButton, popUp.MapAcceptButton);
            // Card 36 raises only the store cap; the fan cap stays at zero.
            Assert.Equal(1, (int)GlobalVars.Instance.MapStoreLvl);
            Assert.Equal(0, (int)GlobalVars.Instance.MapFanLvl);

            ResearchAndCollect(run, lab, popUp.VfxOpenCard, Card<VfxOpenCardInfo>(popUp.VfxCardsParent, 1).SelectButton, popUp.VfxOpenAcceptButton);
            // Researching VFX card 1 leaves only card 2, the next card of its line, in the open
            // list.
            Assert.Equal(new[] { 2 }, GlobalVars.Instance.OpenVfxIdsList);

            ResearchAndCollect(run, lab, popUp.SpecialCard, Card<SpecialCardInfo>(popUp.SpecialParent, 42).SelectButton, popUp.SpecialAcceptButton);
            Assert.True(GlobalVars.Instance.IsTransmuteAvailable);
            Assert.False(GlobalVars.Instance.IsMultiGenreAvailable);

            Tap(run, lab.gameObject);
            // The group's progress text after one of its cards is researched.
            Assert.Equal("12%", popUp.VfxOpenResearchedText.text);
            Tap(run, popUp.VfxOpenCard);
            // Card 1 is hidden as done, card 2 is shown as the next open card, and card 3 stays
            // hidden.
            Assert.False(Card<VfxOpenCardInfo>(popUp.VfxCardsParent, 1).gameObject.activeSelf);
            Assert.True(Card<VfxOpenCardInfo>(popUp.VfxCardsParent, 2).gameObject.activeSelf);
            Assert.False(Card<VfxOpenCardInfo>(popUp.VfxCardsParent, 3).gameObject.activeSelf);

            // Waiting until all three cards are saved keeps the reload from reading a save written
            // before the last collect.
            Assert.True(run.RunUntil(() => SavedGame(run).ResearchedCards.Count == 3));
            Assert.True(run.StartAndLoad());
            Assert.Equal(1, (int)GlobalVars.Instance.MapStoreLvl);
            Assert.Equal(new[] { 2 }, GlobalVars.Instance.OpenVfxIdsList);
            Assert.True(GlobalVars.Instance.IsTransmuteAvailable);
            Assert.Equal(3, GlobalVars.Instance.researchedCardIdsDictionary.Count);
        }
    }

    // A returning player past the onboarding whose save holds a research lab of the given level,
    // the movie magic given and 30 popcorn: the first start makes the account, the second loads the save.
    private static ResearchLabStage StudioWithLab(GameRun run, int level, int movieMagic = 100)
    {
        // The first start creates the single account whose save is edited below.
        Assert.True(run.StartAndLoad());
        GameServer.Account account = run.Server.Accounts.Values.Single();
        // The save is edited as parsed data and written back as JSON, so the next start loads a
        // studio past the tutorial with the chosen balance, 30 popcorn and a lab at the given
        // level.
        GameSaveData save = SaveDataJson.Read(JSON.Parse(account.Save));
        save.TutorialInfo.CurrentTutorial = Tutorials.TutorialCompleted;
        save.Studio.MovieMagic = movieMagic;
        save.Studio.Popcorn = 30;
        save.Buildings.Add(new BuildingSaveInfo { Id = 900, Type = BuildingType.researchLab, Level = level, X = -700f });
        account.Save = SaveDataJson.Write(save);
        // Five frames let the loaded buildings spawn before the lab is searched for.
        Assert.True(run.StartAndLoad());
        run.RunFrames(5);
        Construct lab = GlobalVars.Instance.allConstructs.Single(t => t.type == BuildingType.researchLab);
        // Single fails the test unless the lab holds exactly one ResearchLabStage.
        return lab.GetComponentsInChildren<ResearchLabStage>().Single();
    }

    // Starts a crew training research through the lab's menu.
    private static void StartResearch(GameRun run, ResearchLabStage lab, int cardId)
    {
        PopUpResearchLab popUp = GlobalVars.Instance.popUpResearchLab;
        Tap(run, lab.gameObject);
        Tap(run, popUp.CrewTrainingCard);
        // Crew training cards are selected by tapping the card itself; the other groups use a
        // SelectButton.
        Tap(run, Card<CrewTrainingCardInfo>(popUp.CrewCardsParent, cardId).gameObject);
        Tap(run, popUp.CrewTrainingAcceptButton);
        Assert.True(lab.isBusy);
    }

    /// <summary>
    /// Runs one full research cycle and closes the finish popup, so the next call starts with every
    /// menu closed.
    /// </summary>
    private static void ResearchAndCollect(GameRun run, ResearchLabStage lab, GameObject group, GameObject selectButton, GameObject accept)
    {
        Tap(run, lab.gameObject);
        Tap(run, group);
        Tap(run, selectButton);
        Tap(run, accept);
        Assert.True(lab.isBusy);
        WaitForCheckMark(run, lab.checkMark);
        Tap(run, lab.checkMark);
        Tap(run, GlobalVars.Instance.popUpFinishResearch.OkButton);
    }

    // Runs the game clock fast until a timer ends and its check mark shows.
    private static void WaitForCheckMark(GameRun run, GameObject checkMark)
    {
        // The fast clock lets research timers end within a few frames; the scale goes back to
        // normal for the frames that follow.
        Time.timeScale = 1000f;
        Assert.True(run.RunUntil(() => checkMark.activeSelf));
        Time.timeScale = 1f;
    }

    private static T Card<T>(GameObject page, int cardId) where T : Component
    {
        // The CardId field is read by reflection so one helper serves every card type; Single
        // fails on a missing or repeated id.
        return page.GetComponentsInChildren<T>(true).Single(t => (int)typeof(T).GetField("CardId").GetValue(t) == cardId);
    }

    /// <summary>
    /// Static cache of the last save text and its parsed form, shared by SavedGame across calls.
    /// </summary>
    private static string _saveText;
    private static GameSaveData _save;

    // The save that the server holds, read again only when it changed.
    private static GameSaveData SavedGame(GameRun run)
    {
        string text = run.Server.Accounts.Values.Single().Save;
        // Parsing happens only when the text differs from the cached one; equal text gives equal
        // content, so a copy cached by an earlier test still matches.
        if (text != _saveText)
        {
            _save = SaveDataJson.Read(JSON.Parse(text));
            _saveText = text;
        }
        return _save;
    }

    private static ResearchJobSaveInfo SavedResearch(GameRun run)
    {
        // The save must hold exactly one lab; its Research is null while the lab is idle.
        return SavedGame(run).Buildings.Single(t => t.Type == BuildingType.researchLab).Research;
    }

    private static void Tap(GameRun run, GameObject target)
    {
        // Taps go through the same message the game's input sends, and two frames let handlers and
        // popups update before the caller checks them.
        Messenger<GameObject>.Broadcast("Tap on target", target);
        run.RunFrames(2);
    }
}
