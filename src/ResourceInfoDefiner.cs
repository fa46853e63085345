/*
 * Maps fixed string identifiers to the resource names the program uses for decor items, regions,
 * cities, characters, marketing cards and ribbons, decor parts and research cards. A static
 * constructor fills one private dictionary a single time, and GetResourceName is the only way to
 * read it. Callers pass an identifier and get the stored name back, or an ArgumentException if the
 * identifier was never registered. The table is never changed after the constructor finishes.
 */
using System;
using System.Collections.Generic;

static class ResourceInfoDefiner
{
    /// <summary>
    /// Holds every registered mapping; keys must be unique, but several keys may map to the same
    /// name.
    /// </summary>
    private static readonly Dictionary<string, string> _nameDictionary;

    /// <summary>
    /// The runtime runs this once, before the first call to GetResourceName, so every lookup sees
    /// the complete table.
    /// </summary>
    static ResourceInfoDefiner()
    {
        // Uses the default comparer, so keys are matched exactly and case matters: "DecorId1"
        // would not find "decorId1".
        _nameDictionary = new Dictionary<string, string>();
        // Dictionary.Add throws on a repeated key, so adding a key twice anywhere in this
        // constructor would make the type fail to initialize and every later lookup would throw.
        // Decor ids 1 to 41 follow one pattern, for example decorId7 gives d_7.
        _nameDictionary.Add("decorId1", "d_1");
        _nameDictionary.Add("decorId2", "d_2");
        _nameDictionary.Add("decorId3", "d_3");
        _nameDictionary.Add("decorId4", "d_4");
        _nameDictionary.Add("decorId5", "d_5");
        _nameDictionary.Add("decorId6", "d_6");
        _nameDictionary.Add("decorId7", "d_7");
        _nameDictionary.Add("decorId8", "d_8");
        _nameDictionary.Add("decorId9", "d_9");
        _nameDictionary.Add("decorId10", "d_10");
        _nameDictionary.Add("decorId11", "d_11");
        _nameDictionary.Add("decorId12", "d_12");
        _nameDictionary.Add("decorId13", "d_13");
        _nameDictionary.Add("decorId14", "d_14");
        _nameDictionary.Add("decorId15", "d_15");
        _nameDictionary.Add("decorId16", "d_16");
        _nameDictionary.Add("decorId17", "d_17");
        _nameDictionary.Add("decorId18", "d_18");
        _nameDictionary.Add("decorId19", "d_19");
        _nameDictionary.Add("decorId20", "d_20");
        _nameDictionary.Add("decorId21", "d_21");
        _nameDictionary.Add("decorId22", "d_22");
        _nameDictionary.Add("decorId23", "d_23");
        _nameDictionary.Add("decorId24", "d_24");
        _nameDictionary.Add("decorId25", "d_25");
        _nameDictionary.Add("decorId26", "d_26");
        _nameDictionary.Add("decorId27", "d_27");
        _nameDictionary.Add("decorId28", "d_28");
        _nameDictionary.Add("decorId29", "d_29");
        _nameDictionary.Add("decorId30", "d_30");
        _nameDictionary.Add("decorId31", "d_31");
        _nameDictionary.Add("decorId32", "d_32");
        _nameDictionary.Add("decorId33", "d_33");
        _nameDictionary.Add("decorId34", "d_34");
        _nameDictionary.Add("decorId35", "d_35");
        _nameDictionary.Add("decorId36", "d_36");
        _nameDictionary.Add("decorId37", "d_37");
        _nameDictionary.Add("decorId38", "d_38");
        _nameDictionary.Add("decorId39", "d_39");
        _nameDictionary.Add("decorId40", "d_40");
        _nameDictionary.Add("decorId41", "d_41");
        // Region keys map to names ending in "_hide"; only these three regions are registered, so
        // any other region key throws on lookup.
        _nameDictionary.Add("East_region", "north_hide");
        _nameDictionary.Add("Midwest_region", "midwest_hide");
        _nameDictionary.Add("South_region", "south_hide");
        // City keys cityN_town run from 1 to 36 and map to hyphenated city names.
        _nameDictionary.Add("city1_town", "Seattle");
        _nameDictionary.Add("city2_town", "Denver");
        _nameDictionary.Add("city3_town", "Helena");
        _nameDictionary.Add("city4_town", "Buffalo");
        _nameDictionary.Add("city5_town", "San-Francisco");
        _nameDictionary.Add("city6_town", "Las-Vegas");
        _nameDictionary.Add("city7_town", "Salt-Lake-City");
        _nameDictionary.Add("city8_town", "Portland");
        _nameDictionary.Add("city9_town", "Los-Angeles");
        _nameDictionary.Add("city10_town", "Phoenix");
        _nameDictionary.Add("city11_town", "Albouquerque");
        _nameDictionary.Add("city12_town", "Fargo");
        _nameDictionary.Add("city13_town", "Frankfort");
        _nameDictionary.Add("city14_town", "Saint-Paul");
        _nameDictionary.Add("city15_town", "Milwaukee");
        _nameDictionary.Add("city16_town", "Detroit");
        _nameDictionary.Add("city17_town", "Des-Moines");
        _nameDictionary.Add("city18_town", "Chicago");
        _nameDictionary.Add("city19_town", "Columbus");
        _nameDictionary.Add("city20_town", "Wichita");
        _nameDictionary.Add("city21_town", "Kansas-City");
        _nameDictionary.Add("city22_town", "Pierre");
        _nameDictionary.Add("city23_town", "RIchmond");
        _nameDictionary.Add("city24_town", "Oklahoma");
        _nameDictionary.Add("city25_town", "Little-Rock");
        _nameDictionary.Add("city26_town", "Memphis");
        _nameDictionary.Add("city27_town", "Jackson");
        _nameDictionary.Add("city28_town", "Atlanta");
        _nameDictionary.Add("city29_town", "Pierre");
        _nameDictionary.Add("city30_town", "Austin");
        _nameDictionary.Add("city31_town", "New-Orleans");
        _nameDictionary.Add("city32_town", "Miami");
        _nameDictionary.Add("city33_town", "Saint-Paul");
        _nameDictionary.Add("city34_town", "Milwaukee");
        _nameDictionary.Add("city35_town", "New-York");
        _nameDictionary.Add("city36_town", "Philadelphia");
        // Character keys run from 1 to 5 and each maps to its own quest name.
        _nameDictionary.Add("1_character", "questAaron");
        _nameDictionary.Add("2_character", "questDoc");
        _nameDictionary.Add("3_character", "questOliv");
        _nameDictionary.Add("4_character", "questCharlie");
        _nameDictionary.Add("5_character", "questTristan");
        // Cards come in groups of three that share one name: 1 to 3, 4 to 6, 7 to 9 and 10 to 12;
        // for example 5_marketingCard gives CGI_trailer.
        _nameDictionary.Add("1_marketingCard", "press_conference");
        _nameDictionary.Add("2_marketingCard", "press_conference");
        _nameDictionary.Add("3_marketingCard", "press_conference");
        _nameDictionary.Add("4_marketingCard", "CGI_trailer");
        _nameDictionary.Add("5_marketingCard", "CGI_trailer");
        _nameDictionary.Add("6_marketingCard", "CGI_trailer");
        _nameDictionary.Add("7_marketingCard", "sign_photo");
        _nameDictionary.Add("8_marketingCard", "sign_photo");
        _nameDictionary.Add("9_marketingCard", "sign_photo");
        _nameDictionary.Add("10_marketingCard", "celebrity_appearance");
        _nameDictionary.Add("11_marketingCard", "celebrity_appearance");
        _nameDictionary.Add("12_marketingCard", "celebrity_appearance");
        // Ribbons cycle with period three and count down within each group, so card n gets
        // ribbon3, ribbon2 or ribbon1 as n mod 3 is 1, 2 or 0; for example 5_marketingRibbon gives
        // ribbon2, and together with the card entry above, index 5 resolves to CGI_trailer with
        // ribbon2.
        _nameDictionary.Add("1_marketingRibbon", "ribbon3");
        _nameDictionary.Add("2_marketingRibbon", "ribbon2");
        _nameDictionary.Add("3_marketingRibbon", "ribbon1");
        _nameDictionary.Add("4_marketingRibbon", "ribbon3");
        _nameDictionary.Add("5_marketingRibbon", "ribbon2");
        _nameDictionary.Add("6_marketingRibbon", "ribbon1");
        _nameDictionary.Add("7_marketingRibbon", "ribbon3");
        _nameDictionary.Add("8_marketingRibbon", "ribbon2");
        _nameDictionary.Add("9_marketingRibbon", "ribbon1");
        _nameDictionary.Add("10_marketingRibbon", "ribbon3");
        _nameDictionary.Add("11_marketingRibbon", "ribbon2");
        _nameDictionary.Add("12_marketingRibbon", "ribbon1");
        // Each part name repeats the key's number after the "1parts_" prefix, followed by a
        // category and a rarity suffix, for example part1decorId12 gives 1parts_12_space_comm.
        _nameDictionary.Add("part1decorId1", "1parts_1_hist_comm");
        _nameDictionary.Add("part1decorId2", "1parts_2_hist_rare");
        _nameDictionary.Add("part1decorId3", "1parts_3_hist_uniq");
        _nameDictionary.Add("part1decorId4", "1parts_4_mod_comm");
        _nameDictionary.Add("part1decorId5", "1parts_5_mod_rare");
        _nameDictionary.Add("part1decorId6", "1parts_6_mod_uniq");
        _nameDictionary.Add("part1decorId7", "1parts_7_space_comm");
        _nameDictionary.Add("part1decorId8", "1parts_8_space_rare");
        _nameDictionary.Add("part1decorId9", "1parts_9_space_uniq");
        _nameDictionary.Add("part1decorId10", "1parts_10_adv_comm");
        _nameDictionary.Add("part1decorId11", "1parts_11_adv_rare");
        _nameDictionary.Add("part1decorId12", "1parts_12_space_comm");
        _nameDictionary.Add("part1decorId13", "1parts_13_space_rare");
        _nameDictionary.Add("part1decorId14", "1parts_14_space_uniq");
        _nameDictionary.Add("part1decorId15", "1parts_15_space_uniq");
        _nameDictionary.Add("part1decorId16", "1parts_16_fan_rare");
        _nameDictionary.Add("part1decorId17", "1parts_17_fan_unique");
        // Research cards 1 to 8 map to vfx names one number higher, so researchCard4 gives vfx_5;
        // ids 9 to 34 are not registered and throw on lookup.
        _nameDictionary.Add("researchCard1", "vfx_2");
        _nameDictionary.Add("researchCard2", "vfx_3");
        _nameDictionary.Add("researchCard3", "vfx_4");
        _nameDictionary.Add("researchCard4", "vfx_5");
        _nameDictionary.Add("researchCard5", "vfx_6");
        _nameDictionary.Add("researchCard6", "vfx_7");
        _nameDictionary.Add("researchCard7", "vfx_8");
        _nameDictionary.Add("researchCard8", "vfx_9");
        // Research cards 35 to 43 map to named items that do not follow the numbering of their
        // keys.
        _nameDictionary.Add("researchCard35", "workshop-1");
        _nameDictionary.Add("researchCard36", "store-1");
        _nameDictionary.Add("researchCard37", "fanclub-1");
        _nameDictionary.Add("researchCard38", "store-2");
        _nameDictionary.Add("researchCard39", "fanclub-2");
        _nameDictionary.Add("researchCard40", "store-3");
        _nameDictionary.Add("researchCard41", "fanclub-3");
        _nameDictionary.Add("researchCard42", "icon_conversion");
        _nameDictionary.Add("researchCard43", "icon_multigenre");
    }

    /// <summary>
    /// Returns the registered name for id; callers must only pass identifiers registered above,
    /// because no default value is ever returned.
    /// </summary>
    public static string GetResourceName(string id)
    {
        // A null id makes ContainsKey throw ArgumentNullException before the explicit check can
        // report it.
        if (_nameDictionary.ContainsKey(id))
        {
            // The indexer looks the key up a second time; it cannot fail here because the table
            // does not change after construction.
            return _nameDictionary[id];
        }
        else
        {
            // Puts the missing id into the message so the caller can see which key was requested.
            throw new ArgumentException("NameDictionary doesn't contain resource with id = " + id);
        }
    }
}
