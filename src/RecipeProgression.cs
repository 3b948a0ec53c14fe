using System.Collections.Generic;

namespace CraftFilter;

/// <summary>
/// The biome whose materials or boss make each recipe reachable, keyed by the recipe's name. The
/// biome names must equal the Ids of PresetCatalog's Biomes.
/// </summary>
internal static class RecipeProgression
{
    private static readonly (string Biome, string[] Recipes)[] Progression =
    {
        ("Meadows", new[]
        {
            "Recipe_Club", "Recipe_AxeStone", "Recipe_AxeFlint", "Recipe_KnifeFlint",
            "Recipe_SpearFlint", "Recipe_Bow", "Recipe_ArrowWood", "Recipe_ArrowFlint",
            "Recipe_ArrowFire", "Recipe_Torch", "Recipe_ShieldWood", "Recipe_ShieldWoodTower",
            "Recipe_Hammer", "Recipe_Hoe", "Recipe_PickaxeAntler", "Recipe_KnifeButcher",
            "Recipe_ArmorRagsChest", "Recipe_ArmorRagsLegs", "Recipe_ArmorLeatherChest",
            "Recipe_ArmorLeatherLegs", "Recipe_HelmetLeather", "Recipe_CapeDeerHide",
            "Recipe_BoarJerky", "Recipe_FeastMeadows"
        }),
        ("Black Forest", new[]
        {
            "Recipe_AxeBronze", "Recipe_SwordBronze", "Recipe_MaceBronze", "Recipe_SpearBronze",
            "Recipe_AtgeirBronze", "Recipe_KnifeCopper", "Recipe_BowFineWood", "Recipe_ArrowBronze",
            "Recipe_ShieldBronzeBuckler", "Recipe_ShieldBoneTower", "Recipe_PickaxeBronze",
            "Recipe_Cultivator", "Recipe_ArmorBronzeChest", "Recipe_ArmorBronzeLegs",
            "Recipe_HelmetBronze", "Recipe_ArmorTrollLeatherChest", "Recipe_ArmorTrollLeatherLegs",
            "Recipe_HelmetTrollLeather", "Recipe_CapeTrollHide", "Recipe_TrinketBronzeHealth",
            "Recipe_TrinketBronzeStamina", "Recipe_Tankard", "Recipe_QueensJam", "Recipe_CarrotSoup",
            "Recipe_DeerStew", "Recipe_MinceMeatSauce", "Recipe_MeadBaseTasty",
            "Recipe_MeadBaseHealthMinor", "Recipe_MeadBaseStaminaMinor", "Recipe_MeadBasePoisonResist",
            "Recipe_FeastBlackforest", "Recipe_FishingBaitForest"
        }),
        ("Swamp", new[]
        {
            "Recipe_AxeIron", "Recipe_SwordIron", "Recipe_MaceIron", "Recipe_SledgeIron",
            "Recipe_AtgeirIron", "Recipe_SpearElderbark", "Recipe_BowHuntsman", "Recipe_ArrowIron",
            "Recipe_ArrowPoison", "Recipe_ShieldBanded", "Recipe_ShieldIronTower",
            "Recipe_PickaxeIron", "Recipe_ArmorIronChest", "Recipe_ArmorIronLegs", "Recipe_HelmetIron",
            "Recipe_ArmorRootChest", "Recipe_ArmorRootLegs", "Recipe_HelmetRoot",
            "Recipe_TrinketIronHealth", "Recipe_TrinketIronStamina", "Recipe_BombOoze",
            "Recipe_Sausages", "Recipe_TurnipStew", "Recipe_BlackSoup", "Recipe_ShocklateSmoothie",
            "Recipe_MeadBaseFrostResist", "Recipe_FeastSwamps", "Recipe_FishingBaitSwamp"
        }),
        ("Mountain", new[]
        {
            "Recipe_SwordSilver", "Recipe_MaceSilver", "Recipe_KnifeSilver", "Recipe_SpearWolfFang",
            "Recipe_BattleaxeCrystal", "Recipe_BowDraugrFang", "Recipe_ArrowSilver",
            "Recipe_ArrowFrost", "Recipe_ArrowObsidian", "Recipe_ShieldSilver",
            "Recipe_ArmorWolfChest", "Recipe_ArmorWolfLegs", "Recipe_HelmetDrake", "Recipe_CapeWolf",
            "Recipe_ArmorFenringChest", "Recipe_ArmorFenringLegs", "Recipe_HelmetFenring",
            "Recipe_FistFenrirClaw", "Recipe_TrinketSilverResist", "Recipe_TrinketSilverDamage",
            "Recipe_Eyescream", "Recipe_OnionSoup", "Recipe_WolfJerky", "Recipe_MeadBaseHealthMedium",
            "Recipe_MeadBaseStaminaMedium", "Recipe_FeastMountains", "Recipe_FishingBaitCave"
        }),
        ("Ocean", new[]
        {
            "Recipe_KnifeChitin", "Recipe_SpearChitin", "Recipe_ShieldSerpentscale",
            "Recipe_SerpentStew", "Recipe_FeastOceans", "Recipe_FishingBaitOcean"
        }),
        ("Plains", new[]
        {
            "Recipe_SwordBlackmetal", "Recipe_AxeBlackMetal", "Recipe_KnifeBlackMetal",
            "Recipe_AtgeirBlackmetal", "Recipe_MaceNeedle", "Recipe_ArrowNeedle",
            "Recipe_ShieldBlackmetal", "Recipe_ShieldBlackmetalTower", "Recipe_ArmorPaddedCuirass",
            "Recipe_ArmorPaddedGreaves", "Recipe_HelmetPadded", "Recipe_CapeLinen", "Recipe_CapeLox",
            "Recipe_TrinketBlackDamageHealth", "Recipe_TrinketBlackStamina", "Recipe_LoxPieUncooked",
            "Recipe_BreadDough", "Recipe_FishWraps", "Recipe_BloodPudding", "Recipe_BarleyWineBase",
            "Recipe_FeastPlains", "Recipe_FishingBaitPlains"
        }),
        ("Mistlands", new[]
        {
            "Recipe_SwordMistwalker", "Recipe_AxeJotunBane", "Recipe_KnifeSkollAndHati",
            "Recipe_SpearCarapace", "Recipe_THSwordKrom", "Recipe_SledgeDemolisher",
            "Recipe_AtgeirHimminAfl", "Recipe_BowSpineSnap", "Recipe_CrossbowArbalest",
            "Recipe_BoltBone", "Recipe_BoltIron", "Recipe_BoltBlackmetal", "Recipe_BoltCarapace",
            "Recipe_ArrowCarapace", "Recipe_ShieldCarapace", "Recipe_ShieldCarapaceBuckler",
            "Recipe_StaffFireball", "Recipe_StaffIceShards", "Recipe_StaffShield",
            "Recipe_StaffSkeleton", "Recipe_PickaxeBlackMetal", "Recipe_ArmorCarapaceChest",
            "Recipe_ArmorCarapaceLegs", "Recipe_HelmetCarapace", "Recipe_ArmorMageChest",
            "Recipe_ArmorMageLegs", "Recipe_HelmetMage", "Recipe_CapeFeather", "Recipe_Demister",
            "Recipe_TrinketCarapaceEitr", "Recipe_BombBile", "Recipe_MisthareSupremeUncooked",
            "Recipe_Salad", "Recipe_MushroomOmelette", "Recipe_MagicallyStuffedShroomUncooked",
            "Recipe_YggdrasilPorridge", "Recipe_SeekerAspic", "Recipe_HoneyGlazedChickenUncooked",
            "Recipe_MeatPlatterUncooked", "Recipe_MeadBaseEitrMinor",
            "Recipe_MeadBaseStaminaLingering", "Recipe_MeadBaseHealthMajor", "Recipe_FeastMistlands",
            "Recipe_FishingBaitMistlands"
        }),
        ("Ashlands", new[]
        {
            "Recipe_SwordNiedhogg", "Recipe_AxeBerzerkr", "Recipe_MaceEldner", "Recipe_THSwordSlayer",
            "Recipe_SpearSplitner", "Recipe_BowAshlands", "Recipe_CrossbowRipper",
            "Recipe_StaffGreenRoots", "Recipe_StaffClusterbomb", "Recipe_StaffLightning",
            "Recipe_StaffRedTroll", "Recipe_ShieldFlametal", "Recipe_ShieldFlametalTower",
            "Recipe_ArmorFlametalChest", "Recipe_ArmorFlametalLegs", "Recipe_HelmetFlametal",
            "Recipe_ArmorAshlandsMediumChest", "Recipe_ArmorAshlandsMediumlegs",
            "Recipe_HelmetAshlandsMediumHood", "Recipe_CapeAsh", "Recipe_CapeAsksvin",
            "Recipe_ArrowCharred", "Recipe_BoltCharred", "Recipe_BombSmoke",
            "Recipe_TrinketFlametalEitr", "Recipe_PiquantPieUncooked",
            "Recipe_RoastedCrustPieUncooked", "Recipe_SparklingShroomshake", "Recipe_MashedMeat",
            "Recipe_ScorchingMedley", "Recipe_SizzlingBerryBroth", "Recipe_SpicyMarmalade",
            "Recipe_FierySvinstew", "Recipe_MarinatedGreens", "Recipe_MeadBaseHealthLingering",
            "Recipe_MeadBaseEitrLingering", "Recipe_MeadBaseBzerker", "Recipe_MeadBaseHasty",
            "Recipe_MeadBaseTrollPheromones", "Recipe_FeastAshlands", "Recipe_FishingBaitAshlands"
        }),
        ("Deep North", new[]
        {
            "Recipe_FishingBaitDeepNorth"
        })
    };

    private static readonly Dictionary<string, string> Biomes = Fold();

    /// <summary>
    /// An unknown or null name gives null, so that recipe gets no biome tag.
    /// </summary>
    public static string? GetBiome(string? recipeName) =>
        recipeName != null && Biomes.TryGetValue(recipeName, out string biome) ? biome : null;

    private static Dictionary<string, string> Fold()
    {
        Dictionary<string, string> biomes = new();
        foreach ((string biome, string[] recipes) in Progression)
            foreach (string recipe in recipes)
                biomes.Add(recipe, biome);

        return biomes;
    }
}
