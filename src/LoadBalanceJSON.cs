/*
 * Parses one balance JSON text and copies each named table in it into collections and fields on
 * the GlobalVars singleton, so later game code reads balance values from there. LoadBalance parses
 * the text once, then walks the tables in a fixed order. For each row it builds a parameter
 * object, turns strings into enum values or flags, and appends it to the matching GlobalVars
 * collection or writes it into an array slot. Most tables are read for a fixed number of rows by
 * index; a few are read for as many rows as the JSON holds. A second call after a complete run
 * does nothing, because the method returns early once the marketing-card collection it fills
 * already has entries.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

/// <summary> Баланс игры </summary>
public static class LoadBalanceJSON
{

    ///<summary> Функция заполнения таблички Баланса в словари </summary>
    public static void LoadBalance(string balanceJson)
    {
        // The guard tests only the marketing-card collection, which this method fills partway
        // through. Once that collection holds entries, the call returns before parsing. Most other
        // collections are filled with Add, so without this check a second call would append a
        // second copy of every table row.
        if (GlobalVars.Instance.marketingCardsBalanceParams.Count != 0)
            return;

        // The whole text is parsed once. Every region below indexes this root by table name, then
        // by row index, then by column name. The regions do not depend on each other's results;
        // they only fix the order in which entries are appended.
        var obj = SimpleJSON.JSON.Parse(balanceJson);

        #region buildings_quantity
        // Reads exactly 12 rows by index and never reads rows beyond that. The i-th row becomes
        // the i-th entry this call appends to buildingCountBalanceParams.
        for (int i = 0; i < 12; i++)
        {
            // One object per row, and all nine limits come from the same row. Column and field
            // names differ: vfxOfficesLimit fills PostProductionsCount, and
            // screenwritterOfficesLimit fills ScriptWritersOfficesCount.
            var parsStruct = new BuildingCountParams();
            parsStruct.BuildersHutsCount = obj["buildings_quantity"][i]["buildersHutLimit"].AsInt;
            parsStruct.HangarsCount = obj["buildings_quantity"][i]["hangarsLimit"].AsInt;
            parsStruct.PostProductionsCount = obj["buildings_quantity"][i]["vfxOfficesLimit"].AsInt;
            parsStruct.ResearchLabsCount = obj["buildings_quantity"][i]["researchLabsLimit"].AsInt;
            parsStruct.MainOfficeLevel = obj["buildings_quantity"][i]["mainOfficeLevelRequired"].AsInt;
            parsStruct.ScriptWritersOfficesCount = obj["buildings_quantity"][i]["screenwritterOfficesLimit"].AsInt;
            parsStruct.TrailersCount = obj["buildings_quantity"][i]["trailersLimit"].AsInt;
            parsStruct.AcademyCount = obj["buildings_quantity"][i]["academyLimit"].AsInt;
            parsStruct.GuildOfficeCount = obj["buildings_quantity"][i]["guildLimit"].AsInt;
            GlobalVars.Instance.buildingCountBalanceParams.Add(parsStruct);
        }
        #endregion

        #region headhunter

        // Seven rows, one per headhunter filter. Each row yields either a genre or the vfx flag,
        // plus five prices.
        for (int i = 0; i < 7; i++)
        {
            HeadHunterFilterPrice filterPrice = new HeadHunterFilterPrice();
            string str;
            // The switch runs only when the skill cell converts to a non-null string. Matching is
            // exact and case-sensitive on capitalized names such as "SciFi". A value that fits no
            // case leaves genre and isVfx as the new object set them.
            if ((str = (string)obj["headhunter_price"][i]["skill"]) != null)
            {
                switch (str)
                {
                    case "Comedy":
                        filterPrice.genre = FilmGenres.Comedy;
                        break;
                    case "Drama":
                        filterPrice.genre = FilmGenres.Drama;
                        break;
                    case "Action":
                        filterPrice.genre = FilmGenres.Action;
                        break;
                    case "SciFi":
                        filterPrice.genre = FilmGenres.Scifi;
                        break;
                    case "Horror":
                        filterPrice.genre = FilmGenres.Horror;
                        break;
                    case "Romance":
                        filterPrice.genre = FilmGenres.Romance;
                        break;
                    // Vfx is not one of the film genres, so the isVfx flag marks it and genre is
                    // set to None.
                    case "Vfx":
                        filterPrice.genre = FilmGenres.None;
                        filterPrice.isVfx = true;
                        break;
                }
            }
            // Prices are appended in a fixed order: position 0 holds priceOne, 1 priceTwo, 2
            // priceThree, 3 priceFour and 4 priceRest. Any code that reads prices by position
            // depends on this order.
            filterPrice.prices.Add(obj["headhunter_price"][i]["priceOne"].AsInt);
            filterPrice.prices.Add(obj["headhunter_price"][i]["priceTwo"].AsInt);
            filterPrice.prices.Add(obj["headhunter_price"][i]["priceThree"].AsInt);
            filterPrice.prices.Add(obj["headhunter_price"][i]["priceFour"].AsInt);
            filterPrice.prices.Add(obj["headhunter_price"][i]["priceRest"].AsInt);
            // One filter entry is appended per row, so the seven entries keep the order of the
            // rows in the JSON.
            GlobalVars.Instance.headHunterFilterPrices.Add(filterPrice);
        }
        #endregion

        #region vanityLottery_achievementsReq

        // Unlike the fixed-count loops, this walks every element of the array, so the number of
        // entries follows the JSON.
        foreach (JSONNode item in obj["vanityLottery_achievementsReq"].AsArray)
        {            
            // Each element supplies its own id, lottery id and star count. They are stored as
            // read, with no check for duplicate ids or ordering.
            VanityLotteryBalance lotteryBalance = new VanityLotteryBalance
            {
                Id = item["id"].AsInt,
                LotteryId = item["lotteryId"].AsInt,
                StarsCount = item["starsCount"].AsInt
            };
            GlobalVars.Instance.VanityLotteryBalances.Add(lotteryBalance);
        }
        #endregion

        #region studio_decorations

        // Every element of the decorations table is read, however many there are.
        foreach (JSONNode item in obj["studio_decorations"].AsArray)
        {
            StudioDecorationBalance studioDecorationBalance = new StudioDecorationBalance();
            studioDecorationBalance.Id = item["id"].AsInt;
            // Both boosts are read as floats, so fractional boosts are kept, unlike the integer id
            // above them.
            studioDecorationBalance.RevenueBoost = item["revenueBoost"].AsFloat;
            studioDecorationBalance.MovieMagicBoost = item["movieMagicBoost"].AsFloat;

            string str;
            // Type strings are matched in lower case ("ground", "background", "sky", "fence"). Any
            // other value, or a cell that gives null, leaves Type at its default.
            if ((str = (string)item["type"]) != null)
            {
                switch (str)
                {
                    case "ground":
                        studioDecorationBalance.Type = StudioDecorationType.Ground;
                        break;
                    case "background":
                        studioDecorationBalance.Type = StudioDecorationType.Background;
                        break;
                    case "sky":
                        studioDecorationBalance.Type = StudioDecorationType.Sky;
                        break;
                    case "fence":
                        studioDecorationBalance.Type = StudioDecorationType.Fence;
                        break;
                }
            }

            // Genre strings here are lower case with a camel-cased "sciFi", unlike the capitalized
            // names in the headhunter table. An unmatched value leaves Genre at its default.
            if ((str = (string)item["genre"]) != null)
            {
                switch (str)
                {
                    case "comedy":
                        studioDecorationBalance.Genre = FilmGenres.Comedy;
                        break;
                    case "drama":
                        studioDecorationBalance.Genre = FilmGenres.Drama;
                        break;
                    case "action":
                        studioDecorationBalance.Genre = FilmGenres.Action;
                        break;
                    case "sciFi":
                        studioDecorationBalance.Genre = FilmGenres.Scifi;
                        break;
                    case "horror":
                        studioDecorationBalance.Genre = FilmGenres.Horror;
                        break;
                    case "romance":
                        studioDecorationBalance.Genre = FilmGenres.Romance;
                        break;
                    // "vfx" maps to FilmGenres.None. Unlike the headhunter filter, no separate vfx
                    // flag is set on this object.
                    case "vfx":
                        studioDecorationBalance.Genre = FilmGenres.None;
                        break;
                }
            }
            // The decoration is appended even when neither switch matched, so every element of the
            // table yields one entry.
            GlobalVars.Instance.StudioDecorationBalances.Add(studioDecorationBalance);
        }
        #endregion

        #region actor_trailer
        // Four rows, each pairing an actor level with the trailer level it requires.
        for (int i = 0; i < 4; i++)
        {
            var parsStruct = new ActorsTrailersParams();
            parsStruct.ActorLevel = obj["actor_trailer"][i]["actorLevel"].AsInt;
            parsStruct.TrailerLevel = obj["actor_trailer"][i]["trailerLevelRequired"].AsInt;
            GlobalVars.Instance.actorsTrailersBalanceParams.Add(parsStruct);
        }
        #endregion

        #region characters_salary
        // 25 rows, one per character level. Each row carries the salary for five professions.
        for (int i = 0; i < 25; i++)
        {
            SalaryParams salaryParams = new SalaryParams();
            salaryParams.CharacterLevel = obj["characters_salary"][i]["characterLevel"].AsInt;
            salaryParams.ScreenwriterPrice = obj["characters_salary"][i]["screenwriterSalary"].AsInt;
            salaryParams.ActorPrice = obj["characters_salary"][i]["actorSalary"].AsInt;
            salaryParams.DirectorPrice = obj["characters_salary"][i]["directorSalary"].AsInt;
            salaryParams.CameraPrice = obj["characters_salary"][i]["cameramenSalary"].AsInt;
            salaryParams.VfxPrice = obj["characters_salary"][i]["vfxSalary"].AsInt;
            // Salary rows are appended in row order, so entry i holds the row at index i.
            GlobalVars.Instance.salaryBalanceParams.Add(salaryParams);
        }
        #endregion

        #region characters_xp
        // A blank entry is added before the rows, so row i lands at index i + 1. With rows for
        // levels 1 to 25 in ascending order, index 5 holds level 5 and index 0 holds the empty
        // placeholder. Removing this line shifts every entry down by one.
        GlobalVars.Instance.CharacterLevelsBalanceParams.Add(new CharacterLevelsParams());
        for (int i = 0; i < 25; i++)
        {
            var parsStruct = new CharacterLevelsParams();
            parsStruct.Level = obj["characters_xp"][i]["characterLevel"].AsInt;
            parsStruct.Exp = obj["characters_xp"][i]["xpRequired"].AsInt;
            GlobalVars.Instance.CharacterLevelsBalanceParams.Add(parsStruct);
        }
        #endregion

        #region scenario
        // Five rows, one per scenario quality tier, each giving story, actor and scene ranges.
        for (int i = 0; i < 5; i++)
        {
            var parsStruct = new ScenarioParams();
            parsStruct.StoryFrom = obj["scenario"][i]["scriptStoryValueMin"].AsInt;
            parsStruct.StoryTo = obj["scenario"][i]["scriptStoryValueMax"].AsInt;
            parsStruct.ActorsMin = obj["scenario"][i]["actorsQtyReqMin"].AsInt;
            parsStruct.ActorsMax = obj["scenario"][i]["actorsQtyReqMax"].AsInt;
            parsStruct.ScenesMin = obj["scenario"][i]["scenesQtyReqMin"].AsInt;
            parsStruct.ScenesMax = obj["scenario"][i]["scenesQtyReqMax"].AsInt;
            parsStruct.ShootTimeMinutes = obj["scenario"][i]["timeFactor"].AsInt;
            // Tiers in the sheet start at 1, and the enum is cast from a value one lower. So
            // qualityTier 1 becomes (FilmOrCharacterTier)0 and qualityTier 5 becomes
            // (FilmOrCharacterTier)4. Every later table in this method that reads a quality tier
            // applies the same minus-one shift.
            parsStruct.FilmTier = (FilmOrCharacterTier)(obj["scenario"][i]["qualityTier"].AsInt - 1);
            GlobalVars.Instance.scenarioBalanceParams.Add(parsStruct);
        }
        #endregion

        #region studio_xp_new
        // 61 rows of studio levels. Each row carries the xp required, three reward amount/count
        // pairs and three unlock values, all read as integers.
        for (int i = 0; i < 61; i++)
        {
            StudioExpParams parsStruct = new StudioExpParams
            {
                StudioLevel = obj["studio_xp_new"][i]["studioLevel"].AsInt,
                Exp = obj["studio_xp_new"][i]["xpRequired"].AsInt,
                RewardOneAmount = obj["studio_xp_new"][i]["rewardOneAmount"].AsInt,
                RewardOneCount = obj["studio_xp_new"][i]["rewardOneCount"].AsInt,
                RewardTwoAmount = obj["studio_xp_new"][i]["rewardTwoAmount"].AsInt,
                RewardTwoCount = obj["studio_xp_new"][i]["rewardTwoCount"].AsInt,
                RewardThreeAmount = obj["studio_xp_new"][i]["rewardThreeAmount"].AsInt,
                RewardThreeCount = obj["studio_xp_new"][i]["rewardThreeCount"].AsInt,
                UnlockStudioExpansion = obj["studio_xp_new"][i]["unlockStudioExpansion"].AsInt,
                UnlockUsaRegion = obj["studio_xp_new"][i]["unlockUsaRegion"].AsInt,
                UnlockMainOfficeLvl = obj["studio_xp_new"][i]["unlockMainOfficeLvl"].AsInt
            };
            // Studio level entries are appended in row order, so entry i holds the level read from
            // row i.
            GlobalVars.Instance.studioExpBalanceParams.Add(parsStruct);
        }
        #endregion

        #region vfx
        // Nine vfx rows. TimeFactor and TimeFactorBonus are read as floats; every other column is
        // read as an integer.
        for (int i = 0; i < 9; i++)
        {
            var parsStruct = new VfxBalanceParams();
            parsStruct.Id = obj["vfx"][i]["vfxId"].AsInt;
            parsStruct.RevDoll = obj["vfx"][i]["bonusRevenue"].AsInt;
            parsStruct.RevMovieMagic = obj["vfx"][i]["movieMagicRevenue"].AsInt;
            parsStruct.MinLvl = obj["vfx"][i]["charLevelMin"].AsInt;
            parsStruct.MaxLvl = obj["vfx"][i]["charLevelMax"].AsInt;
            parsStruct.TimeFactor = obj["vfx"][i]["timeFactor"].AsFloat;
            parsStruct.TimeFactorBonus = obj["vfx"][i]["timeFactorBonus"].AsFloat;
            parsStruct.TimeMin = obj["vfx"][i]["timeMin"].AsInt;
            parsStruct.TimeMax = obj["vfx"][i]["timeMax"].AsInt;
            parsStruct.LvlBonus = obj["vfx"][i]["levelBonus"].AsInt;
            // vfxBuildingLevelRequired fills BuildLevelToOpenCard, so the field name and the
            // column name differ.
            parsStruct.BuildLevelToOpenCard = obj["vfx"][i]["vfxBuildingLevelRequired"].AsInt;
            parsStruct.VfxTier = obj["vfx"][i]["vfxTier"].AsInt;
            GlobalVars.Instance.vfxBalanceParams.Add(parsStruct);
        }
        #endregion

        #region buildings
        // 45 rows covering building types and levels.
        for (int i = 0; i < 45; i++)
        {
            var parsStruct = new BuildingParams();
            // The type is cast straight from its integer code to BuildingType. The cast does not
            // check that the code names a defined member, so an out-of-range number is stored as
            // it is.
            parsStruct.Type = (BuildingType)obj["buildings"][i]["buildingType"].AsInt;
            parsStruct.Level = obj["buildings"][i]["buildingLevel"].AsInt;
            parsStruct.Price = obj["buildings"][i]["buildPrice"].AsInt;
            parsStruct.TimeInSeconds = obj["buildings"][i]["buildTime"].AsInt;
            parsStruct.MainOfficeLevel = obj["buildings"][i]["mainOfficeLevelRequired"].AsInt;
            parsStruct.Exp = obj["buildings"][i]["xpReward"].AsInt;
            GlobalVars.Instance.buildingBalanceParams.Add(parsStruct);
        }
        #endregion

        #region science
        // 40 research rows are read from the table, and two more entries are appended after the
        // loop from values written in code.
        for (int i = 0; i < 40; i++)
        {
            var parsStruct = new ScienceBalanceParams();
            parsStruct.Id = obj["science"][i]["researchId"].AsInt;
            parsStruct.TypeId = obj["science"][i]["researchTypeId"].AsInt;
            parsStruct.LvlLab = obj["science"][i]["labLevelRequired"].AsInt;
            parsStruct.ReqId = obj["science"][i]["researchIdRequired"].AsInt;
            parsStruct.OpenVfxId = obj["science"][i]["vfxIdGain"].AsInt;
            parsStruct.BoostA = obj["science"][i]["actorXpBoost"].AsInt;
            parsStruct.BoostD = obj["science"][i]["directorXpBoost"].AsInt;
            parsStruct.BoostS = obj["science"][i]["screenwriterXpBoost"].AsInt;
            parsStruct.BoostC = obj["science"][i]["cameramanXpBoost"].AsInt;
            parsStruct.BoostV = obj["science"][i]["vfxXpBoost"].AsInt;
            parsStruct.MapWorkshop = obj["science"][i]["workshopLevelLimit"].AsInt;
            parsStruct.MapStoreLvl = obj["science"][i]["storeLevelLimit"].AsInt;
            parsStruct.MapFanLvl = obj["science"][i]["fanclubLevelLimit"].AsInt;
            parsStruct.CostMm = obj["science"][i]["movieMagicPrice"].AsInt;
            parsStruct.TimeMin = obj["science"][i]["researchTime"].AsInt;
            // The transmute and multi-genre columns are stored as integers, not booleans, in the
            // same way the two entries below set them to 1.
            parsStruct.IsTransmuteAvailable = obj["science"][i]["transmuteActive"].AsInt;
            parsStruct.IsMultiGenreAvailable = obj["science"][i]["multiGenreActive"].AsInt;
            GlobalVars.Instance.scienceBalanceParams.Add(parsStruct);
        }

        // This entry and the next are built in code, not read from the JSON, and come after the 40
        // table rows, so they sit at indexes 40 and 41. Only Id, lab level, time, cost and one
        // availability flag are set. Every other field keeps the default of a new object.
        GlobalVars.Instance.scienceBalanceParams.Add(new ScienceBalanceParams
        {
            Id = 42,
            IsTransmuteAvailable = 1,
            LvlLab = 1,
            TimeMin = 10,
            CostMm = 200
        });

        // The second code-built entry sets the multi-genre flag where the first sets the transmute
        // flag. It also requires a higher lab level, a longer time and a higher cost.
        GlobalVars.Instance.scienceBalanceParams.Add(new ScienceBalanceParams
        {
            Id = 43,
            IsMultiGenreAvailable = 1,
            LvlLab = 2,
            TimeMin = 120,
            CostMm = 500
        });
        #endregion
        #region characters_revenue
        // Revenue per level reuses SalaryParams, so in this collection the *Price fields hold
        // revenue, not salary. VfxPrice is never assigned here and keeps its default.
        for (int i = 0; i < 25; i++)
        {
            SalaryParams parsStruct = new SalaryParams();
            parsStruct.CharacterLevel = obj["characters_revenue"][i]["characterLevel"].AsInt;
            parsStruct.ActorPrice = obj["characters_revenue"][i]["actorRevenue"].AsInt;
            parsStruct.CameraPrice = obj["characters_revenue"][i]["cameramenRevenue"].AsInt;
            parsStruct.DirectorPrice = obj["characters_revenue"][i]["directorRevenue"].AsInt;
            parsStruct.ScreenwriterPrice = obj["characters_revenue"][i]["screenwriterRevenue"].AsInt;
            GlobalVars.Instance.revenueBalanceParams.Add(parsStruct);
        }
        #endregion

        #region contracts_hangar
        // 12 hangar contract rows.
        for (int i = 0; i < 12; i++)
        {
            HangarContractParams parsStruct = new HangarContractParams();
            // Genre, staff type and setting get the same fixed values for every row and are not
            // read from the JSON.
            parsStruct.genre = FilmGenres.Comedy;
            parsStruct.staffType = CharacterType.actor;
            parsStruct.setting = Setting.Adventure;
            parsStruct.id = obj["contracts_hangar"][i]["id"].AsInt;
            parsStruct.mainOfficeLevel = obj["contracts_hangar"][i]["mainOfficeLvl"].AsInt;
            parsStruct.skillValMin = obj["contracts_hangar"][i]["starMin"].AsInt;
            parsStruct.skillValMax = obj["contracts_hangar"][i]["starMax"].AsInt;
            // timeCostDollar fills timeCostHardVal, and rewardCharXp fills minRewardCharXp,
            // although there is only one xp column.
            parsStruct.timeCostHardVal = obj["contracts_hangar"][i]["timeCostDollar"].AsInt;
            parsStruct.minRewardMM = obj["contracts_hangar"][i]["rewardMinMM"].AsInt;
            parsStruct.maxRewardMM = obj["contracts_hangar"][i]["rewardMaxMM"].AsInt;
            parsStruct.minRewardCharXp = obj["contracts_hangar"][i]["rewardCharXp"].AsInt;
            parsStruct.hardContractTime = obj["contracts_hangar"][i]["HContractTime"].AsInt;
            parsStruct.expirySec = obj["contracts_hangar"][i]["expirySec"].AsInt;
            // The four chance columns are stored as read integers, with no check that they sum to
            // any total.
            parsStruct.itemChance = obj["contracts_hangar"][i]["itemChance"].AsInt;
            parsStruct.commonChance = obj["contracts_hangar"][i]["commonChance"].AsInt;
            parsStruct.rareChance = obj["contracts_hangar"][i]["rareChance"].AsInt;
            parsStruct.uniqueChance = obj["contracts_hangar"][i]["uniqueChance"].AsInt;
            GlobalVars.Instance.hangarContractsParams.Add(parsStruct);
        }
        #endregion

        #region contracts_script
        // Six script contract rows keyed by building level.
        for (int i = 0; i < 6; i++)
        {
            ScenarioContractsParams parsStruct = new ScenarioContractsParams();
            parsStruct.BuildingLevel = obj["contracts_script"][i]["buildingLvl"].AsInt;
            parsStruct.StarsMin = obj["contracts_script"][i]["starMin"].AsInt;
            parsStruct.StarsMax = obj["contracts_script"][i]["starMax"].AsInt;
            parsStruct.RewardCharExp = obj["contracts_script"][i]["rewardCharXp"].AsInt;
            // Column and field names differ here: timeK fills TimeInSeconds, expiryK fills
            // TimeContractLife, and the two timeCost columns fill the per-second reward fields.
            parsStruct.TimeInSeconds = obj["contracts_script"][i]["timeK"].AsInt;
            parsStruct.TimeContractLife = obj["contracts_script"][i]["expiryK"].AsInt;
            parsStruct.RewardDollarPerSecond = obj["contracts_script"][i]["timeCostDollar"].AsInt;
            // Movie magic per second is read as a float, while the dollar rate on the line above
            // is read as an integer.
            parsStruct.RewardMovieMagicPerSecond = obj["contracts_script"][i]["timeCostMM"].AsFloat;
            parsStruct.ChanceToDropAnyItem = obj["contracts_script"][i]["itemChance"].AsInt;
            parsStruct.ChanceToDropCommonItem = obj["contracts_script"][i]["commonChance"].AsInt;
            parsStruct.ChanceToDropRareItem = obj["contracts_script"][i]["rareChance"].AsInt;
            parsStruct.ChanceToDropUniqueItem = obj["contracts_script"][i]["uniqueChance"].AsInt;
            GlobalVars.Instance.scenarioContractsParamsBalanceParams.Add(parsStruct);
        }
        #endregion

        #region contracts_vfx
        // Nine vfx contract rows, one per building level. Rewards come as min/max pairs for
        // dollars and for movie magic.
        for (int i = 0; i < 9; i++)
        {
            VfxContractsParams parsStruct = new VfxContractsParams();
            parsStruct.BuildingLevel = obj["contracts_vfx"][i]["buildingLvl"].AsInt;
            // timeK fills TimeCoef here, while in the script contracts above the same column name
            // fills TimeInSeconds.
            parsStruct.TimeCoef = obj["contracts_vfx"][i]["timeK"].AsInt;
            parsStruct.RewardDollarMin = obj["contracts_vfx"][i]["rewardMinDollar"].AsInt;
            parsStruct.RewardDollarMax = obj["contracts_vfx"][i]["rewardMaxDollar"].AsInt;
            parsStruct.RewardMovieMagicMin = obj["contracts_vfx"][i]["rewardMinMM"].AsInt;
            parsStruct.RewardMovieMagicMax = obj["contracts_vfx"][i]["rewardMaxMM"].AsInt;
            parsStruct.RewardCharExp = obj["contracts_vfx"][i]["rewardCharXp"].AsInt;
            parsStruct.TimeContractLifeInSeconds = obj["contracts_vfx"][i]["expirySec"].AsInt;
            parsStruct.ChanceToDropAnyItem = obj["contracts_vfx"][i]["itemChance"].AsInt;
            parsStruct.ChanceToDropCommonItem = obj["contracts_vfx"][i]["commonChance"].AsInt;
            parsStruct.ChanceToDropRareItem = obj["contracts_vfx"][i]["rareChance"].AsInt;
            parsStruct.ChanceToDropUniqueItem = obj["contracts_vfx"][i]["uniqueChance"].AsInt;
            GlobalVars.Instance.vfxContractsParamsBalanceParams.Add(parsStruct);
        }
        #endregion

        #region time_cost
        // Five speed-up brackets. Each pairs an upper limit in seconds with a cost.
        for (int i = 0; i < 5; i++)
        {
            var parsStruct = new SpeedUpCostParams();
            parsStruct.TopSecondsLimit = obj["time_cost"][i]["timeS"].AsInt;
            // costPop is read as a float and cast to int, which drops the fraction toward zero:
            // 12.9 becomes 12.
            parsStruct.Cost = (int)obj["time_cost"][i]["costPop"].AsFloat;
            GlobalVars.Instance.speedUpCostBalanceParams.Add(parsStruct);
        }
        #endregion

        #region decorations
        // Both arrays are resized to exactly 41 slots before the loop writes them by index.
        // Array.Resize keeps existing elements up to the new length and creates a new array when
        // the field is null. So this region overwrites slots instead of appending.
        System.Array.Resize(ref GlobalVars.Instance.fits, 41);
        System.Array.Resize(ref GlobalVars.Instance.decorParams, 41);
        // fits[i] and decorParams[i] are filled from the same row, so the two arrays stay aligned
        // by index.
        for (int i = 0; i < 41; i++)
        {
            MainFit fit = new MainFit();
            // Enum.Parse is case-sensitive here and throws on a name that is not a Setting member.
            // The throw stops the whole load at this row, and the regions before it keep what they
            // appended.
            fit.setting = (Setting)System.Enum.Parse(typeof(Setting), obj["decorations"][i]["settingType"].Value);
            // The rareness cell must match a RarityLevel member name exactly; otherwise Enum.Parse
            // throws as above.
            fit.rarity = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), obj["decorations"][i]["rareness"].Value);
            // Every fit gets exactly six genre slots, filled in a fixed order set by the switch
            // rather than by the column order in the JSON.
            System.Array.Resize(ref fit.genres, 6);
            for (int j = 0; j < 6; j++)
            {
                SubFit subFit = new SubFit();
                // Slot order is Drama, Romance, Action, Horror, Scifi, Comedy, so genres[2] of a
                // fit built here is always its Action fit. Code that reads genres by position
                // depends on this order.
                switch (j)
                {
                    case 0:
                        subFit.genre = FilmGenres.Drama;
                        subFit.fit = obj["decorations"][i]["drama"].AsInt;
                        break;
                    case 1:
                        subFit.genre = FilmGenres.Romance;
                        subFit.fit = obj["decorations"][i]["romance"].AsInt;
                        break;
                    case 2:
                        subFit.genre = FilmGenres.Action;
                        subFit.fit = obj["decorations"][i]["action"].AsInt;
                        break;
                    case 3:
                        subFit.genre = FilmGenres.Horror;
                        subFit.fit = obj["decorations"][i]["horror"].AsInt;
                        break;
                    case 4:
                        subFit.genre = FilmGenres.Scifi;
                        subFit.fit = obj["decorations"][i]["sciFi"].AsInt;
                        break;
                    case 5:
                        subFit.genre = FilmGenres.Comedy;
                        subFit.fit = obj["decorations"][i]["comedy"].AsInt;
                        break;
                }
                // The slot index j, not the genre, decides where each SubFit goes.
                fit.genres[j] = subFit;
            }
            // The decor id and three craft part ids are read after the genre slots. The decor id
            // is then also used to build the key for the localized name.
            fit.decorId = obj["decorations"][i]["decorID"].AsInt;
            fit.craftPart1Id = obj["decorations"][i]["part1ID"].AsInt;
            fit.craftPart2Id = obj["decorations"][i]["part2ID"].AsInt;
            fit.craftPart3Id = obj["decorations"][i]["part3ID"].AsInt;
            DecorationParams decorParam = new DecorationParams();
            decorParam.decorId = fit.decorId;
            // The lookup key is "d" followed by the decor id, so decorId 7 looks up "d7".
            decorParam.decorName = Utils.FindTextInDecorationsLocKit("d" + fit.decorId);
            decorParam.setting = fit.setting;
            decorParam.rarity = fit.rarity;
            decorParam.decorId = fit.decorId;
            // Written by index, so a decoration's parameters and its fit share position i.
            GlobalVars.Instance.decorParams[i] = decorParam;
            GlobalVars.Instance.fits[i] = fit;
        }
        #endregion

        #region map_upgrade
        // Three map upgrade levels. The two revenue columns are floats; the rest are integers.
        for (int i = 0; i < 3; i++)
        {
            MapUpgradesParams parsStruct = new MapUpgradesParams();
            parsStruct.UpgradeLevel = obj["map_upgrade"][i]["upgradeLevel"].AsInt;
            parsStruct.FanClubPrice = obj["map_upgrade"][i]["fanclubPrice"].AsInt;
            parsStruct.FanClubRevenue = obj["map_upgrade"][i]["fanclubRevenue"].AsFloat;
            parsStruct.StorePrice = obj["map_upgrade"][i]["storePrice"].AsInt;
            parsStruct.StoreRevenue = obj["map_upgrade"][i]["storeRevenue"].AsFloat;
            parsStruct.StoreProfitBoostPercent = obj["map_upgrade"][i]["storeProfitBoostPercent"].AsInt;
            // storeItemTtl fills StoreTimeForNewSupply, and workshopDeliveryPricePremium fills
            // WorkshopDeliveryPopcorn.
            parsStruct.StoreTimeForNewSupply = obj["map_upgrade"][i]["storeItemTtl"].AsInt;
            parsStruct.WorkshopPrice = obj["map_upgrade"][i]["workshopPrice"].AsInt;
            parsStruct.WorkshopDeliveryPopcorn = obj["map_upgrade"][i]["workshopDeliveryPricePremium"].AsInt;
            GlobalVars.Instance.mapUpgradesBalanceParams.Add(parsStruct);
        }
        #endregion

        #region decor_fit
        // Three rows, each with thresholds for a bad, neutral and good fit and the rating for
        // each.
        for (int i = 0; i < 3; i++)
        {
            DecorationBonusForFilm parsStruct = new DecorationBonusForFilm();
            parsStruct.Bad = obj["decor_fit"][i]["bad"].AsInt;
            parsStruct.Neutral = obj["decor_fit"][i]["neutral"].AsInt;
            parsStruct.Good = obj["decor_fit"][i]["good"].AsInt;
            parsStruct.RatingBad = obj["decor_fit"][i]["ratingBad"].AsInt;
            parsStruct.RatingNeutral = obj["decor_fit"][i]["ratingNeutral"].AsInt;
            parsStruct.RatingGood = obj["decor_fit"][i]["ratingGood"].AsInt;
            GlobalVars.Instance.decorationBonuses.Add(parsStruct);
        }
        #endregion

        #region dollar_cost
        // Six dollar packs priced in popcorn.
        for (int i = 0; i < 6; i++)
        {
            DollarCost parsStruct = new DollarCost();
            parsStruct.DollarAmount = obj["dollar_cost"][i]["dollarAmount"].AsInt;
            parsStruct.CostPopcorn = obj["dollar_cost"][i]["costPop"].AsInt;
            GlobalVars.Instance.dollarCostBalance.Add(parsStruct);
        }
        #endregion

        #region mm_cost
        // Six movie magic packs priced in popcorn, with the same shape as the dollar table above.
        for (int i = 0; i < 6; i++)
        {
            MovieMagicCost parsStruct = new MovieMagicCost();
            parsStruct.MovieMagicAmount = obj["mm_cost"][i]["mmAmount"].AsInt;
            parsStruct.CostPopcorn = obj["mm_cost"][i]["costPop"].AsInt;
            GlobalVars.Instance.movieMagicCostBalance.Add(parsStruct);
        }
        #endregion

        #region lvlup_cost
        // 25 level-up rows, each with the movie magic cost and the required academy level for that
        // level.
        for (int i = 0; i < 25; i++)
        {
            LvlUpCosts parsStruct = new LvlUpCosts();
            parsStruct.lvl = obj["lvlup_cost"][i]["level"].AsInt;
            parsStruct.movieMagicCost = obj["lvlup_cost"][i]["mmCost"].AsInt;
            parsStruct.academyLevel = obj["lvlup_cost"][i]["academyLvl"].AsInt;
            GlobalVars.Instance.StaffLvlupCosts.Add(parsStruct);
        }
        #endregion

        #region item_cost
        // Three item price rows, each with a popcorn buy price and a dollar sell price.
        for (int i = 0; i < 3; i++)
        {
            ItemsCostsList parsStruct = new ItemsCostsList();
            // Rarity is cast from an integer code here, while most rarity columns in this method
            // are parsed from names. The cast does not check the number against RarityLevel's
            // defined members.
            parsStruct.rarity = (RarityLevel)obj["item_cost"][i]["rarity"].AsInt;
            parsStruct.premValBuyPrice = obj["item_cost"][i]["popCost"].AsInt;
            parsStruct.hardValSellPrice = obj["item_cost"][i]["dollarCost"].AsInt;
            GlobalVars.Instance.itemsCostsList.Add(parsStruct);
        }
        #endregion

        #region marketing_cards
        // 12 marketing cards. This is the collection the guard at the top tests, so once this loop
        // has added an entry, a later call returns at the guard.
        for (int i = 0; i < 12; i++)
        {
            MarketingCardsBalanceParams parsStruct = new MarketingCardsBalanceParams();
            parsStruct.Id = obj["marketing_cards"][i]["cardId"].AsInt;
            // The rarity string is parsed case-sensitively into MarketingCardLevel. A name that is
            // not a member throws.
            parsStruct.Rarity = (MarketingCardLevel)System.Enum.Parse(typeof(MarketingCardLevel), (string)obj["marketing_cards"][i]["rarity"]);
            parsStruct.MultigenreChance = obj["marketing_cards"][i]["chanceMultigenre"].AsInt;
            parsStruct.RevDoll = obj["marketing_cards"][i]["boostRev"].AsInt;
            parsStruct.RevMovieMagic = obj["marketing_cards"][i]["boostMM"].AsInt;
            GlobalVars.Instance.marketingCardsBalanceParams.Add(parsStruct);
        }
        #endregion

        #region global
        // Global settings come as one row per parameter, each a name and a value. Unlike most
        // tables above, the row count comes from the JSON and rows may appear in any order.
        GlobalVarsBalanceParams parsGlobal = new GlobalVarsBalanceParams();
        // Every row is visited, and a name that matches no case is skipped. A name that appears
        // twice overwrites its field with the later value, but for the cost collections it adds a
        // second entry.
        for (int i = 0; i < obj["global"].Count; i++)
        {
            JSONNode node = obj["global"][i];
            string str;
            if ((str = (string)node["paramName"]) != null)
            {
                switch (str)
                {
                    case "xp_scene_c_k":
                        // Most values are read as floats and truncated to int, so 2.7 is stored as
                        // 2. MultiGenreSalaryK keeps its fraction, and the names from
                        // resume1_costDollar onward are read with AsInt.
                        parsGlobal.SceneExpCommon = (int)node["value"].AsFloat;
                        break;
                    case "xp_scene_r_k":
                        parsGlobal.SceneExpRare = (int)node["value"].AsFloat;
                        break;
                    case "xp_scene_u_k":
                        parsGlobal.SceneExpUnique = (int)node["value"].AsFloat;
                        break;
                    case "xp_scene_e_k":
                        parsGlobal.SceneExpEpic = (int)node["value"].AsFloat;
                        break;
                    case "xp_scene_notrailer_k":
                        parsGlobal.SceneExpForActorsWithoutTrailer = (int)node["value"].AsFloat;
                        break;
                    case "map_basePriceOfficeDollar":
                        parsGlobal.MapBuyBaseOfficePrice = (int)node["value"].AsFloat;
                        break;
                    case "map_buyAnotherOfficeCoefficient":
                        // This coefficient is truncated like the rest, so 1.5 in the sheet is
                        // stored as 1.
                        parsGlobal.MapBuyAnotherOfficeCoefficient = (int)node["value"].AsFloat;
                        break;
                    case "map_priceMidwest":
                        parsGlobal.MapRegionMidwestPrice = (int)node["value"].AsFloat;
                        break;
                    case "map_priceSouth":
                        parsGlobal.MapRegionSouthPrice = (int)node["value"].AsFloat;
                        break;
                    case "map_priceEast":
                        parsGlobal.MapRegionEastPrice = (int)node["value"].AsFloat;
                        break;
                    case "map_cityBoostSmall":
                        parsGlobal.MapSmallCityBoost = (int)node["value"].AsFloat;
                        break;
                    case "map_cityBoostBig":
                        parsGlobal.MapBigCityBoost = (int)node["value"].AsFloat;
                        break;
                    case "start_dollar":
                        parsGlobal.StartDollars = (int)node["value"].AsFloat;
                        break;
                    case "start_mm":
                        parsGlobal.StartMovieMagic = (int)node["value"].AsFloat;
                        break;
                    case "start_pop":
                        parsGlobal.StartPopcorn = (int)node["value"].AsFloat;
                        break;
                    case "crowbar_cost":
                        parsGlobal.CrowbarCost = (int)node["value"].AsFloat;
                        break;
                    case "crowbar_costPremium":
                        parsGlobal.PremiumCrowbarCost = (int)node["value"].AsFloat;
                        break;
                    case "movieMagicMin":
                        parsGlobal.MinMovieMagicForFilm = (int)node["value"].AsFloat;
                        break;
                    case "hire_k":
                        parsGlobal.HireModifier = (int)node["value"].AsFloat;
                        break;
                    case "deliverySettingChangePop":
                        parsGlobal.DeliveryChangeSettingCost = (int)node["value"].AsFloat;
                        break;
                    case "trailerSlotPopCost":
                        parsGlobal.TrailerSlotCostInPopcorn = (int)node["value"].AsFloat;
                        break;
                    case "vfxRefreshTrendCost":
                        parsGlobal.VfxRefreshTrendsCostInDollars = (int)node["value"].AsFloat;
                        break;
                    case "demandBoostCoeff":
                        parsGlobal.DemandBoostCoeff = (int)node["value"].AsFloat;
                        break;
                    case "demandBoostPopCost":
                        parsGlobal.DemandBoostPopcornCost = (int)node["value"].AsFloat;
                        break;
                    case "multiGenreSalaryK":
                        // The only global read as a float and stored without a cast.
                        parsGlobal.MultiGenreSalaryK = node["value"].AsFloat;
                        break;
                    case "resume1_costDollar":
                        // The four resume costs all append to the same collection, so their
                        // positions follow the order of the rows in the JSON, not the digit in the
                        // name. With rows in name order, position 0 holds resume1_costDollar.
                        GlobalVars.Instance.storeStaffSlotsCosts.Add(node["value"].AsInt);
                        break;
                    case "resume2_costDollar":
                        GlobalVars.Instance.storeStaffSlotsCosts.Add(node["value"].AsInt);
                        break;
                    case "resume3_costDollar":
                        GlobalVars.Instance.storeStaffSlotsCosts.Add(node["value"].AsInt);
                        break;
                    case "resume4_costDollar":
                        GlobalVars.Instance.storeStaffSlotsCosts.Add(node["value"].AsInt);
                        break;
                    case "inventory1_costPop":
                        // The four inventory page costs follow the same pattern: position follows
                        // row order in the JSON.
                        GlobalVars.Instance.craftPagesCosts.Add(node["value"].AsInt);
                        break;
                    case "inventory2_costPop":
                        GlobalVars.Instance.craftPagesCosts.Add(node["value"].AsInt);
                        break;
                    case "inventory3_costPop":
                        GlobalVars.Instance.craftPagesCosts.Add(node["value"].AsInt);
                        break;
                    case "inventory4_costPop":
                        GlobalVars.Instance.craftPagesCosts.Add(node["value"].AsInt);
                        break;
                    case "resume_time":
                        // Written straight onto GlobalVars, not onto parsGlobal.
                        GlobalVars.Instance.resetResumesTime = node["value"].AsInt;
                        break;
                    case "guildCreatePriceDollar":
                        parsGlobal.GuildCreatePriceInDollars = node["value"].AsInt;
                        break;
                    case "popcornManHQLevelStart":
                        parsGlobal.PopcornManHqLevelStart = node["value"].AsInt;
                        break;
                    case "popcornManRefreshSec":
                        parsGlobal.PopcornManRefreshSec = node["value"].AsInt;
                        break;
                    case "popcornManPopcornMin":
                        parsGlobal.PopcornManPopcornMin = node["value"].AsInt;
                        break;
                    case "popcornManPopcornMax":
                        parsGlobal.PopcornManPopcornMax = node["value"].AsInt;
                        break;
                    case "popcornManFreePopcornAttemtsDay":
                        parsGlobal.PopcornManFreePopcornAttemtsDay = node["value"].AsInt;
                        break;
                    case "dailydeal_bonus":
                        parsGlobal.DailyDealBonus = node["value"].AsInt;
                        break;
                    case "shopDailyDealRefreshSec":
                        parsGlobal.ShopDailyDealRefreshSec = node["value"].AsInt;
                        break;
                    case "resume_refresh_costPopcorn":
                        parsGlobal.UpdateResumesPriceInPopcorn = node["value"].AsInt;
                        break;
                    case "start_resumeslot":
                        parsGlobal.OpenResumeSlots = node["value"].AsInt;
                        // The starting resume slot count is stored in two places: on the balance
                        // object and as the shop slot count on GlobalVars.
                        GlobalVars.Instance.shopStaffSlotsCount = parsGlobal.OpenResumeSlots;
                        break;
                }
            }
        }
        // parsGlobal is published only after every global row has been read, so the balance object
        // is replaced as a whole here.
        GlobalVars.Instance.globalVarsBalanceParams = parsGlobal;
        #endregion

        #region studio_expand
        // 21 expansion steps are written by index, and the boost column fills blocksCount.
        // studioExpandPrices is not resized here, so it must already have at least 21 slots before
        // this runs.
        for (int i = 0; i < 21; i++)
            GlobalVars.Instance.studioExpandPrices[i] = new StudioExpand
            {
                step = obj["studio_expand"][i]["step"].AsInt,
                price = obj["studio_expand"][i]["price"].AsInt,
                pricePopcorn = obj["studio_expand"][i]["pricePopcorn"].AsInt,
                blocksCount = obj["studio_expand"][i]["boost"].AsInt,
            };
        #endregion

        #region rival_studios
        // 12 rival rows, each holding ten pairs of studio id and revenue read column by column.
        for (int i = 0; i < 12; i++)
        {
            var parsStruct = new RivalStudiosBalanceParams();
            parsStruct.MainOfficeLevel = obj["rival_studios"][i]["mainOfficeLvl"].AsInt;
            parsStruct.Movie1StudioId = obj["rival_studios"][i]["movie1_studio"].AsInt;
            parsStruct.Movie1Revenue = obj["rival_studios"][i]["movie1_revenue"].AsInt;
            parsStruct.Movie2StudioId = obj["rival_studios"][i]["movie2_studio"].AsInt;
            parsStruct.Movie2Revenue = obj["rival_studios"][i]["movie2_revenue"].AsInt;
            parsStruct.Movie3StudioId = obj["rival_studios"][i]["movie3_studio"].AsInt;
            parsStruct.Movie3Revenue = obj["rival_studios"][i]["movie3_revenue"].AsInt;
            parsStruct.Movie4StudioId = obj["rival_studios"][i]["movie4_studio"].AsInt;
            parsStruct.Movie4Revenue = obj["rival_studios"][i]["movie4_revenue"].AsInt;
            parsStruct.Movie5StudioId = obj["rival_studios"][i]["movie5_studio"].AsInt;
            parsStruct.Movie5Revenue = obj["rival_studios"][i]["movie5_revenue"].AsInt;
            parsStruct.Movie6StudioId = obj["rival_studios"][i]["movie6_studio"].AsInt;
            parsStruct.Movie6Revenue = obj["rival_studios"][i]["movie6_revenue"].AsInt;
            parsStruct.Movie7StudioId = obj["rival_studios"][i]["movie7_studio"].AsInt;
            parsStruct.Movie7Revenue = obj["rival_studios"][i]["movie7_revenue"].AsInt;
            parsStruct.Movie8StudioId = obj["rival_studios"][i]["movie8_studio"].AsInt;
            parsStruct.Movie8Revenue = obj["rival_studios"][i]["movie8_revenue"].AsInt;
            parsStruct.Movie9StudioId = obj["rival_studios"][i]["movie9_studio"].AsInt;
            parsStruct.Movie9Revenue = obj["rival_studios"][i]["movie9_revenue"].AsInt;
            parsStruct.Movie10StudioId = obj["rival_studios"][i]["movie10_studio"].AsInt;
            parsStruct.Movie10Revenue = obj["rival_studios"][i]["movie10_revenue"].AsInt;
            GlobalVars.Instance.rivalStudiosBalanceParams.Add(parsStruct);
        }
        #endregion

        #region login_reward
        // Seven daily login rows, one per day number, each with dollar, movie magic and popcorn
        // rewards.
        for (int i = 0; i < 7; i++)
        {
            var parsStruct = new DailyRewardBalanceParams();
            parsStruct.DayNumber = obj["login_reward"][i]["dayNumber"].AsInt;
            parsStruct.MoneyReward = obj["login_reward"][i]["dollarReward"].AsInt;
            parsStruct.MovieMagicReward = obj["login_reward"][i]["mmReward"].AsInt;
            parsStruct.PopcornReward = obj["login_reward"][i]["popcornReward"].AsInt;

            // A cell holding "0" means no card reward and maps to None. Any other text must be an
            // exact MarketingCardLevel name, or Enum.Parse throws.
            if (obj["login_reward"][i]["cardRewardRarity"].Value == "0")
                parsStruct.CardRewardLevel = MarketingCardLevel.None;
            else
                parsStruct.CardRewardLevel = (MarketingCardLevel)System.Enum.Parse(typeof(MarketingCardLevel), (string)obj["login_reward"][i]["cardRewardRarity"]);
            // The same "0" rule applies to the decoration reward, mapping to RarityLevel.none.
            if (obj["login_reward"][i]["decorationRewardRarity"].Value == "0")
                parsStruct.DecorationRewardRarity = RarityLevel.none;
            else
                parsStruct.DecorationRewardRarity = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), (string)obj["login_reward"][i]["decorationRewardRarity"]);
            // Item rarity follows the same "0" rule as the two checks above.
            if (obj["login_reward"][i]["itemRewardRarity"].Value == "0")
                parsStruct.ItemRarity = RarityLevel.none;
            else
                parsStruct.ItemRarity = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), (string)obj["login_reward"][i]["itemRewardRarity"]);

            GlobalVars.Instance.dailyRewardsBalanceParams.Add(parsStruct);
        }
        #endregion

        #region demand
        // 12 demand rows. dmnd_k fills DownCoef and dmnd_b fills UpCoef, both as integers.
        for (int i = 0; i < 12; i++)
        {
            var parsStruct = new DemandBalanceParams();
            parsStruct.MainOfficeLevel = obj["demand"][i]["mainOfficeLvl"].AsInt;
            parsStruct.DownCoef = obj["demand"][i]["dmnd_k"].AsInt;
            parsStruct.UpCoef = obj["demand"][i]["dmnd_b"].AsInt;
            GlobalVars.Instance.demandBalanceParams.Add(parsStruct);
        }
        #endregion

        #region delivery_cost_time
        // 12 delivery rows keyed by main office level, each with a dollar cost and a delivery
        // time.
        for (int i = 0; i < 12; i++)
        {
            var parsStruct = new DeliveryBalanceParams();
            parsStruct.MainOfficeLevel = obj["delivery_cost_time"][i]["mainOfficeLvl"].AsInt;
            parsStruct.DeliveryPrice = obj["delivery_cost_time"][i]["dollarCost"].AsInt;
            parsStruct.DeliveryTime = obj["delivery_cost_time"][i]["deliveryTime"].AsInt;
            GlobalVars.Instance.deliveryBalanceParams.Add(parsStruct);
        }
        #endregion

        #region item_chance
        // Three drop-chance rows, each with a rarity parsed by exact name and the chances for four
        // item slots.
        for (int i = 0; i < 3; i++)
        {
            var parsStruct = new ItemDropChance();
            parsStruct.RarityLevel = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), (string)obj["item_chance"][i]["rarity"]);
            parsStruct.Item1Chance = obj["item_chance"][i]["item1Chance"].AsInt;
            parsStruct.Item2Chance = obj["item_chance"][i]["item2Chance"].AsInt;
            parsStruct.Item3Chance = obj["item_chance"][i]["item3Chance"].AsInt;
            parsStruct.Item4Chance = obj["item_chance"][i]["item4Chance"].AsInt;
            GlobalVars.Instance.itemDropChanceBalanceParams.Add(parsStruct);
        }
        #endregion

        #region resume_refresh
        // 12 resume refresh timers keyed by main office level, stored as level/value pairs.
        for (int i = 0; i < 12; i++)
        {
            var parsStruct = new LvlValueRelation();
            parsStruct.Lvl = obj["resume_refresh"][i]["mainOfficeLvl"].AsInt;
            parsStruct.Value = obj["resume_refresh"][i]["resume_time"].AsInt;
            GlobalVars.Instance.resumeRefreshTimers.Add(parsStruct);
        }
        #endregion

        #region resume_level_chance
        // 61 rows, one per studio level, giving the chance of resumes at levels 1, 3, 5, 8 and 10.
        for (int i = 0; i < 61; i++)
        {
            var parsStruct = new ResumeLevelChance();
            parsStruct.StudioLevel = obj["resume_level_chance"][i]["studioLevel"].AsInt;
            parsStruct.Level1Chance = obj["resume_level_chance"][i]["levelOneChance"].AsInt;
            parsStruct.Level3Chance = obj["resume_level_chance"][i]["levelThreeChance"].AsInt;
            parsStruct.Level5Chance = obj["resume_level_chance"][i]["levelFiveChance"].AsInt;
            parsStruct.Level8Chance = obj["resume_level_chance"][i]["levelEightChance"].AsInt;
            parsStruct.Level10Chance = obj["resume_level_chance"][i]["levelTenChance"].AsInt;
            GlobalVars.Instance.resumeLevelChanceBalanceParams.Add(parsStruct);
        }
        #endregion

        #region Achievements

        // Reads 37 achievement rows, but not every row is stored: rows of three chart types are
        // dropped after parsing.
        for (int i = 0; i < 37; i++)
        {
            AchievementParams parsStruct = new AchievementParams();
            // The type string goes through Helper.FirstCharToUpper before Enum.Parse. The parse is
            // case-sensitive and throws if the result is not an AchievementType member, even for
            // rows that are dropped below.
            parsStruct.AchievementType = (AchievementType)System.Enum.Parse(typeof(AchievementType), Helper.FirstCharToUpper((string)obj["achievements"][i]["achievementType"]));
            parsStruct.Tier1Goal = obj["achievements"][i]["tier1"].AsInt;
            parsStruct.Tier2Goal = obj["achievements"][i]["tier2"].AsInt;
            parsStruct.Tier3Goal = obj["achievements"][i]["tier3"].AsInt;
            parsStruct.RewardPopcornTier1 = obj["achievements"][i]["rewardPopcornTier1"].AsInt;
            parsStruct.RewardPopcornTier2 = obj["achievements"][i]["rewardPopcornTier2"].AsInt;
            parsStruct.RewardPopcornTier3 = obj["achievements"][i]["rewardPopcornTier3"].AsInt;
            parsStruct.RewardMovieMagicTier1 = obj["achievements"][i]["rewardMovieMagicTier1"].AsInt;
            parsStruct.RewardMovieMagicTier2 = obj["achievements"][i]["rewardMovieMagicTier2"].AsInt;
            parsStruct.RewardMovieMagicTier3 = obj["achievements"][i]["rewardMovieMagicTier3"].AsInt;
            // Rows of the two chart-position types and the chart-points type are skipped. So
            // achievementBalanceParams holds 37 minus the number of such rows, and its positions
            // can differ from row numbers in the sheet.
            if (parsStruct.AchievementType == AchievementType.ClimbGlobalChartPosition
                || parsStruct.AchievementType == AchievementType.ClimbLocalChartPosition
                || parsStruct.AchievementType == AchievementType.GainGlobalChartPoints)
                continue;
            else
                GlobalVars.Instance.achievementBalanceParams.Add(parsStruct);
        }
        #endregion

        #region hangar_time
        // Three hangar build rows. BuildingType is fixed to hangar in code, not read from the
        // JSON.
        for (int i = 0; i < 3; i++)
        {
            BuildTimeParams buildTimeParams = new BuildTimeParams
            {
                BuildingNumber = obj["hangar_time"][i]["buildingNumber"].AsInt,
                SecondsToBuild = obj["hangar_time"][i]["buildTime"].AsInt,
                BuildingType = BuildingType.hangar,
                BuildPrice = obj["hangar_time"][i]["buildPrice"].AsInt
            };
            GlobalVars.Instance.buildTimeParams.Add(buildTimeParams);
        }
        #endregion

        #region dollar_mm_store
        // Two resource store rows, each with three tiers of amount, daily-deal amount and popcorn
        // cost.
        for (int i = 0; i < 2; i++)
        {
            JSONNode node = obj["dollar_mm_store"][i];
            BuyResourcesParams buyResourcesParams = new BuyResourcesParams
            {
                AmountTier1 = node["amount1"].AsInt,
                AmountTier1DailyDeal = node["amount1DailyDeal"].AsInt,
                CostTier1 = node["costPop1"].AsInt,
                AmountTier2 = node["amount2"].AsInt,
                AmountTier2DailyDeal = node["amount2DailyDeal"].AsInt,
                CostTier2 = node["costPop2"].AsInt,
                AmountTier3 = node["amount3"].AsInt,
                AmountTier3DailyDeal = node["amount3DailyDeal"].AsInt,
                CostTier3 = node["costPop3"].AsInt,
            };
            // The resource type comes from the resourceType cell or from the row index. Both
            // checks run and the second one wins. Row 0 marked "dollar" ends as Money, row 0
            // marked "mm" ends as MovieMagic, and row 1 always ends as MovieMagic whatever its
            // cell says.
            JSONNode item = node["resourceType"];
            if (item == "dollar" || i == 0)
                buyResourcesParams.BuyResourcesType = BuyResourcesType.Money;
            if (item == "mm" || i == 1)
                buyResourcesParams.BuyResourcesType = BuyResourcesType.MovieMagic;
            GlobalVars.Instance.buyResourcesParams.Add(buyResourcesParams);
        }
        #endregion

        #region training
        // 25 training rows, one per character level. premiumTrainingBoost fills PremiumtrainingXp.
        for (int i = 0; i < 25; i++)
        {
            TrainingParams trainingParams = new TrainingParams
            {
                CharLvl = obj["training"][i]["charLvl"].AsInt,
                AcademyLvlReq = obj["training"][i]["academyLvlReq"].AsInt,
                NormalTrainingXp = obj["training"][i]["normalTrainingXp"].AsInt,
                NormalTrainingCost = obj["training"][i]["normalTrainingCostDollar"].AsInt,
                NormalTrainingTime = obj["training"][i]["normalTrainingTime"].AsInt,
                PremiumtrainingXp = obj["training"][i]["premiumTrainingBoost"].AsInt,
                PremiumTrainingCost = obj["training"][i]["premiumTrainingCostDollar"].AsInt,
                PremiumTrainingTime = obj["training"][i]["premiumTrainingTime"].AsInt
            };
            GlobalVars.Instance.trainingParams.Add(trainingParams);
        }
        #endregion

        #region screenwriter_time
        // 25 writing times, one per screenwriter level, stored as level/value pairs.
        for (int i = 0; i < 25; i++)
        {
            var parsStruct = new LvlValueRelation();
            parsStruct.Lvl = obj["screenwriter_time"][i]["screenwriterLvl"].AsInt;
            parsStruct.Value = obj["screenwriter_time"][i]["timeToWrite"].AsInt;
            GlobalVars.Instance.scriptingTimers.Add(parsStruct);
        }
        #endregion

        #region transmute
        // Five transmute recipes. The result rarity is chosen by exact, capitalized string match.
        for (int i = 0; i < 5; i++)
        {
            // Starts at none, so a quality matching none of the three names below stays none.
            RarityLevel outRarity = RarityLevel.none;
            string input = (string)obj["transmute"][i]["itemQuality"];
            if (input == "Common")
                outRarity = RarityLevel.common;
            else if (input == "Rare")
                outRarity = RarityLevel.rare;
            else if (input == "Unique")
                outRarity = RarityLevel.unique;

            // Prices come as common, rare and unique part counts plus a hard-currency price read
            // from priceDollar.
            CraftTransmuteCombination parsStruct = new CraftTransmuteCombination
            {
                resultPartRarity = outRarity,
                priceCommon = obj["transmute"][i]["priceCommon"].AsInt,
                priceRare = obj["transmute"][i]["priceRare"].AsInt,
                priceUnique = obj["transmute"][i]["priceUnique"].AsInt,
                priceHardCurrency = obj["transmute"][i]["priceDollar"].AsInt
            };
            GlobalVars.Instance.craftTransmuteCombinations.Add(parsStruct);
        }
        #endregion

        #region rating_rewards_all
        // 12 rating reward brackets by place range. Rewards one to three are amount/count pairs;
        // rewards four to six are a count plus a rarity.
        for (int i = 0; i < 12; i++)
        {
            RatingRewardParams ratingRewardParams = new RatingRewardParams
            {
                RatingPlaceMin = obj["rating_rewards_all"][i]["ratingPlaceMin"].AsInt,
                RatingPlaceMax = obj["rating_rewards_all"][i]["ratingPlaceMax"].AsInt,
                RewardOneAmount = obj["rating_rewards_all"][i]["rewardOneAmount"].AsInt,
                RewardOneCount = obj["rating_rewards_all"][i]["rewardOneCount"].AsInt,
                RewardTwoAmount = obj["rating_rewards_all"][i]["rewardTwoAmount"].AsInt,
                RewardTwoCount = obj["rating_rewards_all"][i]["rewardTwoCount"].AsInt,
                RewardThreeAmount = obj["rating_rewards_all"][i]["rewardThreeAmount"].AsInt,
                RewardThreeCount = obj["rating_rewards_all"][i]["rewardThreeCount"].AsInt,
                RewardFourCount = obj["rating_rewards_all"][i]["rewardFourCount"].AsInt,
                RewardFiveCount = obj["rating_rewards_all"][i]["rewardFiveCount"].AsInt,
                RewardSixCount = obj["rating_rewards_all"][i]["rewardSixCount"].AsInt
            };
            // The rarity name is parsed only when the count is above zero. With a count of 0, the
            // amount cell is never parsed and the rarity is none, so that cell can hold anything.
            // With a count of 2, the cell must name a RarityLevel member exactly.
            if ((int)ratingRewardParams.RewardFourCount > 0)
            {
                ratingRewardParams.RewardFourRarity = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), (string)obj["rating_rewards_all"][i]["rewardFourAmount"]);
            }
            else
            {
                ratingRewardParams.RewardFourRarity = RarityLevel.none;
            }
            // Reward five follows the same count rule as reward four.
            if ((int)ratingRewardParams.RewardFiveCount > 0)
            {
                ratingRewardParams.RewardFiveRarity = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), (string)obj["rating_rewards_all"][i]["rewardFiveAmount"]);
            }
            else
            {
                ratingRewardParams.RewardFiveRarity = RarityLevel.none;
            }
            // Reward six follows the same count rule as reward four.
            if ((int)ratingRewardParams.RewardSixCount > 0)
            {
                ratingRewardParams.RewardSixRarity = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), (string)obj["rating_rewards_all"][i]["rewardSixAmount"]);
            }
            else
            {
                ratingRewardParams.RewardSixRarity = RarityLevel.none;
            }
            GlobalVars.Instance.ratingRewardBalanceParams.Add(ratingRewardParams);
        }
        #endregion

        #region league1_reward
        // 25 league reward rows. Unlike the table above, each row carries its league id and only
        // three amount/count rewards.
        for (int i = 0; i < 25; i++)
        {
            JSONNode node = obj["league1_reward"][i];
            RatingLeagueRewardParams ratingLeagueReward = new RatingLeagueRewardParams
            {
                LeagueNumber = node["leagueId"].AsInt,
                RatingPlaceMin = node["ratingPlaceMin"].AsInt,
                RatingPlaceMax = node["ratingPlaceMax"].AsInt,
                RewardOneAmount = node["rewardOneAmount"].AsInt,
                RewardOneCount = node["rewardOneCount"].AsInt,
                RewardTwoAmount = node["rewardTwoAmount"].AsInt,
                RewardTwoCount = node["rewardTwoCount"].AsInt,
                RewardThreeAmount = node["rewardThreeAmount"].AsInt,
                RewardThreeCount = node["rewardThreeCount"].AsInt
            };
            GlobalVars.Instance.ratingLeagueRewardBalanceParams.Add(ratingLeagueReward);
        }
        #endregion

        #region decor_cost
        // Three decoration prices in popcorn, with rarity parsed by exact name.
        for (int i = 0; i < 3; i++)
        {
            BuyDecorationsParams decorationsParams = new BuyDecorationsParams
            {
                Rarity = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), (string)obj["decor_cost"][i]["rarity"]),
                PriceInPopcorn = obj["decor_cost"][i]["popCost"].AsInt
            };
            GlobalVars.Instance.buyDecorationsParams.Add(decorationsParams);
        }
        #endregion

        #region pr_cards_buy
        // 12 marketing card shop rows keyed by main office level, each with a dollar price and
        // three rarity chances.
        for (int i = 0; i < 12; i++)
        {
            BuyMarketingCardParams buyMarketingCardParams = new BuyMarketingCardParams();
            buyMarketingCardParams.MainOfficeLevel = obj["pr_cards_buy"][i]["mainOfficeLvl"].AsInt;
            buyMarketingCardParams.PriceInDollars = obj["pr_cards_buy"][i]["cardPriceDollar"].AsInt;
            buyMarketingCardParams.CommonCardChance = obj["pr_cards_buy"][i]["commonChance"].AsInt;
            buyMarketingCardParams.RareCardChance = obj["pr_cards_buy"][i]["rareChance"].AsInt;
            buyMarketingCardParams.UniqueCardChance = obj["pr_cards_buy"][i]["uniqueChance"].AsInt;
            GlobalVars.Instance.buyMarketingCardParams.Add(buyMarketingCardParams);
        }
        #endregion

        #region characters_premium
        // 15 premium characters. Profession and both genres are parsed with ignoreCase true, so
        // "actor" and "Actor" both match, unlike the case-sensitive parses elsewhere in this
        // method.
        for (int i = 0; i < 15; i++)
        {
            PremiumStaffParams parsStruct = new PremiumStaffParams();
            parsStruct.id = obj["characters_premium"][i]["charId"].AsInt;
            parsStruct.gender = obj["characters_premium"][i]["charSex"].AsInt;
            parsStruct.staffType = (CharacterType)System.Enum.Parse(typeof(CharacterType), (string)obj["characters_premium"][i]["charProfession"], true);
            parsStruct.charLvl = obj["characters_premium"][i]["charLvl"].AsInt;
            parsStruct.genre1 = (FilmGenres)System.Enum.Parse(typeof(FilmGenres), (string)obj["characters_premium"][i]["genreOne"], true);
            parsStruct.genre1Skill = obj["characters_premium"][i]["genreOneSkill"].AsInt;
            parsStruct.genre2 = (FilmGenres)System.Enum.Parse(typeof(FilmGenres), (string)obj["characters_premium"][i]["genreTwo"], true);
            parsStruct.genre2Skill = obj["characters_premium"][i]["genreTwoSkill"].AsInt;
            parsStruct.visuals = obj["characters_premium"][i]["visuals"].AsInt;
            // Both names are taken from the node through its string conversion, with no
            // localization lookup.
            parsStruct.nameRu = obj["characters_premium"][i]["nameRu"];
            parsStruct.nameEng = obj["characters_premium"][i]["nameEng"];
            GlobalVars.Instance.premiumStaffParams.Add(parsStruct);
        }
        #endregion

        #region crates_chance
        // Exactly two crate rows are read, at indexes 0 and 1, each giving item counts per rarity.
        GlobalVars.Instance.deliveryItemsParams.Add(new DeliveryItemsParams
        {
            commonItemsCount = obj["crates_chance"][0]["commonItemsCount"].AsInt,
            rareItemsCount = obj["crates_chance"][0]["rareItemsCount"].AsInt,
            uniqueItemsCount = obj["crates_chance"][0]["uniqueItemsCount"].AsInt
        });
        GlobalVars.Instance.deliveryItemsParams.Add(new DeliveryItemsParams
        {
            commonItemsCount = obj["crates_chance"][1]["commonItemsCount"].AsInt,
            rareItemsCount = obj["crates_chance"][1]["rareItemsCount"].AsInt,
            uniqueItemsCount = obj["crates_chance"][1]["uniqueItemsCount"].AsInt
        });
        #endregion

        #region daily_quest_rewards
        // Three daily quest reward levels, each with points needed and currency amounts.
        for (int i = 0; i < 3; i++)
        {
            DailyQuestRewards parsStruct = new DailyQuestRewards();
            parsStruct.Popcorn = obj["daily_quest_rewards"][i]["popcornAmount"].AsInt;
            parsStruct.Money = obj["daily_quest_rewards"][i]["dollarAmount"].AsInt;
            parsStruct.MovieMagic = obj["daily_quest_rewards"][i]["movieMagicAmount"].AsInt;
            parsStruct.NeededPointsToGetReward = obj["daily_quest_rewards"][i]["pointsNeeded"].AsInt;
            // Card rarity comes as bronze, silver or gold and is stored as common, rare or unique.
            // Any other text leaves MarketingCardRarity at its default. The item rarity below, by
            // contrast, must be an exact RarityLevel name.
            string stRarity = obj["daily_quest_rewards"][i]["prCardRareness"].Value;
            if (stRarity == "bronze")
                parsStruct.MarketingCardRarity = RarityLevel.common;
            if (stRarity == "silver")
                parsStruct.MarketingCardRarity = RarityLevel.rare;
            if (stRarity == "gold")
                parsStruct.MarketingCardRarity = RarityLevel.unique;
            parsStruct.ItemRarity = (RarityLevel)System.Enum.Parse(typeof(RarityLevel), obj["daily_quest_rewards"][i]["itemRareness"].Value);
            GlobalVars.Instance.dailyQuestRewardsParams.Add(parsStruct);
        }
        #endregion

        #region daily_quest
        // 20 daily quest types, each with a min and max count.
        for (int i = 0; i < 20; i++)
        {
            DailyQuestInfos parsStruct = new DailyQuestInfos();
            parsStruct.MaxCount = obj["daily_quest"][i]["maxCount"].AsInt;
            parsStruct.MinCount = obj["daily_quest"][i]["minCount"].AsInt;
            // questType passes through Helper.FirstCharToUpper before the case-sensitive
            // Enum.Parse, which throws on an unknown name.
            parsStruct.DailyQuestJobType = (DailyQuestJobType)System.Enum.Parse(typeof(DailyQuestJobType), Helper.FirstCharToUpper(obj["daily_quest"][i]["questType"].Value));
            GlobalVars.Instance.dailyQuestInfosParams.Add(parsStruct);
        }
        #endregion

        #region character_tier
        // Five character tiers with level ranges. Tiers shift down by one as in the scenario
        // table, so qualityTier 3 becomes (FilmOrCharacterTier)2.
        for (int i = 0; i < 5; i++)
        {
            CharacterTierParams parsStruct = new CharacterTierParams
            {
                CharacterTier = (FilmOrCharacterTier)(obj["character_tier"][i]["qualityTier"].AsInt - 1),
                MinLevel = obj["character_tier"][i]["charLevelMin"].AsInt,
                MaxLevel = obj["character_tier"][i]["charLevelMax"].AsInt
            };
            GlobalVars.Instance.characterTiersParams.Add(parsStruct);
        }
        #endregion

        #region char_to_movie_exp_quality
        // Five rows keyed by character tier, each with a float factor for each of five film tiers.
        for (int i = 0; i < 5; i++)
        {
            CharacterToMovieExpQualityParams parsStruct = new CharacterToMovieExpQualityParams();
            parsStruct.CharacterTier = (FilmOrCharacterTier)(obj["char_to_movie_exp_quality"][i]["charQualityTier"].AsInt - 1);
            parsStruct.FirstFilmTierQuality = obj["char_to_movie_exp_quality"][i]["movieTier1"].AsFloat;
            parsStruct.SecondFilmTierQuality = obj["char_to_movie_exp_quality"][i]["movieTier2"].AsFloat;
            parsStruct.ThirdFilmTierQuality = obj["char_to_movie_exp_quality"][i]["movieTier3"].AsFloat;
            parsStruct.FourthFilmTierQuality = obj["char_to_movie_exp_quality"][i]["movieTier4"].AsFloat;
            parsStruct.FifthFilmTierQuality = obj["char_to_movie_exp_quality"][i]["movieTier5"].AsFloat;
            GlobalVars.Instance.characterToMovieExpQualityParams.Add(parsStruct);
        }
        #endregion

        #region movie_vfx_salary_quality
        // Five film tiers, each with a float vfx salary coefficient.
        for (int i = 0; i < 5; i++)
        {
            MovieVfxSalaryQuality parsStruct = new MovieVfxSalaryQuality
            {
                FilmTier = (FilmOrCharacterTier)(obj["movie_vfx_salary_quality"][i]["movieQualityTier"].AsInt - 1),
                SalaryCoef = obj["movie_vfx_salary_quality"][i]["vfxSalaryK"].AsFloat
            };
            GlobalVars.Instance.movieVfxSalaryQualityParams.Add(parsStruct);
        }
        #endregion

        #region movie_to_char_revenue_quality
        // Five film tiers, each with float factors for five character tiers; the mirror of the
        // character-to-movie table above.
        for (int i = 0; i < 5; i++)
        {
            MovieToCharacterRevenueQualityParams parsStruct = new MovieToCharacterRevenueQualityParams();
            parsStruct.FilmTier = (FilmOrCharacterTier)(obj["movie_to_char_revenue_quality"][i]["movieQualityTier"].AsInt - 1);
            parsStruct.FirstCharacterTierQuality = obj["movie_to_char_revenue_quality"][i]["charTier1"].AsFloat;
            parsStruct.SecondCharacterTierQuality = obj["movie_to_char_revenue_quality"][i]["charTier2"].AsFloat;
            parsStruct.ThirdCharacterTierQuality = obj["movie_to_char_revenue_quality"][i]["charTier3"].AsFloat;
            parsStruct.FourthCharacterTierQuality = obj["movie_to_char_revenue_quality"][i]["charTier4"].AsFloat;
            parsStruct.FifthCharacterTierQuality = obj["movie_to_char_revenue_quality"][i]["charTier5"].AsFloat;
            GlobalVars.Instance.movieToCharacterRevenueQualityParams.Add(parsStruct);
        }
        #endregion

        #region release_popcorn 
        // Five film tiers, each with five popcorn quantities, a float bonusForZero and a minimum
        // rating.
        for (int i = 0; i < 5; i++)
        {
            ReleasePopcornParams parsStruct = new ReleasePopcornParams();
            parsStruct.FilmTier = (FilmOrCharacterTier)(obj["release_popcorn"][i]["movieQualityTier"].AsInt - 1);
            parsStruct.FirstPopcornQuantity = obj["release_popcorn"][i]["popcornQuantity1"].AsInt;
            parsStruct.SecondPopcornQuantity = obj["release_popcorn"][i]["popcornQuantity2"].AsInt;
            parsStruct.ThirdPopcornQuantityy = obj["release_popcorn"][i]["popcornQuantity3"].AsInt;
            parsStruct.FourthPopcornQuantity = obj["release_popcorn"][i]["popcornQuantity4"].AsInt;
            parsStruct.FifthPopcornQuantity = obj["release_popcorn"][i]["popcornQuantity5"].AsInt;
            parsStruct.BonusForZero = obj["release_popcorn"][i]["bonusForZero"].AsFloat;
            parsStruct.MinimumRatingForCheck = obj["release_popcorn"][i]["minimumRatingForCheck"].AsInt;
            GlobalVars.Instance.releasePopcornParams.Add(parsStruct);
        }
        #endregion

        #region gacha_crates
        // 24 gacha rows, each with item chances, prices, a decor chance and a gacha type.
        for (int i = 0; i < 24; i++)
        {
            GachaParams parsStruct = new GachaParams();
            parsStruct.MainOfficeLevel = obj["gacha_crates"][i]["mainOfficeLvl"].AsInt;
            parsStruct.CommonItemsChance = obj["gacha_crates"][i]["commonItemsChance"].AsInt;
            parsStruct.RareItemsChance = obj["gacha_crates"][i]["rareItemsChance"].AsInt;
            parsStruct.UniqueItemsChance = obj["gacha_crates"][i]["uniqueItemsChance"].AsInt;
            parsStruct.PriceDollar = obj["gacha_crates"][i]["priceDollar"].AsInt;
            parsStruct.PricePopcorn = obj["gacha_crates"][i]["pricePopcorn"].AsInt;
            parsStruct.ChanceDecor = obj["gacha_crates"][i]["chanceDecor"].AsInt;
            parsStruct.ChanceRightItem = obj["gacha_crates"][i]["chanceRightItem"].AsInt;
            // Only the exact strings "normal" and "premium" set the type; other text leaves
            // GachaType at its default.
            if (obj["gacha_crates"][i]["gachaType"].Value == "normal")
                parsStruct.GachaType = GachaType.Normal;
            else if (obj["gacha_crates"][i]["gachaType"].Value == "premium")
                parsStruct.GachaType = GachaType.Premium;
            GlobalVars.Instance.gachaBalanceParams.Add(parsStruct);
        }
        #endregion

        #region map_workshops
        // 37 workshop rows keyed by workshop count, each with a build price, a premium chance and
        // a delivery time.
        for (int i = 0; i < 37; i++)
        {
            MapWorkshopsParams parsStruct = new MapWorkshopsParams();
            parsStruct.WorkshopsCount = obj["map_workshops"][i]["workshopCount"].AsInt;
            parsStruct.BuildPriceInDollars = obj["map_workshops"][i]["buildPriceDollar"].AsInt;
            parsStruct.GachaPremiumChance = obj["map_workshops"][i]["gachaPremiumChance"].AsInt;
            parsStruct.DeliveryTimeInSeconds = obj["map_workshops"][i]["deliveryTimeSec"].AsInt;
            GlobalVars.Instance.mapWorkshopsBalanceParams.Add(parsStruct);
        }
        #endregion

        #region scenario_random
        // 25 rows, one per screenwriter level, with chances and amounts for random scenario events
        // and boosts.
        for (int i = 0; i < 25; i++)
        {
            ScenarioRandomBalanceParams parsStruct = new ScenarioRandomBalanceParams();
            parsStruct.ScreenwriterLevel = obj["scenario_random"][i]["screenwriterLvl"].AsInt;
            parsStruct.EventChance = obj["scenario_random"][i]["eventChance"].AsInt;
            parsStruct.EventPriceDollar = obj["scenario_random"][i]["eventPriceDollar"].AsInt;
            parsStruct.BoostOneChance = obj["scenario_random"][i]["boostOneChance"].AsInt;
            parsStruct.BoostTwoChance = obj["scenario_random"][i]["boostTwoChance"].AsInt;
            parsStruct.BoostThreeChance = obj["scenario_random"][i]["boostThreeChance"].AsInt;
            parsStruct.ActorPlusChance = obj["scenario_random"][i]["actorPlusChance"].AsInt;
            parsStruct.ActorPlusMax = obj["scenario_random"][i]["actorPlusMax"].AsInt;
            parsStruct.DecorPlusChance = obj["scenario_random"][i]["decorPlusChance"].AsInt;
            parsStruct.DecorPlusMax = obj["scenario_random"][i]["decorPlusMax"].AsInt;
            parsStruct.RevenueBoostChance = obj["scenario_random"][i]["revenueBoostChance"].AsInt;
            parsStruct.RevenueBoostPercent = obj["scenario_random"][i]["revenueBoostPercent"].AsInt;
            parsStruct.MovieMagicBoostChance = obj["scenario_random"][i]["mmBoostChance"].AsInt;
            parsStruct.MovieMagicBoostPercent = obj["scenario_random"][i]["mmBoostPercent"].AsInt;
            parsStruct.FamePointsChance = obj["scenario_random"][i]["famePointsChance"].AsInt;
            parsStruct.FamePointsPercent = obj["scenario_random"][i]["famePointsPercent"].AsInt;
            GlobalVars.Instance.scenarioRandomBalanceParams.Add(parsStruct);
        }
        #endregion

        #region mini_game_costumes
        // From here to the end, every table is read for as many rows as the JSON holds, so its
        // size can change without changing this code.
        for (int i = 0; i < obj["mini_game_costumes"].Count; i++)
        {
            MiniGameCostumesBalanceParams parsStruct = new MiniGameCostumesBalanceParams();
            parsStruct.DecorId = obj["mini_game_costumes"][i]["decorId"].AsInt;
            parsStruct.DecorIdFit1 = obj["mini_game_costumes"][i]["decorIdFit1"].AsInt;
            parsStruct.DecorIdFit2 = obj["mini_game_costumes"][i]["decorIdFit2"].AsInt;
            parsStruct.DecorIdFit3 = obj["mini_game_costumes"][i]["decorIdFit3"].AsInt;
            GlobalVars.Instance.miniGameCostumesBalanceParams.Add(parsStruct);
        }
        #endregion

        #region mini_game_director
        // Mini-game director settings, with the row count taken from the JSON.
        for (int i = 0; i < obj["mini_game_director"].Count; i++)
        {
            MiniGameDirectorBalanceParams parsStruct = new MiniGameDirectorBalanceParams();
            parsStruct.SceneCount = obj["mini_game_director"][i]["sceneCount"].AsInt;
            parsStruct.GameTime = obj["mini_game_director"][i]["gameTime"].AsInt;
            parsStruct.DecorChangeCount = obj["mini_game_director"][i]["decorChangeCount"].AsInt;
            GlobalVars.Instance.miniGameDirectorBalanceParams.Add(parsStruct);
        }
        #endregion

        #region mini_game_release
        for (int i = 0; i < obj["mini_game_release"].Count; i++)
        {
            MiniGameReleaseBalanceParams parsStruct = new MiniGameReleaseBalanceParams();
            // The tier shifts down by one as in the other tier tables, so qualityTier 1 becomes
            // (FilmOrCharacterTier)0.
            parsStruct.FilmTier = (FilmOrCharacterTier)(obj["mini_game_release"][i]["qualityTier"].AsInt - 1);
            parsStruct.SecondStageDurationInSeconds = obj["mini_game_release"][i]["secondStageDurationSec"].AsInt;
            parsStruct.RewardOneAmount = obj["mini_game_release"][i]["reward1Amount"].AsInt;
            parsStruct.RewardTwoAmount = obj["mini_game_release"][i]["reward2Amount"].AsInt;
            parsStruct.RewardThreeAmount = obj["mini_game_release"][i]["reward3Amount"].AsInt;
            parsStruct.RewardMaxCount = obj["mini_game_release"][i]["rewardMaxCount"].AsInt;
            parsStruct.Row1Audience = obj["mini_game_release"][i]["row1Audience"].AsInt;
            parsStruct.Row2Audience = obj["mini_game_release"][i]["row2Audience"].AsInt;
            parsStruct.Row3Audience = obj["mini_game_release"][i]["row3Audience"].AsInt;
            parsStruct.Row4Audience = obj["mini_game_release"][i]["row4Audience"].AsInt;
            GlobalVars.Instance.miniGameReleaseBalanceParams.Add(parsStruct);
        }
        #endregion

        #region decor_cost_dailydeal
        // Daily-deal decoration costs, read for every row present.
        for (int i = 0; i < obj["decor_cost_dailydeal"].Count; i++)
        {
            JSONNode node = obj["decor_cost_dailydeal"][i];
            // Rarity is kept as the raw string rather than parsed into an enum, so an unknown name
            // does not throw here.
            DecorCostDailyDealBalanceParams parsStruct = new DecorCostDailyDealBalanceParams
            {
                Rarity = node["rarity"].Value,
                PopcornCost = node["popCost"].AsInt,
                AmountMax = node["amountMax"].AsInt,
                AmountMin = node["amountMin"].AsInt
            };
            GlobalVars.Instance.decorCostDailyDealBalanceParams.Add(parsStruct);
        }
        #endregion

        #region revenue_split
        for (int i = 0; i < obj["revenue_split"].Count; i++)
        {
            JSONNode node = obj["revenue_split"][i];
            // Profit split per film tier, with the tier shifted down by one, so qualityTier 2 maps
            // to tier value 1.
            RevenueSplitBalanceParams parsStruct = new RevenueSplitBalanceParams
            {
                FilmTier = (FilmOrCharacterTier)(node["qualityTier"].AsInt - 1),
                MaxTimeInSec = node["tMaxSec"].AsInt,
                MaxProfitInPercents = node["profitMaxPercent"].AsInt,
            };
            GlobalVars.Instance.revenueSplitBalanceParams.Add(parsStruct);
        }
        #endregion

        #region stinkyCheese_rating
        for (int i = 0; i < obj["stinkyCheese_rating"].Count; i++)
        {
            JSONNode node = obj["stinkyCheese_rating"][i];
            // Four stinky cheese bracket values per film tier, with the same minus-one tier shift.
            StinkyCheeseRatingParams parsStruct = new StinkyCheeseRatingParams
            {
                FilmTier = (FilmOrCharacterTier)(node["qualityTier"].AsInt - 1),
                BracketOne = node["sCheeseBracketOne"].AsInt,
                BracketTwo = node["sCheeseBracketTwo"].AsInt,
                BracketThree = node["sCheeseBracketThree"].AsInt,
                BracketFour = node["sCheeseBracketFour"].AsInt,
            };
            GlobalVars.Instance.stinkyCheeseRatingBalanceParams.Add(parsStruct);
        }
        #endregion

        #region stinkyCheese_brackets
        for (int i = 0; i < obj["stinkyCheese_brackets"].Count; i++)
        {
            JSONNode node = obj["stinkyCheese_brackets"][i];
            // Bracket ids with percent ranges, stored as read with no check on their order or
            // overlap.
            StinkyCheeseBracketParams parsStruct = new StinkyCheeseBracketParams
            {
                BracketId = node["bracketId"].AsInt,
                MinPercent = node["minPercent"].AsInt,
                MaxPercent = node["maxPercent"].AsInt,
            };
            GlobalVars.Instance.stinkyCheeseBracketBalanceParams.Add(parsStruct);
        }
        #endregion
    }
}
