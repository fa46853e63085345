/*
 * Turns a GameSaveData into one JSON document and back. Write builds a tree of SimpleJSON nodes
 * under a root object, one key per field or group. Read walks the same keys in the same shape, and
 * buildings, staff, scripts and films each have a write and read pair. The small helpers at the
 * bottom do every value conversion. Both sides must use identical key names, so renaming a key on
 * one side only loses that field on load. Collections go out as arrays built by Array and come
 * back through ReadArray as new lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimpleJSON;

/// <summary>
/// Writes the save (GameSaveData) as JSON text and reads it back, field by field. Numbers and flags
/// are written as JSON strings (SimpleJSON keeps values as text), enums by name, maps as arrays of
/// {"key", "value"} pairs. A missing key reads
/// as the field's empty value, so an older save still loads.
/// </summary>
public static class SaveDataJson
{
    public static string Write(GameSaveData d)
    {
        var root = new JSONClass();
        root.Add("lastId", Num(d.LastId));
        // savedAt goes out as text from the long's own invariant ToString.
        root.Add("savedAt", Str(d.SavedAt.ToString(CultureInfo.InvariantCulture)));

        // Studio totals are grouped under one object, and Read looks them up under the same names.
        var studio = new JSONClass();
        studio.Add("name", Str(d.Studio.Name));
        studio.Add("money", Num(d.Studio.Money));
        studio.Add("popcorn", Num(d.Studio.Popcorn));
        studio.Add("movieMagic", Num(d.Studio.MovieMagic));
        studio.Add("level", Num(d.Studio.Level));
        studio.Add("exp", Num(d.Studio.Exp));
        studio.Add("nextLevelExp", Num(d.Studio.NextLevelExp));
        root.Add("studio", studio);

        var tutorial = new JSONClass();
        // Renaming an enum member makes old saves fall back to the default each Read call passes.
        tutorial.Add("current", Str(d.TutorialInfo.CurrentTutorial.ToString()));
        tutorial.Add("finishedParts", Strs(d.TutorialInfo.FinishedParts));
        tutorial.Add("shownTriggers", Strs(d.TutorialInfo.ShownTriggers));
        root.Add("tutorial", tutorial);

        // Entries come out in the dictionary's enumeration order.
        root.Add("counters", IntMap(d.Counters));
        // Flags uses the same pair shape as IntMap but with true or false text as values, so it is
        // built inline with Flag.
        root.Add("flags", Array(d.Flags, pair => Pair(pair.Key, Flag(pair.Value))));

        root.Add("buildings", Array(d.Buildings, WriteBuilding));
        // A staff entry is the shared StaffInfo fields plus three staff-only keys added to the
        // same object.
        root.Add("staff", Array(d.Staff, s =>
        {
            JSONClass node = WriteStaffInfo(s.Info);
            node.Add("freeSkillPoints", Num(s.FreeSkillPoints));
            node.Add("trailerId", Num(s.TrailerId));
            node.Add("educationTimeLeft", Num(s.EducationTimeLeft));
            return node;
        }));
        root.Add("scripts", Array(d.Scenarios, WriteScenario));
        root.Add("films", Array(d.Films, WriteFilm));
        root.Add("decorations", Array(d.Decorations, t =>
        {
            var node = new JSONClass();
            node.Add("id", Num(t.Id));
            node.Add("decorationId", Num(t.DecorationId));
            node.Add("maintenance", Num(t.Maintenance));
            return node;
        }));
        root.Add("craftParts", Array(d.CraftParts, t =>
        {
            var node = new JSONClass();
            node.Add("id", Num(t.Id));
            node.Add("decorationId", Num(t.DecorationId));
            // Part type is stored by name, and Read falls back to PartType.firstPart.
            node.Add("partType", Str(t.PartType.ToString()));
            node.Add("page", Num(t.PageIndex));
            node.Add("cellX", Num(t.CellX));
            node.Add("cellY", Num(t.CellY));
            return node;
        }));

        root.Add("completedQuests", Ints(d.CompletedQuests));
        root.Add("achievements", Array(d.Achievements, t =>
        {
            var node = new JSONClass();
            // An unknown achievement type name reads back as the enum's default value.
            node.Add("type", Str(t.AchievementType.ToString()));
            node.Add("tier", Num(t.TierLevelAchieved));
            node.Add("rewardReceived", Flag(t.RewardReceived));
            return node;
        }));
        root.Add("usedDecorations", Ints(d.UsedDecorations));
        root.Add("completedFits", Array(d.CompletedFits, t =>
        {
            var node = new JSONClass();
            node.Add("decorId", Num(t.decorId));
            // An unknown fit genre reads back as FilmGenres.None.
            node.Add("genre", Str(t.genre.ToString()));
            return node;
        }));
        root.Add("openVfxIds", Ints(d.OpenVfxIds));
        root.Add("deckCards", Array(d.DeckCards, t =>
        {
            var node = new JSONClass();
            node.Add("type", Str(t.Type.ToString()));
            node.Add("id", Num(t.CardId));
            // A deck card's genres are a list of names, read back by ReadGenres.
            node.Add("genres", Genres(t.Genres));
            return node;
        }));
        root.Add("boosts", Array(d.Boosts, t =>
        {
            var node = new JSONClass();
            node.Add("type", Str(t.CardType.ToString()));
            node.Add("level", Str(t.CardLevel.ToString()));
            // Seconds left are cut to a whole number: 12.9 is saved as 12.
            node.Add("timeLeft", Num((int)t.TimeToEndInSeconds));
            return node;
        }));
        // Research card ids are int keys, turned into invariant strings here and parsed back with
        // int.Parse in Read.
        root.Add("researchedCards", Array(d.ResearchedCards, pair => Pair(pair.Key.ToString(CultureInfo.InvariantCulture), Num(pair.Value))));
        // Demands, released-film counts and active decorations are all string-keyed int maps in
        // the same pair form.
        root.Add("demands", IntMap(d.Demands));
        root.Add("releasedFilmsInGenres", IntMap(d.ReleasedFilmsInGenres));
        root.Add("activeStudioDecorations", IntMap(d.ActiveStudioDecorations));
        root.Add("openedStudioDecorations", Ints(d.OpenedStudioDecorations));
        root.Add("vanityStudioDecorations", Ints(d.VanityStudioDecorationIds));
        root.Add("studioLevelsUp", Ints(d.StudioLevelsUp));
        root.Add("readedNews", Ints(d.ReadedNews));
        root.Add("mutedChatPlayers", Strs(d.MutedChatPlayers));

        // The whole daily quests block is left out when there are none, and Read builds it only
        // when the key is present.
        if (d.DailyQuests != null)
        {
            var daily = new JSONClass();
            daily.Add("jobs", Array(d.DailyQuests.DailyQuestJobList, t =>
            {
                var node = new JSONClass();
                node.Add("type", Str(t.DailyQuestJobType.ToString()));
                node.Add("maxCount", Num(t.MaxCount));
                node.Add("currentCount", Num(t.CurrentCount));
                return node;
            }));
            var crates = new JSONArray();
            foreach (bool opened in d.DailyQuests.CratesOpenedList)
            {
                // Each crate flag is a bare text value in the array, with no key.
                crates.Add(Flag(opened));
            }
            daily.Add("cratesOpened", crates);
            root.Add("dailyQuests", daily);
        }

        var shop = new JSONClass();
        // The shop group holds the resume timer, the candidate slots and the daily deals.
        shop.Add("resumesTimeLeft", Num(d.Shop.ResumesTimeLeft));
        // An empty candidate slot is saved as an empty object, which Read turns back into null. A
        // real candidate always has keys, so it is never taken for an empty slot.
        shop.Add("candidates", Array(d.Shop.Candidates, t => t == null ? (JSONNode)new JSONClass() : WriteStaffInfo(t)));
        shop.Add("secondsUntillNewDeal", Num(d.Shop.SecondsUntillNewDeal));
        shop.Add("dailyDeals", Array(d.Shop.DailyDeals, t =>
        {
            var node = new JSONClass();
            node.Add("type", Str(t.DealType.ToString()));
            node.Add("price", Num(t.Price));
            node.Add("amount", Num(t.Amount));
            node.Add("decorId", Num(t.DecorId));
            node.Add("used", Flag(t.Used));
            return node;
        }));
        root.Add("shop", shop);

        var popcornMan = new JSONClass();
        popcornMan.Add("spawnTime", Num(d.PopcornManSpawnTime));
        popcornMan.Add("freeAttempts", Ints(d.PopcornManFreeAttempts));
        root.Add("popcornMan", popcornMan);
        var crowbars = new JSONClass();
        crowbars.Add("normal", Num(d.Crowbars));
        crowbars.Add("premium", Num(d.PremiumCrowbars));
        root.Add("crowbars", crowbars);

        // Region names are plain strings. Towns carry their map building and any order in
        // progress.
        root.Add("unlockedRegions", Strs(d.UnlockedRegions));
        root.Add("towns", Array(d.Towns, t =>
        {
            var node = new JSONClass();
            node.Add("name", Str(t.Name));
            node.Add("office", Flag(t.WasOfficeOpened));
            node.Add("building", Str(t.BuildingType.ToString()));
            node.Add("buildingLevel", Num(t.BuildingLevel));
            node.Add("orderInProcess", Flag(t.OrderInProcess));
            node.Add("orderReady", Flag(t.OrderReady));
            node.Add("orderTimeLeft", Num(t.OrderTimeLeft));
            node.Add("orderPremium", Flag(t.OrderPremium));
            node.Add("orderDecorations", Ints(t.OrderDecorations));
            return node;
        }));

        root.Add("usedOrders", Strs(d.UsedOrders));
        root.Add("promocodes", Strs(d.Promocodes));
        root.Add("usedPromocodes", Strs(d.UsedPromocodes));
        return root.ToString();
    }

    /// <summary>
    /// Takes the parsed root node rather than text. Most fields are assigned from their key even
    /// when it is missing. Flags and ResearchedCards are instead filled entry by entry into d's own
    /// maps.
    /// </summary>
    public static GameSaveData Read(JSONNode root)
    {
        var d = new GameSaveData();
        d.LastId = root["lastId"].AsInt;
        // A missing or unparsable value leaves SavedAt at 0, since TryParse sets its out value to
        // 0 on failure.
        long.TryParse(root["savedAt"].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out d.SavedAt);

        JSONNode studio = root["studio"];
        d.Studio.Name = studio["name"].Value;
        d.Studio.Money = studio["money"].AsInt;
        d.Studio.Popcorn = studio["popcorn"].AsInt;
        d.Studio.MovieMagic = studio["movieMagic"].AsInt;
        d.Studio.Level = studio["level"].AsInt;
        d.Studio.Exp = studio["exp"].AsInt;
        d.Studio.NextLevelExp = studio["nextLevelExp"].AsInt;

        JSONNode tutorial = root["tutorial"];
        // A missing or unknown name falls back to Tutorials.ShootFilm.
        d.TutorialInfo.CurrentTutorial = Enum<Tutorials>(tutorial["current"], Tutorials.ShootFilm);
        d.TutorialInfo.FinishedParts = ReadStrs(tutorial["finishedParts"]);
        d.TutorialInfo.ShownTriggers = ReadStrs(tutorial["shownTriggers"]);

        d.Counters = ReadIntMap(root["counters"]);
        foreach (JSONNode pair in root["flags"].AsArray)
        {
            // A repeated key keeps the last value, because the indexer overwrites.
            d.Flags[pair["key"].Value] = ReadFlag(pair["value"]);
        }

        d.Buildings = ReadArray(root["buildings"], ReadBuilding);
        // trailerId alone has a special fallback: a missing key gives -1 instead of the 0 AsInt
        // would give, while a present key is read as usual.
        d.Staff = ReadArray(root["staff"], n => new StaffSaveInfo
        {
            Info = ReadStaffInfo(n),
            FreeSkillPoints = n["freeSkillPoints"].AsInt,
            TrailerId = n["trailerId"] == null ? -1 : n["trailerId"].AsInt,
            EducationTimeLeft = n["educationTimeLeft"].AsInt
        });
        d.Scenarios = ReadArray(root["scripts"], ReadScenario);
        d.Films = ReadArray(root["films"], ReadFilm);
        d.Decorations = ReadArray(root["decorations"], n => new DecorationsInfo
        {
            Id = n["id"].AsInt,
            DecorationId = n["decorationId"].AsInt,
            Maintenance = n["maintenance"].AsInt
        });
        d.CraftParts = ReadArray(root["craftParts"], n => new CraftPartSaveInfo
        {
            Id = n["id"].AsInt,
            DecorationId = n["decorationId"].AsInt,
            PartType = Enum<PartType>(n["partType"], PartType.firstPart),
            PageIndex = n["page"].AsInt,
            CellX = n["cellX"].AsFloat,
            CellY = n["cellY"].AsFloat
        });

        d.CompletedQuests = ReadInts(root["completedQuests"]);
        d.Achievements = ReadArray(root["achievements"], n => new AchievementUnlockedInfo
        {
            AchievementType = Enum<AchievementType>(n["type"], default(AchievementType)),
            TierLevelAchieved = n["tier"].AsInt,
            RewardReceived = ReadFlag(n["rewardReceived"])
        });
        d.UsedDecorations = ReadInts(root["usedDecorations"]);
        d.CompletedFits = ReadArray(root["completedFits"], n => new CompletedFit
        {
            decorId = n["decorId"].AsInt,
            genre = Enum<FilmGenres>(n["genre"], FilmGenres.None)
        });
        d.OpenVfxIds = ReadInts(root["openVfxIds"]);
        // A missing or unknown card type reads as MarketingCardType.None.
        d.DeckCards = ReadArray(root["deckCards"], n => new DeckCardSaveInfo
        {
            Type = Enum<MarketingCardType>(n["type"], MarketingCardType.None),
            CardId = n["id"].AsInt,
            Genres = ReadGenres(n["genres"])
        });
        // Boosts are rebuilt through the constructor from type, level and the whole seconds Write
        // saved.
        d.Boosts = ReadArray(root["boosts"], n => new BoostCardEffect(Enum<BoostCardType>(n["type"], BoostCardType.EnergyDrink),
            Enum<MarketingCardLevel>(n["level"], MarketingCardLevel.None), n["timeLeft"].AsInt));
        foreach (KeyValuePair<string, int> pair in ReadIntMap(root["researchedCards"]))
        {
            // A key that is not an integer makes int.Parse throw, which stops the whole read.
            d.ResearchedCards[int.Parse(pair.Key, CultureInfo.InvariantCulture)] = pair.Value;
        }
        d.Demands = ReadIntMap(root["demands"]);
        d.ReleasedFilmsInGenres = ReadIntMap(root["releasedFilmsInGenres"]);
        d.ActiveStudioDecorations = ReadIntMap(root["activeStudioDecorations"]);
        d.OpenedStudioDecorations = ReadInts(root["openedStudioDecorations"]);
        d.VanityStudioDecorationIds = ReadInts(root["vanityStudioDecorations"]);
        d.StudioLevelsUp = ReadInts(root["studioLevelsUp"]);
        d.ReadedNews = ReadInts(root["readedNews"]);
        d.MutedChatPlayers = ReadStrs(root["mutedChatPlayers"]);

        JSONNode daily = root["dailyQuests"];
        // Without the key, DailyQuests keeps whatever the new GameSaveData holds.
        if (daily != null)
        {
            d.DailyQuests = new DailyQuestInfo();
            d.DailyQuests.DailyQuestJobList = ReadArray(daily["jobs"], n => new DailyQuestInfos
            {
                DailyQuestJobType = Enum<DailyQuestJobType>(n["type"], default(DailyQuestJobType)),
                MaxCount = n["maxCount"].AsInt,
                CurrentCount = n["currentCount"].AsInt
            });
            // ReadFlag serves directly as the element reader for the crate list.
            d.DailyQuests.CratesOpenedList = ReadArray(daily["cratesOpened"], ReadFlag);
        }

        JSONNode shop = root["shop"];
        d.Shop.ResumesTimeLeft = shop["resumesTimeLeft"].AsFloat;
        // An object with no keys is the empty slot Write stores for null, so Count 0 maps back to
        // null.
        d.Shop.Candidates = ReadArray(shop["candidates"], n => n.Count == 0 ? null : ReadStaffInfo(n));
        d.Shop.SecondsUntillNewDeal = shop["secondsUntillNewDeal"].AsFloat;
        d.Shop.DailyDeals = ReadArray(shop["dailyDeals"], n => new DailyDealInfo
        {
            DealType = Enum<DailyDealType>(n["type"], default(DailyDealType)),
            Price = n["price"].AsInt,
            Amount = n["amount"].AsInt,
            DecorId = n["decorId"].AsInt,
            Used = ReadFlag(n["used"])
        });

        // The popcorn man and crowbar values sit one level under their group keys.
        d.PopcornManSpawnTime = root["popcornMan"]["spawnTime"].AsFloat;
        d.PopcornManFreeAttempts = ReadInts(root["popcornMan"]["freeAttempts"]);
        d.Crowbars = root["crowbars"]["normal"].AsInt;
        d.PremiumCrowbars = root["crowbars"]["premium"].AsInt;

        d.UnlockedRegions = ReadStrs(root["unlockedRegions"]);
        // Town building type falls back to MapBuildingType.None, and each order flag reads false
        // unless stored as true.
        d.Towns = ReadArray(root["towns"], n => new MapTownSaveInfo
        {
            Name = n["name"].Value,
            WasOfficeOpened = ReadFlag(n["office"]),
            BuildingType = Enum<MapBuildingType>(n["building"], MapBuildingType.None),
            BuildingLevel = n["buildingLevel"].AsInt,
            OrderInProcess = ReadFlag(n["orderInProcess"]),
            OrderReady = ReadFlag(n["orderReady"]),
            OrderTimeLeft = n["orderTimeLeft"].AsInt,
            OrderPremium = ReadFlag(n["orderPremium"]),
            OrderDecorations = ReadInts(n["orderDecorations"])
        });

        d.UsedOrders = ReadStrs(root["usedOrders"]);
        d.Promocodes = ReadStrs(root["promocodes"]);
        d.UsedPromocodes = ReadStrs(root["usedPromocodes"]);
        return d;
    }

    #region records

    /// <summary>
    /// Each running job (scripting, shooting, research, post-production) is written only when set,
    /// so a building carries from zero to four optional job objects.
    /// </summary>
    private static JSONNode WriteBuilding(BuildingSaveInfo b)
    {
        var node = new JSONClass();
        node.Add("id", Num(b.Id));
        node.Add("type", Str(b.Type.ToString()));
        node.Add("level", Num(b.Level));
        node.Add("x", Num(b.X));
        node.Add("y", Num(b.Y));
        node.Add("z", Num(b.Z));
        node.Add("underConstruction", Flag(b.UnderConstruction));
        node.Add("timeToBuild", Num(b.TimeToBuild));
        node.Add("fullTimeToBuild", Num(b.FullTimeToBuild));
        node.Add("trailerSlots", Num(b.TrailerSlots));
        if (b.Scripting != null)
        {
            ScriptingJobSaveInfo s = b.Scripting;
            var job = new JSONClass();
            job.Add("scriptName", Str(s.ScriptName));
            job.Add("genre", Str(s.Genre.ToString()));
            job.Add("multigenres", Genres(s.Multigenres));
            job.Add("timeLeft", Num(s.TimeLeft));
            job.Add("fullTime", Num(s.FullTime));
            job.Add("price", Num(s.Price));
            job.Add("characterExp", Num(s.CharacterExp));
            job.Add("scripterIds", Ints(s.ScripterIds));
            node.Add("scripting", job);
        }
        if (b.Shooting != null)
        {
            ShootingJobSaveInfo s = b.Shooting;
            var job = new JSONClass();
            job.Add("scriptId", Num(s.ScriptId));
            job.Add("directorId", Num(s.DirectorId));
            job.Add("cameramanId", Num(s.CameramanId));
            job.Add("actorIds", Ints(s.ActorIds));
            job.Add("sets", Ints(s.Sets));
            // Decorations of a shoot keep only their name and text.
            job.Add("decorations", Array(s.Decorations, t =>
            {
                var decoration = new JSONClass();
                decoration.Add("name", Str(t.DecorationName));
                decoration.Add("text", Str(t.Text));
                return decoration;
            }));
            job.Add("budget", Num(s.Budget));
            job.Add("timeLeft", Num(s.TimeLeft));
            job.Add("fullTime", Num(s.FullTime));
            job.Add("famePoints", Num(s.FamePointsBonus));
            node.Add("shooting", job);
        }
        if (b.Research != null)
        {
            var job = new JSONClass();
            job.Add("cardId", Num(b.Research.CardId));
            job.Add("type", Str(b.Research.Type.ToString()));
            job.Add("timeLeft", Num(b.Research.TimeLeft));
            job.Add("fullTime", Num(b.Research.FullTime));
            node.Add("research", job);
        }
        if (b.PostProduction != null)
        {
            PostProductionJobSaveInfo p = b.PostProduction;
            var job = new JSONClass();
            job.Add("filmId", Num(p.FilmId));
            job.Add("workerIds", Ints(p.WorkerIds));
            // Each card keeps just its id and full-effect flag, and ReadBuilding rebuilds
            // CardEffect objects from those two values.
            job.Add("cards", Array(p.Cards, t =>
            {
                var card = new JSONClass();
                card.Add("id", Num(t.CardId));
                card.Add("fullEffect", Flag(t.FullEffect));
                return card;
            }));
            job.Add("timeLeft", Num(p.TimeLeft));
            job.Add("fullTime", Num(p.FullTime));
            node.Add("postProduction", job);
        }
        return node;
    }

    /// <summary>
    /// Reads the plain fields first, then each optional job.
    /// </summary>
    private static BuildingSaveInfo ReadBuilding(JSONNode n)
    {
        // Type falls back to BuildingType.office when its name is missing or unknown.
        var b = new BuildingSaveInfo
        {
            Id = n["id"].AsInt,
            Type = Enum<BuildingType>(n["type"], BuildingType.office),
            Level = n["level"].AsInt,
            X = n["x"].AsFloat,
            Y = n["y"].AsFloat,
            Z = n["z"].AsFloat,
            UnderConstruction = ReadFlag(n["underConstruction"]),
            TimeToBuild = n["timeToBuild"].AsFloat,
            FullTimeToBuild = n["fullTimeToBuild"].AsFloat,
            TrailerSlots = n["trailerSlots"].AsInt
        };
        // A job is built only when its key is present; otherwise b.Scripting stays null, like the
        // other jobs below.
        JSONNode job = n["scripting"];
        if (job != null)
        {
            b.Scripting = new ScriptingJobSaveInfo
            {
                ScriptName = job["scriptName"].Value,
                Genre = Enum<FilmGenres>(job["genre"], FilmGenres.None),
                Multigenres = ReadGenres(job["multigenres"]),
                TimeLeft = job["timeLeft"].AsFloat,
                FullTime = job["fullTime"].AsFloat,
                Price = job["price"].AsInt,
                CharacterExp = job["characterExp"].AsInt,
                ScripterIds = ReadInts(job["scripterIds"])
            };
        }
        JSONNode shooting = n["shooting"];
        if (shooting != null)
        {
            b.Shooting = new ShootingJobSaveInfo
            {
                ScriptId = shooting["scriptId"].AsInt,
                DirectorId = shooting["directorId"].AsInt,
                CameramanId = shooting["cameramanId"].AsInt,
                ActorIds = ReadInts(shooting["actorIds"]),
                Sets = ReadInts(shooting["sets"]),
                Decorations = ReadArray(shooting["decorations"], t => new DecorationsInfoAfterFilmMaking
                {
                    DecorationName = t["name"].Value,
                    Text = t["text"].Value
                }),
                Budget = shooting["budget"].AsInt,
                TimeLeft = shooting["timeLeft"].AsFloat,
                FullTime = shooting["fullTime"].AsInt,
                FamePointsBonus = shooting["famePoints"].AsInt
            };
        }
        // Research type falls back to ResearchCardsType.Vfx.
        JSONNode research = n["research"];
        if (research != null)
        {
            b.Research = new ResearchJobSaveInfo
            {
                CardId = research["cardId"].AsInt,
                Type = Enum<ResearchCardsType>(research["type"], ResearchCardsType.Vfx),
                TimeLeft = research["timeLeft"].AsFloat,
                FullTime = research["fullTime"].AsFloat
            };
        }
        JSONNode postProduction = n["postProduction"];
        if (postProduction != null)
        {
            b.PostProduction = new PostProductionJobSaveInfo
            {
                FilmId = postProduction["filmId"].AsInt,
                WorkerIds = ReadInts(postProduction["workerIds"]),
                Cards = ReadArray(postProduction["cards"], t => new CardEffect(t["id"].AsInt, ReadFlag(t["fullEffect"]))),
                TimeLeft = postProduction["timeLeft"].AsFloat,
                FullTime = postProduction["fullTime"].AsInt
            };
        }
        return b;
    }

    /// <summary>
    /// Shared by staff entries and shop candidates. For staff, Write adds more keys to the returned
    /// node.
    /// </summary>
    private static JSONClass WriteStaffInfo(StaffInfo s)
    {
        var node = new JSONClass();
        node.Add("id", Num(s.Id));
        node.Add("name", Str(s.Name));
        node.Add("type", Str(s.StaffType.ToString()));
        node.Add("gender", Num(s.Gender));
        node.Add("headId", Num(s.HeadId));
        node.Add("bodyId", Num(s.BodyId));
        node.Add("legsId", Num(s.LegsId));
        node.Add("premium", Flag(s.IsPrem));
        node.Add("level", Num(s.Lvl));
        // The key is exp although the field is Expirience, and ReadStaffInfo reads the same key.
        node.Add("exp", Num(s.Expirience));
        node.Add("visuals", Num(s.Visuals));
        // Each skill is a genre name plus a value, and a genre that does not parse reads as
        // FilmGenres.None.
        node.Add("firstGenre", Str(s.FirstSkillGenre.ToString()));
        node.Add("firstSkill", Num(s.FirstSkillValue));
        node.Add("secondGenre", Str(s.SecondSkillGenre.ToString()));
        node.Add("secondSkill", Num(s.SecondSkillValue));
        return node;
    }

    private static StaffInfo ReadStaffInfo(JSONNode n)
    {
        // Every key WriteStaffInfo adds is read back here, and StaffType falls back to
        // CharacterType.actor.
        return new StaffInfo
        {
            Id = n["id"].AsInt,
            Name = n["name"].Value,
            StaffType = Enum<CharacterType>(n["type"], CharacterType.actor),
            Gender = n["gender"].AsInt,
            HeadId = n["headId"].AsInt,
            BodyId = n["bodyId"].AsInt,
            LegsId = n["legsId"].AsInt,
            IsPrem = ReadFlag(n["premium"]),
            Lvl = n["level"].AsInt,
            Expirience = n["exp"].AsInt,
            Visuals = n["visuals"].AsInt,
            FirstSkillGenre = Enum<FilmGenres>(n["firstGenre"], FilmGenres.None),
            FirstSkillValue = n["firstSkill"].AsInt,
            SecondSkillGenre = Enum<FilmGenres>(n["secondGenre"], FilmGenres.None),
            SecondSkillValue = n["secondSkill"].AsInt
        };
    }

    private static JSONNode WriteScenario(ScenarioSaveInfo s)
    {
        var node = new JSONClass();
        node.Add("id", Num(s.Id));
        node.Add("name", Str(s.Name));
        node.Add("genre", Str(s.Genre.ToString()));
        node.Add("multigenres", Genres(s.Multigenres));
        node.Add("tier", Str(s.FilmTier.ToString()));
        node.Add("price", Num(s.Price));
        node.Add("budgetToTake", Num(s.BudgetToTake));
        node.Add("story", Num(s.Story));
        node.Add("scenes", Num(s.NumberOfScenes));
        node.Add("actors", Num(s.ActorsCount));
        node.Add("scriptWriters", Num(s.NumberOfScriptWritters));
        node.Add("shootTime", Num(s.ShootTimeInSeconds));
        return node;
    }

    /// <summary>
    /// Genre falls back to None and tier to FilmOrCharacterTier.Short.
    /// </summary>
    private static ScenarioSaveInfo ReadScenario(JSONNode n)
    {
        return new ScenarioSaveInfo
        {
            Id = n["id"].AsInt,
            Name = n["name"].Value,
            Genre = Enum<FilmGenres>(n["genre"], FilmGenres.None),
            Multigenres = ReadGenres(n["multigenres"]),
            FilmTier = Enum<FilmOrCharacterTier>(n["tier"], FilmOrCharacterTier.Short),
            Price = n["price"].AsInt,
            BudgetToTake = n["budgetToTake"].AsInt,
            Story = n["story"].AsInt,
            NumberOfScenes = n["scenes"].AsInt,
            ActorsCount = n["actors"].AsInt,
            NumberOfScriptWritters = n["scriptWriters"].AsInt,
            ShootTimeInSeconds = n["shootTime"].AsInt
        };
    }

    /// <summary>
    /// Many keys are shorter than their field names (budgetMod, prCardsMod, vfxCards and others),
    /// and ReadFilm must use the same ones.
    /// </summary>
    private static JSONNode WriteFilm(FilmSaveInfo f)
    {
        var node = new JSONClass();
        node.Add("id", Num(f.Id));
        node.Add("name", Str(f.Name));
        node.Add("genre", Str(f.Genre.ToString()));
        node.Add("multigenres", Genres(f.Multigenres));
        node.Add("tier", Str(f.FilmTier.ToString()));
        node.Add("story", Num(f.Story));
        node.Add("acting", Num(f.Acting));
        node.Add("direction", Num(f.Direction));
        node.Add("cinematography", Num(f.Cinematography));
        node.Add("actorsCount", Num(f.ActorsCount));
        node.Add("actorName", Str(f.ActorName));
        node.Add("directorName", Str(f.DirectorName));
        node.Add("characters", Ints(f.CharactersIds));
        node.Add("extraCharacters", Ints(f.ExtraCharactersIds));
        node.Add("scenes", Ints(f.ScenesToCast));
        node.Add("budget", Num(f.Budget));
        node.Add("budgetToTake", Num(f.BudgetToTake));
        node.Add("budgetFromCrew", Num(f.BudgetToTakeOnlyFromCrew));
        node.Add("budgetTaken", Num(f.BudgetTaken));
        node.Add("movieMagicToTake", Num(f.MovieMagicToTake));
        node.Add("budgetMod", Num(f.BudgetToTakeModificator));
        node.Add("decorationsMod", Num(f.BudgetToTakeDecorationsModificator));
        node.Add("prCardsMod", Num(f.BudgetToTakePrCardsModificator));
        node.Add("vfxCardsMod", Num(f.BudgetToTakeVfxCardsModificator));
        node.Add("movieMagicMod", Num(f.MovieMagicToTakeModificator));
        node.Add("famePoints", Num(f.FamePointsBonus));
        node.Add("famePointsPercents", Num(f.FamePointsBonusInPercents));
        node.Add("stinkyRating", Num(f.StinkyRating));
        node.Add("scriptingTime", Num(f.ScriptingDurationTimeInSeconds));
        node.Add("filmingTime", Num(f.FilmingDurationTimeInSeconds));
        node.Add("released", Flag(f.Released));
        node.Add("doneMarketing", Flag(f.DoneMarketing));
        node.Add("doneVfx", Flag(f.DoneVfx));
        node.Add("goodVfx", Flag(f.GoodVfx));
        node.Add("cinemaMiniGameDone", Flag(f.CinemaMiniGameDone));
        node.Add("marketingCards", Ints(f.UsedMarketingCards));
        node.Add("vfxCards", Ints(f.UsedVfxCards));
        node.Add("splitRevenue", Num(f.SplitRevenue));
        node.Add("splitRevenueTime", Num(f.SplitRevenueTimeInSeconds));
        node.Add("splitRevenueTimeLeft", Num(f.SplitRevenueTimeLeft));
        return node;
    }

    /// <summary>
    /// Each key mirrors WriteFilm, with genres and tier falling back to None and Short.
    /// </summary>
    private static FilmSaveInfo ReadFilm(JSONNode n)
    {
        return new FilmSaveInfo
        {
            Id = n["id"].AsInt,
            Name = n["name"].Value,
            Genre = Enum<FilmGenres>(n["genre"], FilmGenres.None),
            Multigenres = ReadGenres(n["multigenres"]),
            FilmTier = Enum<FilmOrCharacterTier>(n["tier"], FilmOrCharacterTier.Short),
            Story = n["story"].AsInt,
            Acting = n["acting"].AsInt,
            Direction = n["direction"].AsInt,
            Cinematography = n["cinematography"].AsInt,
            ActorsCount = n["actorsCount"].AsInt,
            ActorName = n["actorName"].Value,
            DirectorName = n["directorName"].Value,
            CharactersIds = ReadInts(n["characters"]),
            ExtraCharactersIds = ReadInts(n["extraCharacters"]),
            ScenesToCast = ReadInts(n["scenes"]),
            Budget = n["budget"].AsInt,
            BudgetToTake = n["budgetToTake"].AsInt,
            BudgetToTakeOnlyFromCrew = n["budgetFromCrew"].AsInt,
            BudgetTaken = n["budgetTaken"].AsFloat,
            MovieMagicToTake = n["movieMagicToTake"].AsInt,
            BudgetToTakeModificator = n["budgetMod"].AsFloat,
            BudgetToTakeDecorationsModificator = n["decorationsMod"].AsFloat,
            BudgetToTakePrCardsModificator = n["prCardsMod"].AsFloat,
            BudgetToTakeVfxCardsModificator = n["vfxCardsMod"].AsFloat,
            MovieMagicToTakeModificator = n["movieMagicMod"].AsFloat,
            FamePointsBonus = n["famePoints"].AsInt,
            FamePointsBonusInPercents = n["famePointsPercents"].AsInt,
            StinkyRating = n["stinkyRating"].AsInt,
            ScriptingDurationTimeInSeconds = n["scriptingTime"].AsInt,
            FilmingDurationTimeInSeconds = n["filmingTime"].AsInt,
            Released = ReadFlag(n["released"]),
            DoneMarketing = ReadFlag(n["doneMarketing"]),
            DoneVfx = ReadFlag(n["doneVfx"]),
            GoodVfx = ReadFlag(n["goodVfx"]),
            CinemaMiniGameDone = ReadFlag(n["cinemaMiniGameDone"]),
            UsedMarketingCards = ReadInts(n["marketingCards"]),
            UsedVfxCards = ReadInts(n["vfxCards"]),
            SplitRevenue = n["splitRevenue"].AsInt,
            SplitRevenueTimeInSeconds = n["splitRevenueTime"].AsInt,
            SplitRevenueTimeLeft = n["splitRevenueTimeLeft"].AsFloat
        };
    }

    #endregion

    #region values

    private static JSONData Num(int value)
    {
        // Invariant culture keeps a locale's own digit grouping or sign characters out of the
        // text.
        return new JSONData(value.ToString(CultureInfo.InvariantCulture));
    }

    private static JSONData Num(float value)
    {
        // The round-trip R format keeps enough digits for the same float to parse back: 0.1f is
        // written as 0.1, not as a longer decimal.
        return new JSONData(value.ToString("R", CultureInfo.InvariantCulture));
    }

    private static JSONData Str(string value)
    {
        // Null strings are saved as empty, so a null name reads back as an empty string.
        return new JSONData(value ?? string.Empty);
    }

    private static JSONData Flag(bool value)
    {
        // Lowercase, unlike bool.ToString, which gives True. ReadFlag compares with this exact
        // text.
        return new JSONData(value ? "true" : "false");
    }

    private static bool ReadFlag(JSONNode node)
    {
        // Only the exact text true counts as set: True, 1 or a missing value all read as false.
        return node.Value == "true";
    }

    private static T Enum<T>(JSONNode node, T missing) where T : struct
    {
        T value;
        // Enum.TryParse here is case-sensitive and also accepts digits: the text 3 parses to (T)3
        // whether or not a member has that value.
        return System.Enum.TryParse(node.Value, out value) ? value : missing;
    }

    private static JSONArray Array<T>(IEnumerable<T> items, Func<T, JSONNode> write)
    {
        var array = new JSONArray();
        // Items are written in enumeration order, which is the order ReadArray rebuilds them in.
        foreach (T item in items)
        {
            array.Add(write(item));
        }
        return array;
    }

    private static List<T> ReadArray<T>(JSONNode node, Func<JSONNode, T> read)
    {
        // Reads each element of the node's array, in order, into a new list.
        return node.AsArray.Select(read).ToList();
    }

    private static JSONArray Ints(IEnumerable<int> values)
    {
        // The cast lets the lambda match Array's Func that returns JSONNode.
        return Array(values, v => (JSONNode)Num(v));
    }

    /// <summary>
    /// Each element is read with AsInt.
    /// </summary>
    private static List<int> ReadInts(JSONNode node)
    {
        return ReadArray(node, n => n.AsInt);
    }

    private static JSONArray Strs(IEnumerable<string> values)
    {
        return Array(values, v => (JSONNode)Str(v));
    }

    /// <summary>
    /// Each element's text is taken as it is.
    /// </summary>
    private static List<string> ReadStrs(JSONNode node)
    {
        return ReadArray(node, n => n.Value);
    }

    private static JSONArray Genres(IEnumerable<FilmGenres> values)
    {
        // Genres are written by name and read back with FilmGenres.None for unknown names.
        return Array(values, v => (JSONNode)Str(v.ToString()));
    }

    private static List<FilmGenres> ReadGenres(JSONNode node)
    {
        return ReadArray(node, n => Enum<FilmGenres>(n, FilmGenres.None));
    }

    /// <summary>A map entry: {"key": ..., "value": ...}.</summary>
    private static JSONNode Pair(string key, JSONNode value)
    {
        var node = new JSONClass();
        // A null key becomes an empty string through Str.
        node.Add("key", Str(key));
        node.Add("value", value);
        return node;
    }

    private static JSONArray IntMap(Dictionary<string, int> map)
    {
        // Example: a map holding gold with 5 becomes an array with one object, whose key is gold
        // and whose value is the text 5.
        return Array(map, pair => Pair(pair.Key, Num(pair.Value)));
    }

    private static Dictionary<string, int> ReadIntMap(JSONNode node)
    {
        var map = new Dictionary<string, int>();
        foreach (JSONNode pair in node.AsArray)
        {
            // Duplicate keys keep the last value rather than throwing, since the indexer
            // overwrites.
            map[pair["key"].Value] = pair["value"].AsInt;
        }
        return map;
    }

    #endregion
}
