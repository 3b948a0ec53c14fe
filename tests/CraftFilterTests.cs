/*
 * The tests load the plug-in through a Host built from the world.json text and drive it with text
 * commands such as "type", "click", "station", "tab", "hide", "press" and "unload". Each command
 * returns a state text of lines such as "rows:", "filter:", "presets:", "menu:" and layout
 * numbers, and the tests match pieces of it. JobTests keeps the last Host in a field so that
 * Dispose can destroy the plug-in object after every test. RuleTests calls the search, food and
 * icon rules directly, with no Host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CraftFilter;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The plug-in and its patches are static, so one test runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CraftFilter.Tests;

/// <summary>One test a job of the plug-in, each loading it into the sample world as the start does.</summary>
public sealed class JobTests : IDisposable
{
    /// <summary>
    /// The unfiltered workbench rows in list order, 18 names; tests compare whole "rows:" lines
    /// against it, so order and count must match world.json.
    /// </summary>
    private const string Workbench = "Bronze sword, Flint knife, Club, Bronze axe, Flint spear, Crude bow, Arbalest, "
        + "Wood shield, Fire arrow, Leather helmet, Leather tunic, Deer hide cape, Troll hide cape, Antler pickaxe, "
        + "Hammer, Ooze bomb, Bronze trinket, Custom belt";

    /// <summary>
    /// Read once for all tests from the output folder; Start can take an edited copy instead, as
    /// the French test does.
    /// </summary>
    private static readonly string World = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "world.json"));

    private Host host;

    public void Dispose()
    {
        // The null-conditional gives a null plug-in when Start was never called, and the implicit
        // bool turns that, or a destroyed one, into false, so Destroy is skipped.
        if (host?.Plugin)
            Object.Destroy(host.Plugin);
    }

    /// <summary>
    /// Stores the Host so that Dispose finds it, and returns it so a test can chain its first
    /// command.
    /// </summary>
    private Host Start(string world = null) => host = new Host(world ?? World);

    /// <summary>
    /// Names are sorted so the assertions don't depend on patch order; the id must be the one the
    /// plug-in patches under.
    /// </summary>
    private static string[] Patched() =>
        new Harmony("fr.cylero.craftfilter").GetPatchedMethods().Select(method => method.Name).OrderBy(name => name).ToArray();

    /// <summary>Opens the preset menu by the caption's object name, then a group, then clicks an option.</summary>
    private static string Choose(Host on, string group, string option)
    {
        on.Run("click Presets");
        on.Run("click " + group);
        // Each call starts from "click Presets", so it reopens the menu wherever it was, and only
        // the state after the option click is returned.
        return on.Run("click " + option);
    }

    [Fact]
    public void LoadPatchesTheGameAndGivesEachPanelItsHeader()
    {
        TextWriter console = Console.Out;
        StringWriter log = new();
        // The plug-in's log lines are read from the console; the finally restores it, so a failed
        // assertion never leaves later tests writing into this buffer.
        Console.SetOut(log);
        try
        {
            Start();
            Assert.Contains("CraftFilter 1.1.4 chargé.", log.ToString());
            Assert.Equal(new[] { "AddRecipeToList", "Awake", "GetButtonDown", "Hide", "TakeInput", "UpdateRecipeList" }, Patched());

            InventoryGui gui = InventoryGui.Create();
            RectTransform header = (RectTransform)gui.transform.Find("Crafting/CraftFilter");
            RectTransform frame = (RectTransform)gui.m_recipeListRoot.parent.parent;
            Assert.Equal("Filter", header.Find("Filter/Text Area/Placeholder").GetComponent<TMP_Text>().text);
            Assert.True(header.Find("Filter/Clear").GetComponent<Button>());
            Assert.True(header.Find("Filter/Clear").GetComponent<ControlIcon>());
            // -36 is the frame top also seen when a station's presets are hidden; with the preset
            // row shown it becomes -64, 28 lower, and the list base size drops from 400 to 372.
            Assert.Equal(-36f, frame.offsetMax.y);
            Assert.True(header.offsetMin.y > frame.offsetMax.y);

            // A window without a recipe list gets a warning on Show and no header, and all 18
            // rows, the full workbench count, stay in place.
            InventoryGui bare = InventoryGui.Create(recipeList: false);
            bare.Show();
            Assert.Contains("[Warning:CraftFilter] CraftFilter: liste de recettes introuvable.", log.ToString());
            Assert.Null(bare.transform.Find("Crafting/CraftFilter"));
            Assert.Equal(18, bare.m_recipeListRoot.childCount);
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void SearchKeepsTheRecipesWhoseLocalizedNameHoldsTheTextFromTheTop()
    {
        // The scroll is put at the bottom first, so reading 1 after typing shows the search moved
        // it back to the top.
        Start().Gui.m_recipeEnsureVisible.verticalNormalizedPosition = 0f;

        // The padded, mixed-case text " bronze SW " still finds "Bronze sword", and text of spaces
        // only brings back every row.
        Assert.Contains("rows: Bronze sword\n", host.Run("type  bronze SW "));
        Assert.Equal(1f, host.Gui.m_recipeEnsureVisible.verticalNormalizedPosition);
        Assert.Contains($"rows: {Workbench}\n", host.Run("type   "));
    }

    [Fact]
    public void ClearEmptiesTheFieldAndBringsEveryRecipeBack()
    {
        Start().Run("type club");

        // After Clear the field is empty, every row is back and the field keeps the focus.
        string state = host.Run("click Clear");

        Assert.Contains($"rows: {Workbench}\nfilter: \"\", focused\n", state);
    }

    [Fact]
    public void FoodPresetsFollowTheStrongestValueTheEffectOrTheProduct()
    {
        // The cauldron gives the food preset groups instead of the equipment ones.
        Start().Run("station $piece_cauldron");
        host.Run("click Presets");

        // A group page always starts with Back; Boar jerky shows under both Stamina and Health, so
        // one food can carry several flags.
        Assert.Contains("menu: Back | Stamina | Health | Eitr | Potions and resistances | Bait\n", host.Run("click Effects and uses"));
        Assert.Contains("rows: Queens jam, Boar jerky, Whole roasted meadow boar, Bread dough\n", host.Run("click Stamina"));
        Assert.Contains("rows: Sausages, Boar jerky, Minor healing mead base, Whole roasted meadow boar\n",
            Choose(host, "Effects and uses", "Health"));
        Assert.Contains("rows: Yggdrasil porridge\n", Choose(host, "Effects and uses", "Eitr"));
        Assert.Contains("rows: Poison resistance mead base\n", Choose(host, "Effects and uses", "Potions and resistances"));
        Assert.Contains("rows: Mossy bait\n", Choose(host, "Effects and uses", "Bait"));
    }

    [Fact]
    public void EquipmentPresetsSortWeaponsDamageArmourAndTheRest()
    {
        Start().Run("click Presets");

        Assert.Contains("menu: Back | Blunt | Slash | Pierce | Fire\n", host.Run("click Damage types"));
        // Bronze axe shows under both Tools and Axes, so equipment tags aren't exclusive.
        Assert.Contains("rows: Flint knife, Flint spear, Crude bow, Arbalest, Fire arrow\n", host.Run("click Pierce"));
        Assert.Contains("rows: Bronze axe, Antler pickaxe, Hammer\n", Choose(host, "Other types", "Tools"));
        Assert.Contains("rows: Ooze bomb, Custom belt\n", Choose(host, "Other types", "Bombs and misc."));
        Assert.Contains("rows: Bronze trinket\n", Choose(host, "Other types", "Trinkets"));
        Assert.Contains("rows: Leather helmet\n", Choose(host, "Armor", "Helmets"));
        Assert.Contains("rows: Bronze axe\n", Choose(host, "Weapons", "Axes"));
        Assert.Contains("rows: Fire arrow\n", Choose(host, "Weapons", "Ammunition"));
    }

    [Fact]
    public void BiomePresetsComeFromEachRecipesProgression()
    {
        Start().Run("click Presets");

        // The workbench has no Plains entry while the cauldron does, so the biome page depends on
        // the station's recipes.
        Assert.Contains("menu: Back | Meadows | Black Forest | Swamp | Mistlands\n", host.Run("click Biomes"));
        Assert.Contains("rows: Arbalest\n", host.Run("click Mistlands"));
        host.Run("station $piece_cauldron");
        Assert.Contains("rows: Bread dough\n", Choose(host, "Biomes", "Plains"));

        Recipe belt = ObjectDB.instance.m_recipes.Find(recipe => recipe.name == "Recipe_CustomBelt");
        // GetTags gives the tag names as strings; the custom belt lands only in "Bombs and misc.".
        Assert.Equal(new[] { "BombsAndMisc" }, RecipeCategories.GetTags(belt, PresetStation.Equipment));
        // A null recipe gives a null biome rather than an exception.
        Assert.Null(RecipeProgression.GetBiome(null));
    }

    [Fact]
    public void PresetMenuOpensPagesClosesAndReservesItsRow()
    {
        Start();
        const string Groups = "menu: All recipes | Weapons | Damage types | Armor | Other types | Biomes\n";

        // Before any click the preset row shows "All recipes" and takes its 28 units; at the
        // stonecutter it is hidden and the list gets its 400 back with the frame top at -36.
        Assert.Contains("presets: All recipes\nmenu: closed\nlist base size: 372, frame top: -64\n", host.State());
        Assert.Contains(Groups, host.Run("click All recipes"));
        Assert.Contains("menu: Back | All weapons | Swords | Knives | Clubs and hammers | Axes | Spears | Bows | Crossbows | "
            + "Shields | Ammunition (scrolls)\n", host.Run("click Weapons"));
        Assert.Contains(Groups, host.Run("click Back"));
        Assert.Contains("menu: closed\n", host.Run("click Close presets"));
        string chosen = Choose(host, "Weapons", "Swords");
        Assert.Contains("rows: Bronze sword\n", chosen);
        // Picking an option closes the menu and shows the option's name as the preset caption.
        Assert.Contains("presets: Swords\nmenu: closed\n", chosen);
        host.Run("click Presets");
        // Choosing "All recipes" brings the full workbench list back.
        Assert.Contains($"rows: {Workbench}\nfilter: \"\"\npresets: All recipes\nmenu: closed\n", host.Run("click All recipes"));
        Assert.Contains("presets: hidden\nmenu: closed\nlist base size: 400, frame top: -36\n", host.Run("station $piece_stonecutter"));
    }

    [Fact]
    public void CraftTabLeavesOutUpgradesAndUpgradeTabCountsItemsBelowTopQuality()
    {
        Start();

        Assert.Contains("rows: Deer hide cape\n", Choose(host, "Armor", "Capes"));
        // On the upgrade tab only the cape that can still be improved is listed, and the Weapons
        // page then offers only the options that have rows there.
        Assert.Contains("rows: Troll hide cape\n", host.Run("tab upgrade"));
        host.Run("click Presets");
        Assert.Contains("menu: Back | All weapons | Knives\n", host.Run("click Weapons"));
    }

    [Fact]
    public void HideStationChangeAndVanishedPresetsResetTheFilter()
    {
        Start().Run("type sword");
        Choose(host, "Weapons", "Swords");

        // Hiding clears the text, showing again resets the presets, and changing station or tab
        // also falls back to "All recipes".
        Assert.Contains("filter: \"\"\n", host.Run("hide"));
        Assert.Contains($"rows: {Workbench}\nfilter: \"\"\npresets: All recipes\n", host.Run("show"));
        Choose(host, "Weapons", "Swords");
        Assert.Contains("rows: Iron sword, Iron scale mail\nfilter: \"\"\npresets: All recipes\n", host.Run("station $piece_forge"));
        host.Run("station $piece_workbench");
        Choose(host, "Weapons", "Swords");
        Assert.Contains("presets: All recipes\n", host.Run("tab upgrade"));
    }

    [Fact]
    public void TypingHoldsThePlayerAndBlocksOnlyInventoryAndUse()
    {
        // While the field has the focus, movement, Inventory and Use are held but Map still
        // passes; after hide all of them work again.
        Start().Run("type a");

        Assert.Contains("move: False\n", host.Run("move"));
        Assert.Contains("Inventory: False\n", host.Run("press Inventory"));
        Assert.Contains("Use: False\n", host.Run("press Use"));
        Assert.Contains("Map: True\n", host.Run("press Map"));
        host.Run("hide");
        Assert.Contains("move: True\n", host.Run("move"));
        Assert.Contains("Inventory: True\n", host.Run("press Inventory"));
    }

    [Fact]
    public void FrenchLanguageGivesFrenchLabels()
    {
        // Only the language string in the world text changes; the placeholder and the group names
        // both follow it.
        Start(World.Replace("\"English\"", "\"French\""));

        Assert.Equal("Filtrer", host.Gui.transform.Find("Crafting/CraftFilter/Filter/Text Area/Placeholder").GetComponent<TMP_Text>().text);
        Assert.Contains("menu: Toutes les recettes | Armes | Types de dégâts | Armures | Autres types | Biomes\n", host.Run("click Presets"));
    }

    [Fact]
    public void UnloadRemovesThePatchesAndTheHeader()
    {
        Start();

        string state = host.Run("unload");

        // After unload no filter or presets remain, the frame top returns to 0 and no patch is
        // left.
        Assert.Contains("filter: none\npresets: hidden\n", state);
        Assert.Contains("frame top: 0\n", state);
        Assert.Empty(Patched());
    }
}

/// <summary>The rules under the jobs that the job tests don't reach.</summary>
public sealed class RuleTests
{
    [Fact]
    public void FoodPresetsNeedAPositiveValueAndSetAFlagForEachEffect()
    {
        // Three non-positive values give no flag at all.
        Assert.Equal(FoodPreset.None, FoodPresets.FromFood(-5f, -1f, -3f));
        // Each true argument adds one flag, combined with a bitwise OR.
        Assert.Equal(FoodPreset.Stamina | FoodPreset.Eitr, FoodPresets.FromEffects(false, true, true));
    }

    [Fact]
    public void RecipeSearchIsEmptyByDefaultOrWhenBlank()
    {
        // A default search holds no text, counts as empty and matches every name, like one built
        // from null.
        Assert.True(default(RecipeSearch).IsEmpty);
        Assert.True(default(RecipeSearch).Matches("Bronze sword"));
        Assert.True(new RecipeSearch(null).IsEmpty);
        Assert.False(new RecipeSearch("iron").Matches("Bronze sword"));
    }

    [Fact]
    public void CrossIsCentredAndChevronStrokesMeetAtTheApex()
    {
        // With pivot and anchors at zero and no parent, the rect spans 0 to 26 by 0 to 24, so its
        // centre is (13, 12).
        RectTransform rect = (RectTransform)new GameObject("Icon", typeof(RectTransform)).transform;
        rect.pivot = Vector2.zero;
        rect.offsetMax = new Vector2(26f, 24f);
        ControlIcon icon = rect.gameObject.AddComponent<ControlIcon>();
        // The list reference is kept and read after each SetShape, so every shape must refill this
        // same list.
        List<Vector3> points = icon.vertexHelper.positions;

        icon.SetShape(IconShape.Close);
        Assert.Equal(13f, points.Average(point => point.x), 3);
        Assert.Equal(12f, points.Average(point => point.y), 3);
        // Twelve indices make four triangles, two quads, one for each stroke of the cross.
        Assert.Equal(12, icon.vertexHelper.indices.Count);

        foreach ((IconShape shape, Vector2 toward) in new[]
            { (IconShape.ChevronLeft, Vector2.left), (IconShape.ChevronDown, Vector2.down), (IconShape.ChevronRight, Vector2.right) })
        {
            icon.SetShape(shape);
            // Points 1 and 4, and 2 and 7, are shared by the two strokes, so the apex edge is
            // common; its midpoint lies 2.25 from the centre toward the chevron, e.g. (10.75, 12)
            // for ChevronLeft.
            Assert.Equal(points[1], points[4]);
            Assert.Equal(points[2], points[7]);
            Assert.Equal(13f + toward.x * 2.25f, (points[1].x + points[2].x) / 2f, 3);
            Assert.Equal(12f + toward.y * 2.25f, (points[1].y + points[2].y) / 2f, 3);
        }
    }
}
