/*
 * Drives one card in the staff hiring shop. The card either rolls a random candidate or rebuilds a
 * saved one, shows its type, level, skills and price, and handles taps on its buy button and on
 * its locked overlay. ResetStaff picks a character type through RandomizeStaff, rolls level and
 * skills through RandomizeStats, and then FillCard draws the card and computes priceForHire. A
 * candidate's GameObject stays inactive until BuyThisStaff activates it and adds it to
 * GlobalVars.Instance.allStaff, and FillCard and ResetStaff read that active flag to tell a hired
 * person from an unhired one. Slot locking shares shopStaffSlotsCount and storeStaffSlotsCosts in
 * GlobalVars with the shop popup.
 */
using UnityEngine;
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class HireCrewCard : MonoBehaviour
{
    public Transform avatarPlace;
    public tk2dTextMesh nameMesh;
    public tk2dTextMesh lvlMesh;
    public tk2dSprite levelSprite;
    public tk2dTextMesh priceMesh;
    public tk2dTextMesh unlockPriceMesh;
    public ProgressBar otherSkillProgressbar;
    public ProgressBar firstSkillBar;
    public ProgressBar secondSkillBar;
    public List<ProgressBarStars> skillsProgressBars;
    /// <summary>
    /// Chooses both the currency and the candidate kind. When true, hiring is paid in stars and the
    /// candidate is built through the premium path in RandomizeStaff, with skills first set to 10
    /// instead of 1 in RandomizeStats.
    /// </summary>
    public bool isPremium;
    public GameObject unlockedCard;
    public GameObject lockedCard;
    public tk2dTextMesh lockedCardMesh;
    public GameObject buttonBuy;
    public GameObject textPartBottom;
    public tk2dSprite charTypesIcon;
    public GetTextFromFile charTypesText;
    /// <summary>
    /// Set by FillCard from the candidate's skills, or from visuals for a post-production worker,
    /// times HireModifier. BuyThisStaff charges it and Update colours it by affordability.
    /// </summary>
    public ObscuredInt priceForHire;
    /// <summary>
    /// The candidate shown on this card. While it is inactive it is an unhired roll that ResetStaff
    /// may destroy. Once active it is hired, is listed in allStaff, and is only dropped from this
    /// card, never destroyed here.
    /// </summary>
    public GameObject currPerson;
    /// <summary>
    /// Copy of the candidate's CharInfo avatar that FillCard creates once under avatarPlace.
    /// ResetStaff destroys it and nulls it, so the next FillCard builds a fresh one.
    /// </summary>
    public GameObject avatar;
    public bool preinstalledStaff = false;
    private bool _isCardUnlocked = false;

    void Start()
    {

    }

    void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so cards that are hidden ignore
        // taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    /// <summary>
    /// Messenger handler for taps. It compares the tapped object against this card's own buy button
    /// and locked overlay, so taps meant for other cards fall through.
    /// </summary>
    void CheckTap(GameObject go)
    {
        if (go == buttonBuy)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            BuyThisStaff();
        }
        else if (go == lockedCard)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            // The slot price is indexed by shopStaffSlotsCount minus one, so the cost depends on
            // how many slots are already open.
            if (
                Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(GlobalVars.Instance.storeStaffSlotsCosts[(int)GlobalVars.Instance.shopStaffSlotsCount - 1], go)
            )
            {
                int priceForUnlocking = GlobalVars.Instance.storeStaffSlotsCosts[(int)GlobalVars.Instance.shopStaffSlotsCount - 1];
                Utils.ChangeMoney(-priceForUnlocking);
                // The price is read before the count goes up. Analytics then gets the new slot
                // count together with the price that was just paid.
                GlobalVars.Instance.shopStaffSlotsCount++;
                GlobalVars.Instance.popUpShop.RefreshStaffCards(false, false);

                AnalyticsManager.Instance.ResumeScreenSlotPurchase((int)GlobalVars.Instance.shopStaffSlotsCount, priceForUnlocking);

                // Runs after RefreshStaffCards and opens this card with a freshly rolled candidate
                // through ResetStaff.
                UnlockThisSlot();
                Messenger<int>.Broadcast("openResumeSlot", (int)GlobalVars.Instance.shopStaffSlotsCount);
                NewSaveManager.SaveGameInfosByEvents();
            }
        }
    }

    public bool IsCardUnlocked()
    {
        return (_isCardUnlocked);
    }

    public void UnlockThisSlot()
    {
        gameObject.SetActive(true);
        lockedCard.SetActive(false);
        unlockedCard.SetActive(true);
        _isCardUnlocked = true;
        ResetStaff();
        Debug.Log("UNLOCK");
    }

    public void LockThisSlot()
    {
        gameObject.SetActive(true);
        // Shows the price of the next slot, using the same index that CheckTap charges.
        unlockPriceMesh.text = GlobalVars.Instance.storeStaffSlotsCosts[(int)GlobalVars.Instance.shopStaffSlotsCount - 1].ToString();
        lockedCard.SetActive(true);
        unlockedCard.SetActive(false);
        _isCardUnlocked = false;
        Debug.Log("LOCK");
    }

    /// <summary>
    /// Restores a saved candidate. If the Id is already among hired staff, that object is reused.
    /// Otherwise a new inactive person is built from the saved fields, so FillCard shows it as not
    /// yet hired with the buy button visible.
    /// </summary>
    public void SetStaffFromLoad(StaffInfo staffInfo)
    {
        if (!GlobalVars.Instance.allStaff.Exists(t => t.Id == staffInfo.Id))
        {
            GameObject actor = GameObject.Instantiate(GlobalVars.Instance.commonPersonPrefab) as GameObject;
            actor.tag = staffInfo.StaffType.ToString();
            // Random x between -500 and 500, with fixed y and z.
            actor.transform.position = new Vector3(UnityEngine.Random.Range(-500f, 500f), -105, -100);
            actor.GetComponent<PersonController>().isPremium = staffInfo.IsPrem;
            actor.GetComponent<PersonController>().InstantiateUsualPerson(staffInfo.StaffType, staffInfo.Id, staffInfo.Gender, staffInfo.Name, staffInfo.HeadId, staffInfo.BodyId, staffInfo.LegsId);
            actor.SetActive(false);
            FilmStaff fs = actor.GetComponent<FilmStaff>();
            fs.GetMainSkills()[0].genre = staffInfo.FirstSkillGenre;
            fs.GetMainSkills()[0].skill = staffInfo.FirstSkillValue;
            fs.GetMainSkills()[1].genre = staffInfo.SecondSkillGenre;
            fs.GetMainSkills()[1].skill = staffInfo.SecondSkillValue;
            fs.lvl = staffInfo.Lvl;
            fs.SetExp(staffInfo.Expirience);
            fs.visuals = staffInfo.Visuals;
            fs.icon.GetComponent<CharInfo>().SetParams(fs);
            currPerson = actor;
        }
        else
        {
            currPerson = GlobalVars.Instance.allStaff.Find(t => t.Id == staffInfo.Id).gameObject;
        }
        FillCard(currPerson.GetComponent<FilmStaff>());
    }

    /// <summary>
    /// With the default worker type, it picks one of five types by Random.Range(0, 5), whose upper
    /// bound is exclusive, and sets the tag to the matching name. Other types pass through as their
    /// enum name. The tag set here is what RandomizeStats, FillCard and ResetStaff branch on.
    /// </summary>
    void RandomizeStaff(CharacterType type = CharacterType.worker)
    {
        string charType = string.Empty;
        if (type == CharacterType.worker)
        {
            int result = UnityEngine.Random.Range(0, 5);
            switch (result)
            {
                case 0: type = CharacterType.actor; charType = "actor"; break;
                case 1: type = CharacterType.cameraman; charType = "cameraman"; break;
                case 2: type = CharacterType.director; charType = "director"; break;
                case 3: type = CharacterType.postProdWorker; charType = "postProdWorker"; break;
                case 4: type = CharacterType.scripter; charType = "scripter"; break;
            }
        }
        else
        {
            charType = type.ToString();
        }
        currPerson = GameObject.Instantiate(GlobalVars.Instance.commonPersonPrefab) as GameObject;
        currPerson.tag = charType;
        if (!isPremium)
        {
            currPerson.GetComponent<PersonController>().InstantiateUsualPerson(type, NewSaveManager.GetId());
        }
        else
        {
            // The premium path overrides the tag to actor and uses the parameterless
            // InstantiateUsualPerson, so the chosen type is not passed on.
            currPerson.tag = "actor";
            currPerson.GetComponent<PersonController>().isPremium = true;
            currPerson.GetComponent<PersonController>().InstantiateUsualPerson();
        }
        currPerson.transform.localPosition = new Vector3(0, -150, 0f);

    }

    /// <summary>
    /// Rolls as usual, then makes sure the card offers the requested genre. If neither skill has
    /// it, one of the two slots, chosen by Random.Range(0, 2), is overwritten with that genre.
    /// </summary>
    void RandomizeStats(FilmStaff fs, FilmGenres genre)
    {
        this.RandomizeStats(fs);

        if (fs.mainSkill[0].genre != genre && fs.mainSkill[1].genre != genre)
        {
            fs.mainSkill[UnityEngine.Random.Range(0, 2)].genre = genre;
        }
    }

    void RandomizeStats(FilmStaff fs)
    {
        #region Novichok
        // Until the tutorial is complete, every candidate is a fixed level 2 scripter with Comedy
        // 2 and Drama 2, and none of the random rolls below run.
        if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
        {
            fs.tag = CharacterType.scripter.ToString();
            fs.lvl = 2;
            fs.mainSkill[0].genre = FilmGenres.Comedy;
            fs.mainSkill[1].genre = FilmGenres.Drama;
            fs.mainSkill[0].skill = 2;
            fs.mainSkill[1].skill = 2;
        }
        #endregion Novichok
        else
        {
            fs.exp = 0;
            fs.lvl = 1;
            fs.mainSkill[0].skill = 0;
            fs.mainSkill[1].skill = 0;
            fs.visuals = 0;
            fs.lvl = 1;

            // Finds the chance row for the current studio level; First throws if there is none.
            // The roll is compared with running totals. For example, with Level1Chance 50 and
            // Level3Chance 30, a roll up to 50 gives level 1, 51 to 80 gives level 3, and so on
            // through levels 5 and 8, with anything above all four totals giving level 10.
            ResumeLevelChance chanceForLevel = GlobalVars.Instance.resumeLevelChanceBalanceParams.First(t => t.StudioLevel == GlobalVars.Instance.studioLvl);
            int result = Helper.Random.Next(1, 101);
            if (result <= chanceForLevel.Level1Chance)
            {
                fs.lvl = 1;
            }
            else if (result <= chanceForLevel.Level1Chance + chanceForLevel.Level3Chance)
            {
                fs.lvl = 3;
            }
            else if (result <= chanceForLevel.Level1Chance + chanceForLevel.Level3Chance + chanceForLevel.Level5Chance)
            {
                fs.lvl = 5;
            }
            else if (result <= chanceForLevel.Level1Chance + chanceForLevel.Level3Chance + chanceForLevel.Level5Chance + chanceForLevel.Level8Chance)
            {
                fs.lvl = 8;
            }
            else
            {
                fs.lvl = 10;
            }


            if (fs.tag != "postProdWorker" && fs.tag != "producer")
            {
                var avaliableGenres = Utils.GetAvailableGenresForHiring();

                // With exactly two genres both are used in random order. Otherwise the second
                // genre is re-rolled until it differs from the first.
                if (avaliableGenres.Count == 2)
                {
                    var firstGenre = avaliableGenres[UnityEngine.Random.Range(0, avaliableGenres.Count)];
                    fs.mainSkill[0].genre = firstGenre;
                    fs.mainSkill[1].genre = avaliableGenres.First(t => t != firstGenre);
                }
                else
                {
                    fs.mainSkill[0].genre = avaliableGenres[UnityEngine.Random.Range(0, avaliableGenres.Count)];
                    fs.mainSkill[1].genre = avaliableGenres[UnityEngine.Random.Range(0, avaliableGenres.Count)];
                    while (fs.mainSkill[1].genre == fs.mainSkill[0].genre)
                    {
                        fs.mainSkill[1].genre = avaliableGenres[UnityEngine.Random.Range(0, avaliableGenres.Count)];
                    }
                }

                if (!isPremium)
                {
                    fs.mainSkill[0].skill = 1;
                    fs.mainSkill[1].skill = 1;
                }
                else
                {
                    fs.mainSkill[0].skill = 10;
                    fs.mainSkill[1].skill = 10;
                }
            }
            else if (fs.tag == "postProdWorker")
            {
                fs.visuals = 1;
            }

            // A post-production worker above level 1 takes its level as visuals. Every other case
            // splits lvl times 2 between the two skills, overwriting the 1 or 10 set above. For
            // example, at lvl 3 sum is 6, first is drawn from Next(1, 6) and the second skill is 6
            // minus first, so the two skills always add up to 6.
            if (fs.tag == "postProdWorker" && fs.lvl > 1)
            {
                fs.visuals = fs.lvl;
            }
            else
            {
                int sum = fs.lvl * 2;
                int first = Helper.Random.Next(1, sum);
                fs.mainSkill[0].skill = first;
                fs.mainSkill[1].skill = sum - first;
            }
        }
    }

    /// <summary>
    /// Picks one of three layouts by tag. Types other than postProdWorker and producer get two
    /// genre bars. A postProdWorker gets one visuals bar. A producer gets no bars. In every case
    /// the hire price is set. For example, skills 2 and 4 with a HireModifier of 100 give (2 + 4) ×
    /// 100 = 600.
    /// </summary>
    public void FillCard(FilmStaff fs)
    {
        fs.icon.GetComponent<CharInfo>().SetParams(fs);

        charTypesIcon.SetSprite("staffType_" + (int)fs.GetComponent<PersonController>().type);
        charTypesText.SetTextWithIndex((int)fs.GetComponent<PersonController>().type, " ");

        if (fs.tag != "postProdWorker" && fs.tag != "producer")
        {
            otherSkillProgressbar.parentObj.SetActive(false);
            firstSkillBar.parentObj.SetActive(true);
            secondSkillBar.parentObj.SetActive(true);

            firstSkillBar.captionMesh.text = Utils.FindTextInLocKit("global_genres_" + fs.mainSkill[0].genre.ToString().ToLower());
            secondSkillBar.captionMesh.text = Utils.FindTextInLocKit("global_genres_" + fs.mainSkill[1].genre.ToString().ToLower());

            skillsProgressBars[0].SetStars(fs.mainSkill[0].skill);
            skillsProgressBars[1].SetStars(fs.mainSkill[1].skill);
            priceForHire = fs.mainSkill[0].skill * GlobalVars.Instance.globalVarsBalanceParams.HireModifier + fs.mainSkill[1].skill * GlobalVars.Instance.globalVarsBalanceParams.HireModifier;
        }
        else if (fs.tag == "postProdWorker")
        {
            otherSkillProgressbar.parentObj.SetActive(true);
            firstSkillBar.parentObj.SetActive(false);
            secondSkillBar.parentObj.SetActive(false);

            // The visuals value reuses the first star bar, skillsProgressBars[0].
            skillsProgressBars[0].SetStars(fs.visuals);
            otherSkillProgressbar.captionMesh.text = Utils.FindTextInLocKit("global_movie_visuals");
            priceForHire = fs.visuals * GlobalVars.Instance.globalVarsBalanceParams.HireModifier;
        }
        else
        {
            otherSkillProgressbar.parentObj.SetActive(false);
            firstSkillBar.parentObj.SetActive(false);
            secondSkillBar.parentObj.SetActive(false);
            priceForHire = fs.mainSkill[0].skill * GlobalVars.Instance.globalVarsBalanceParams.HireModifier + fs.mainSkill[1].skill * GlobalVars.Instance.globalVarsBalanceParams.HireModifier;
        }
        // During the Trigger Hire Vfx tutorial quest, the first shop card offering a
        // post-production worker is free.
        if (GameUIManager.tutorialController.gameObject.activeInHierarchy && GameUIManager.tutorialController.currentTutorialQuest.name == "Trigger Hire Vfx" && GlobalVars.Instance.popUpShop.staffCards[0] == this && currPerson.GetComponent<FilmStaff>().Type == CharacterType.postProdWorker)
        {
            priceForHire = 0;
        }
        nameMesh.text = currPerson.name;
        lvlMesh.text = fs.lvl.ToString();
        Utils.SetLevelStarSprite(fs.lvl, levelSprite);
        priceMesh.text = priceForHire.ToString().ToNumberWithSpaces();

        if (avatar == null)
        {
            avatar = Instantiate(fs.icon.GetComponent<CharInfo>().avatar.gameObject) as GameObject;
            avatar.SetLayer(avatarPlace.gameObject.layer);
            avatar.GetComponent<Renderer>().enabled = false;
            avatar.transform.parent = avatarPlace;
            avatar.transform.localPosition = Vector3.zero;
            avatar.transform.localScale = Vector3.one;
        }

        // An active candidate means it was already hired, so the buy button gives way to the
        // bottom text part.
        if (currPerson.activeSelf)
        {
            buttonBuy.SetActive(false);
            textPartBottom.SetActive(true);
        }
        else
        {
            buttonBuy.SetActive(true);
            textPartBottom.SetActive(false);
        }
    }

    /// <summary>
    /// Each branch checks for enough money or stars and returns early if there is not enough. After
    /// that it charges, shows the reward popup, reports analytics, activates the person, registers
    /// it in allStaff, broadcasts, redraws the card as hired and saves.
    /// </summary>
    void BuyThisStaff()
    {

        if (!isPremium)
        {
            if (!Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(priceForHire, buttonBuy))
                return;
        }
        if (isPremium)
        {
            if (!Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(priceForHire, buttonBuy))
                return;
        }
        PersonController pc = currPerson.GetComponent<PersonController>();
        FilmStaff fs = currPerson.GetComponent<FilmStaff>();
        string person = fs.Type.ToString();
        int firstSkill;
        int secondSkill;
        string firstGenre;
        string secondGenre;
        if (person != "postProdWorker")
        {
            firstSkill = fs.mainSkill[0].skill;
            secondSkill = fs.mainSkill[1].skill;
            firstGenre = fs.mainSkill[0].genre.ToString();
            secondGenre = fs.mainSkill[1].genre.ToString();
        }
        else
        {
            // Post-production workers report visuals as the first skill in analytics, with
            // placeholder names for the genres.
            firstSkill = fs.visuals;
            secondSkill = 0;
            firstGenre = "visuals";
            secondGenre = "none";
        }
        int priceForHireStars = 0;
        int priceForHireCoins = 0;
        if (!isPremium)
        {
            Utils.ChangeMoney(-priceForHire);
            GlobalVars.Instance.popUpRewardItem.SetUsualStaff(pc);
            priceForHireCoins = priceForHire;
        }
        if (isPremium)
        {
            Utils.ChangeStars(-priceForHire);
            GlobalVars.Instance.popUpRewardItem.SetPremiumStaff(pc);
            priceForHireStars = priceForHire;
        }

        AnalyticsManager.Instance.ResumeScreenHiring(person, priceForHireStars, priceForHireCoins, firstSkill, secondSkill, firstGenre, secondGenre, isPremium);
        currPerson.SetActive(true);
        GlobalVars.Instance.allStaff.Add(pc);
        Messenger<FilmStaff>.Broadcast("actionWithCharacter", currPerson.GetComponent<FilmStaff>());
        Messenger.Broadcast("hiringCharacter");
        // Redrawn after SetActive(true), so FillCard now hides the buy button.
        FillCard(fs);
        NewSaveManager.SaveGameInfosByEvents();
    }

    /// <summary>
    /// Drops the current candidate before rolling a new one. Only an unhired, inactive candidate is
    /// destroyed, because a hired one stays in allStaff. onlyVFX forces a post-production worker.
    /// Otherwise any post-production roll is repeated until another type comes up, and stats are
    /// biased toward genre.
    /// </summary>
    public void ResetStaff(FilmGenres genre, bool onlyVFX = false)
    {
        if (currPerson != null)
        {
            if (!currPerson.activeSelf)
                Destroy(currPerson);
            currPerson = null;
            Destroy(avatar);
            avatar = null;
        }

        if (onlyVFX)
        {
            RandomizeStaff(CharacterType.postProdWorker);
            RandomizeStats(currPerson.GetComponent<FilmStaff>());
        }
        else
        {
            if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
            {
                RandomizeStaff(CharacterType.scripter);
            }
            else
            {
                RandomizeStaff();
            }

            string person = currPerson.tag;
            while (person == "postProdWorker")
            {
                RandomizeStaff();
                person = currPerson.tag;
            }
            RandomizeStats(currPerson.GetComponent<FilmStaff>(), genre);
        }
        FillCard(currPerson.GetComponent<FilmStaff>());
    }

    public void ResetStaff()
    {
        if (currPerson != null)
        {
            if (!currPerson.activeSelf)
                Destroy(currPerson);
            currPerson = null;
            Destroy(avatar);
            avatar = null;
        }

        if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
        {
            RandomizeStaff(CharacterType.scripter);
        }
        else if (GameUIManager.tutorialController.gameObject.activeInHierarchy && GameUIManager.tutorialController.currentTutorialQuest.name == "Trigger Hire Vfx" && GameUIManager.tutorialController.currentTutorialQuest.currStepIndex < 2)
        {
            List<CharacterType> types = new List<CharacterType> { CharacterType.scripter, CharacterType.director, CharacterType.cameraman, CharacterType.actor };
            CharacterType type = types[Helper.Random.Next(0, types.Count)];

            RandomizeStaff(type);
        }
        else
        {
            RandomizeStaff();
        }
        RandomizeStats(currPerson.GetComponent<FilmStaff>());
        FillCard(currPerson.GetComponent<FilmStaff>());
    }

    /// <summary>
    /// Recolours the hire price every frame by whether CheckResources accepts priceForHire, and
    /// recolours the slot unlock price only while the locked overlay is shown.
    /// </summary>
    void Update()
    {
        if (Utils.CheckResources(priceForHire, 0, 0))
        {
            priceMesh.color = Constants.ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            priceMesh.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
        }
        if (lockedCard.activeSelf)
        {
            if (Utils.CheckResources(GlobalVars.Instance.storeStaffSlotsCosts[(int)GlobalVars.Instance.shopStaffSlotsCount - 1], 0, 0))
            {
                unlockPriceMesh.color = Constants.ColorConstants.ButtonEnoughValueColor;
            }
            else
            {
                unlockPriceMesh.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
            }
        }
    }
}
