/*
 * Adds a search box and a preset filter to the game's crafting recipe list through Harmony
 * patches. Plugin attaches a FilterBar to each new InventoryGui. Typing or picking a preset stores
 * a RecipeSearch or a preset id, then re-runs the game's private UpdateCraftingPanel through
 * reflection. While the game rebuilds the list, PreparePresets first tags the recipes on offer at
 * the current station through RecipeCategories and shows the matching presets from PresetCatalog.
 * AddRecipe then drops each recipe that lacks the selected preset's tag or whose localized name
 * fails the search, and two more patches mute movement and the Inventory/Use buttons while the bar
 * has focus.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CraftFilter
{
    /// <summary>
    /// Guid serves as both the plugin id and the Harmony id, so OnDestroy's UnpatchAll(harmony.Id)
    /// removes only the patches this plugin applied.
    /// </summary>
    [BepInPlugin(Guid, "CraftFilter", Version)]
    public sealed class Plugin : BaseUnityPlugin
    {
        // ---------------------------- constantes ----------------------------
        private const string Guid = "fr.cylero.craftfilter";
        private const string Version = "1.1.4";

        // ------------------------------ état --------------------------------
        private static Plugin instance;

        /// <summary>
        /// Stays null when Awake bails out, which is why OnDestroy reaches it through the
        /// null-conditional operator.
        /// </summary>
        private Harmony harmony;
        /// <summary>
        /// Handle to the game's private UpdateCraftingPanel overload that takes one bool; it is
        /// resolved once in Awake and invoked by RefreshRecipes.
        /// </summary>
        private MethodInfo updateCraftingPanel;

        // vue actuellement affichée (on la ré-attache si elle est détruite/recréée par un rechargement)
        private InventoryGui inventory;
        /// <summary>
        /// Null when FilterBar.Create found no recipe list; every patch and refresh checks it
        /// before use.
        /// </summary>
        private FilterBar bar;
        private RecipeSearch search;
        /// <summary>
        /// Station the cached tags were computed for; a different station empties recipeTags and
        /// the selection.
        /// </summary>
        private CraftingStation presetStation;
        /// <summary>
        /// Null means no preset filter; otherwise a tag id that AddRecipe requires.
        /// </summary>
        private string selectedPreset;
        /// <summary>
        /// Filled by UpdatePresets and read by AddRecipe; with a preset selected, a recipe absent
        /// from this cache is hidden.
        /// </summary>
        private readonly Dictionary<Recipe, HashSet<string>> recipeTags = new Dictionary<Recipe, HashSet<string>>();

        /// <summary>
        /// The method lookup happens before instance is set and patches are applied, so a missing
        /// method leaves the game unpatched and instance null.
        /// </summary>
        private void Awake()
        {
            updateCraftingPanel = AccessTools.Method(typeof(InventoryGui), "UpdateCraftingPanel", new Type[] { typeof(bool) });
            if (updateCraftingPanel == null)
            {
                Logger.LogError("CraftFilter: InventoryGui.UpdateCraftingPanel introuvable.");
                return;
            }
            instance = this;
            harmony = new Harmony(Guid);
            harmony.PatchAll(typeof(Plugin).Assembly);
            Logger.LogInfo("CraftFilter " + Version + " chargé.");
        }

        private void OnDestroy()
        {
            harmony?.UnpatchAll(harmony.Id);
            bar?.Remove();
            instance = null;
        }

        // -------------------------- attache vue -----------------------------

        private void Attach(InventoryGui gui)
        {
            // Repeated calls for the same view do nothing; a new view discards the old bar,
            // search, selection and tag cache, since all of them belong to the previous view.
            if (inventory == gui)
            {
                return;
            }
            bar?.Remove();
            search = default;
            selectedPreset = null;
            presetStation = null;
            recipeTags.Clear();
            inventory = gui;
            // The bar reports user edits back through these two callbacks, which both end in
            // RefreshRecipes.
            bar = FilterBar.Create(gui, OnSearchChanged, OnPresetChanged);
            if (bar == null)
            {
                Logger.LogWarning("CraftFilter: liste de recettes introuvable.");
            }
        }

        private void OnSearchChanged(string text)
        {
            search = new RecipeSearch(text);
            RefreshRecipes();
        }

        private void OnPresetChanged(string id)
        {
            selectedPreset = id;
            RefreshRecipes();
        }

        /// <summary>
        /// Rebuilding through UpdateCraftingPanel makes the game call UpdateRecipeList and
        /// AddRecipeToList again, where the patches below apply the new search and preset; the
        /// scroll is reset first.
        /// </summary>
        private void RefreshRecipes()
        {
            if (bar == null || !inventory || !Player.m_localPlayer)
            {
                return;
            }
            bar.ResetScroll();
            updateCraftingPanel.Invoke(inventory, new object[] { true });
        }

        /// <summary>
        /// Rebuilds the preset choices for the recipes about to be listed, refreshes recipeTags for
        /// them, and shifts the game's list base size by the change in height the bar reserves for
        /// presets.
        /// </summary>
        private void UpdatePresets(List<Recipe> recipes, ref float recipeListBaseSize)
        {
            Player player = Player.m_localPlayer;
            // With no local player the station is null, which GetStation maps to None.
            CraftingStation station = player ? player.GetCurrentCraftingStation() : null;
            if (presetStation != station)
            {
                presetStation = station;
                selectedPreset = null;
                recipeTags.Clear();
            }
            // Captured before SetPresets may change it. For example, 0 before and 40 after lowers
            // recipeListBaseSize by 40, and going back to no presets adds the 40 back.
            float previousHeight = bar.PresetReservedHeight;
            PresetStation type = RecipeCategories.GetStation(station);
            if (type == PresetStation.None)
            {
                selectedPreset = null;
                bar.SetPresets(Array.Empty<PresetOption>(), null);
            }
            else
            {
                // On the crafting tab, upgrade-only recipes are skipped. On the other tab, a
                // recipe counts only when the inventory holds an item with the same shared name
                // below its maximum quality.
                bool crafting = inventory.InCraftTab();
                HashSet<string> upgradableItems = new HashSet<string>(StringComparer.Ordinal);
                if (!crafting)
                {
                    foreach (ItemDrop.ItemData item in player.GetInventory().GetAllItems())
                    {
                        // Quality 2 of max 4 is upgradable; 4 of 4 is not.
                        if (item.m_quality < item.m_shared.m_maxQuality)
                        {
                            upgradableItems.Add(item.m_shared.m_name);
                        }
                    }
                }
                HashSet<string> available = new HashSet<string>(StringComparer.Ordinal);
                foreach (Recipe recipe in recipes)
                {
                    // Null recipes or items and recipes that don't belong to the current tab are
                    // excluded from both the preset list and the tag cache.
                    if (!recipe || !recipe.m_item ||
                        (crafting ? recipe.m_noCraftOnlyUpgrade : !upgradableItems.Contains(recipe.m_item.m_itemData.m_shared.m_name)))
                    {
                        // Tags cached under the other tab would keep a skipped recipe under a preset.
                        if (recipe)
                        {
                            recipeTags.Remove(recipe);
                        }
                        continue;
                    }
                    // Tags are computed once per recipe while the station stays the same.
                    if (!recipeTags.TryGetValue(recipe, out HashSet<string> tags))
                    {
                        tags = RecipeCategories.GetTags(recipe, type);
                        recipeTags.Add(recipe, tags);
                    }
                    // A preset is offered only if at least one listed recipe carries its tag.
                    available.UnionWith(tags);
                }
                // A selection whose tag vanished, for example after switching tabs, is dropped so
                // the list doesn't come out empty.
                if (selectedPreset != null && !available.Contains(selectedPreset))
                {
                    selectedPreset = null;
                }
                // Only the exact language name "French" gets French labels; every other language
                // gets English.
                bool french = Localization.instance.GetSelectedLanguage() == "French";
                bar.SetPresets(PresetCatalog.GetOptions(type, available, french), selectedPreset);
            }
            recipeListBaseSize += previousHeight - bar.PresetReservedHeight;
        }

        // ============================== patches ==============================

        [HarmonyPatch(typeof(InventoryGui), "Awake")]
        private static class InitializeInventory
        {
            /// <summary>
            /// Runs before the game's own Awake, so the bar is attached as soon as the view is
            /// created.
            /// </summary>
            private static void Prefix(InventoryGui __instance)
            {
                instance.Attach(__instance);
            }
        }

        // À la fermeture, on remet la saisie et le filtre à zéro.
        [HarmonyPatch(typeof(InventoryGui), "Hide")]
        private static class HideInventory
        {
            /// <summary>
            /// Applies only to the attached view; other InventoryGui instances are left untouched.
            /// </summary>
            private static void Postfix(InventoryGui __instance)
            {
                if (instance.inventory == __instance)
                {
                    instance.bar?.Reset();
                    instance.search = default;
                    instance.selectedPreset = null;
                }
            }
        }

        [HarmonyPatch(typeof(InventoryGui), "UpdateRecipeList")]
        private static class PreparePresets
        {
            /// <summary>
            /// __0 is the method's first argument, the recipe list, and ___m_recipeListBaseSize is
            /// the game's private field passed by reference. Running as a prefix fills recipeTags
            /// before any AddRecipeToList call reads it.
            /// </summary>
            private static void Prefix(InventoryGui __instance, List<Recipe> __0, ref float ___m_recipeListBaseSize)
            {
                if (instance.inventory == __instance && instance.bar != null)
                {
                    instance.UpdatePresets(__0, ref ___m_recipeListBaseSize);
                }
            }
        }

        // On empêche l’ajout de la recette si elle ne correspond pas au filtre.
        [HarmonyPatch(typeof(InventoryGui), "AddRecipeToList")]
        private static class AddRecipe
        {
            /// <summary>
            /// __1 is the recipe argument, and returning false skips the game's method, so the
            /// recipe is never added. The preset test runs before the search test. The name is
            /// localized so the search matches the text the player sees.
            /// </summary>
            private static bool Prefix(InventoryGui __instance, Recipe __1)
            {
                if (instance.inventory != __instance)
                {
                    return true;
                }
                if (instance.selectedPreset != null &&
                    (!instance.recipeTags.TryGetValue(__1, out HashSet<string> tags) ||
                     !tags.Contains(instance.selectedPreset)))
                {
                    return false;
                }
                if (instance.search.IsEmpty)
                {
                    return true;
                }
                string name = Localization.instance.Localize(__1.m_item.m_itemData.m_shared.m_name);
                return instance.search.Matches(name);
            }
        }

        // Bloque le mouvement du personnage pendant la saisie.
        [HarmonyPatch(typeof(PlayerController), "TakeInput")]
        private static class PlayerControls
        {
            /// <summary>
            /// Setting __result to false and returning false skips TakeInput, so the controller
            /// reports no input while the bar is focused.
            /// </summary>
            private static bool Prefix(ref bool __result)
            {
                if (instance.bar?.IsFocused == true)
                {
                    __result = false;
                    return false;
                }
                return true;
            }
        }

        // Bloque les boutons Inventory et Use pendant la saisie.
        [HarmonyPatch(typeof(ZInput), "GetButtonDown")]
        private static class InventoryShortcuts
        {
            /// <summary>
            /// Only the "Inventory" and "Use" buttons are swallowed; every other button reaches the
            /// game as usual.
            /// </summary>
            private static bool Prefix(string __0, ref bool __result)
            {
                if ((__0 == "Inventory" || __0 == "Use") && instance.bar?.IsFocused == true)
                {
                    __result = false;
                    return false;
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Picks which preset catalog a station uses; None hides presets.
    /// </summary>
    internal enum PresetStation
    {
        None,
        Food,
        Equipment
    }

    /// <summary>
    /// Id must equal a tag string from RecipeCategories; Label is already localized; Group is the
    /// heading it is listed under.
    /// </summary>
    internal sealed class PresetOption
    {
        public PresetOption(string id, string label, string group)
        {
            Id = id;
            Label = label;
            Group = group;
        }

        public string Id { get; }
        public string Label { get; }
        public string Group { get; }
    }

    /// <summary>
    /// Each table maps a tag id to English and French labels. Table order sets option order, and an
    /// entry appears only when some listed recipe carries its id.
    /// </summary>
    internal static class PresetCatalog
    {
        /// <summary>
        /// Ids match the tags that AddFoodTags adds.
        /// </summary>
        private static readonly (string Id, string English, string French)[] Food =
        {
            ("Stamina", "Stamina", "Endurance"),
            ("Health", "Health", "Santé"),
            ("Eitr", "Eitr", "Eitr"),
            ("Potions", "Potions and resistances", "Potions et résistances"),
            ("Bait", "Bait", "Appâts")
        };

        private static readonly (string Id, string English, string French)[] Weapons =
        {
            ("Weapons", "All weapons", "Toutes les armes"),
            ("Swords", "Swords", "Épées"),
            ("Knives", "Knives", "Couteaux"),
            ("Clubs", "Clubs and hammers", "Masses et marteaux"),
            ("Axes", "Axes", "Haches"),
            ("Polearms", "Polearms", "Armes d’hast"),
            ("Spears", "Spears", "Lances"),
            ("Bows", "Bows", "Arcs"),
            ("Crossbows", "Crossbows", "Arbalètes"),
            ("ElementalMagic", "Elemental magic", "Magie élémentaire"),
            ("BloodMagic", "Blood magic", "Magie du sang"),
            ("Unarmed", "Fist weapons", "Armes de poing"),
            ("Shield", "Shields", "Boucliers"),
            ("Ammo", "Ammunition", "Munitions")
        };

        /// <summary>
        /// Ids match the damage tags that AddWeaponTags adds.
        /// </summary>
        private static readonly (string Id, string English, string French)[] Damage =
        {
            ("Blunt", "Blunt", "Contondant"),
            ("Slash", "Slash", "Tranchant"),
            ("Pierce", "Pierce", "Perforant"),
            ("Fire", "Fire", "Feu"),
            ("Frost", "Frost", "Gel"),
            ("Lightning", "Lightning", "Foudre"),
            ("Poison", "Poison", "Poison"),
            ("Spirit", "Spirit", "Esprit")
        };

        /// <summary>
        /// Apart from "Armor", the ids equal the ToString names of the armor item types that
        /// AddEquipmentTags adds, so "Hands" is labelled gloves and "Shoulder" capes.
        /// </summary>
        private static readonly (string Id, string English, string French)[] Armor =
        {
            ("Armor", "All armor", "Toutes les armures"),
            ("Helmet", "Helmets", "Casques"),
            ("Chest", "Chest armor", "Plastrons"),
            ("Legs", "Leg armor", "Jambières"),
            ("Hands", "Gloves", "Gants"),
            ("Shoulder", "Capes", "Capes")
        };

        private static readonly (string Id, string English, string French)[] Other =
        {
            ("BombsAndMisc", "Bombs and misc.", "Bombes et divers"),
            ("Trinket", "Trinkets", "Breloques"),
            ("Tool", "Tools", "Outils")
        };

        /// <summary>
        /// These ids only show up when the biome strings returned through RecipeBiomes are
        /// identical to them, spaces included.
        /// </summary>
        private static readonly (string Id, string English, string French)[] Biomes =
        {
            ("Meadows", "Meadows", "Prairies"),
            ("Black Forest", "Black Forest", "Forêt-Noire"),
            ("Swamp", "Swamp", "Marais"),
            ("Mountain", "Mountains", "Montagnes"),
            ("Ocean", "Ocean", "Océan"),
            ("Plains", "Plains", "Plaines"),
            ("Mistlands", "Mistlands", "Brumes"),
            ("Ashlands", "Ashlands", "Terres de cendres"),
            ("Deep North", "Deep North", "Grand Nord")
        };

        /// <summary>
        /// Equipment stations list weapons, damage types, armor and other types; any other station
        /// lists food effects, and biomes always come last. For example, tags {Weapons, Swords,
        /// Slash, Meadows} give All weapons, Swords, Slash, Meadows in that order.
        /// </summary>
        public static IReadOnlyList<PresetOption> GetOptions(PresetStation station, HashSet<string> tags, bool french)
        {
            List<PresetOption> options = new List<PresetOption>();
            if (station == PresetStation.Equipment)
            {
                Add(Weapons, french ? "Armes" : "Weapons");
                Add(Damage, french ? "Types de dégâts" : "Damage types");
                Add(Armor, french ? "Armures" : "Armor");
                Add(Other, french ? "Autres types" : "Other types");
            }
            else
            {
                Add(Food, french ? "Effets et usages" : "Effects and uses");
            }
            Add(Biomes, "Biomes");
            return options;

            // Captures options, tags and french from the enclosing method and appends matching
            // entries in table order.
            void Add((string Id, string English, string French)[] entries, string group)
            {
                foreach ((string id, string english, string frenchLabel) in entries)
                {
                    if (tags.Contains(id))
                    {
                        options.Add(new PresetOption(id, french ? frenchLabel : english, group));
                    }
                }
            }
        }
    }

    internal static class RecipeBiomes
    {
        /// <summary>
        /// A null recipe gives null, so no biome tag is added; otherwise the lookup uses the
        /// recipe's object name.
        /// </summary>
        public static string GetBiome(Recipe recipe) =>
            recipe ? RecipeProgression.GetBiome(recipe.name) : null;
    }

    internal static class RecipeCategories
    {
        public static PresetStation GetStation(CraftingStation station)
        {
            // Stations are recognized by their localization key; a null or unlisted station gets
            // no presets.
            switch (station ? station.m_name : null)
            {
                case "$piece_meadcauldron":
                case "$piece_cauldron":
                case "$piece_preptable":
                    return PresetStation.Food;
                case "$piece_workbench":
                case "$piece_magetable":
                case "$piece_forge":
                case "$piece_blackforge":
                    return PresetStation.Equipment;
                default:
                    return PresetStation.None;
            }
        }

        /// <summary>
        /// Adds an optional biome tag, then the food or equipment tags; any station other than Food
        /// uses the equipment rules.
        /// </summary>
        public static HashSet<string> GetTags(Recipe recipe, PresetStation station)
        {
            HashSet<string> tags = new HashSet<string>(StringComparer.Ordinal);
            if (!recipe || !recipe.m_item)
            {
                return tags;
            }
            string biome = RecipeBiomes.GetBiome(recipe);
            if (biome != null)
            {
                tags.Add(biome);
            }
            if (station == PresetStation.Food)
            {
                AddFoodTags(recipe.m_item, tags);
            }
            else
            {
                AddEquipmentTags(recipe.m_item, tags);
            }
            return tags;
        }

        private static void AddFoodTags(ItemDrop item, HashSet<string> tags)
        {
            // Bait is detected by prefab name prefix, ignoring case, and returns early, so bait
            // never gets effect tags.
            if (item.name.StartsWith("FishingBait", StringComparison.OrdinalIgnoreCase))
            {
                tags.Add("Bait");
                return;
            }
            // The tags describe what the player ends up eating, which can be a different item from
            // the one crafted.
            ItemDrop consumable = GetConsumable(item);
            ItemDrop.ItemData.SharedData data = consumable.m_itemData.m_shared;
            FoodPreset effect = FoodPresets.FromFood(data.m_food, data.m_foodStamina, data.m_foodEitr);
            StatusEffect status = data.m_consumeStatusEffect;
            // The status effect's stats are consulted only when the food values gave no flag. Any
            // positive up-front, over-time or per-tick gain, or a regen multiplier above 1,
            // counts.
            if (effect == FoodPreset.None && status is SE_Stats stats)
            {
                effect = FoodPresets.FromEffects(
                    stats.m_healthUpFront > 0 || stats.m_healthOverTime > 0 || stats.m_healthPerTick > 0 || stats.m_healthRegenMultiplier > 1,
                    stats.m_staminaUpFront > 0 || stats.m_staminaOverTime > 0 || stats.m_staminaRegenMultiplier > 1,
                    stats.m_eitrUpFront > 0 || stats.m_eitrOverTime > 0 || stats.m_eitrRegenMultiplier > 1);
            }
            // A consumable with a status effect but no health, stamina or eitr flag falls under
            // potions and resistances.
            if (effect == FoodPreset.None && status)
            {
                tags.Add("Potions");
            }
            // FoodPreset values are combined as bit flags, so one item can get several of these
            // tags.
            if ((effect & FoodPreset.Stamina) != 0)
            {
                tags.Add("Stamina");
            }
            if ((effect & FoodPreset.Health) != 0)
            {
                tags.Add("Health");
            }
            if ((effect & FoodPreset.Eitr) != 0)
            {
                tags.Add("Eitr");
            }
        }

        /// <summary>
        /// Returns the item itself when it already has food values or a status effect. Otherwise it
        /// tries, in order, a feast portion, a fermenter output and an oven output, and falls back
        /// to the item. Without a ZNetScene no lookup is possible.
        /// </summary>
        private static ItemDrop GetConsumable(ItemDrop item)
        {
            ItemDrop.ItemData.SharedData data = item.m_itemData.m_shared;
            if (data.m_food > 0 || data.m_foodStamina > 0 || data.m_foodEitr > 0 || data.m_consumeStatusEffect)
            {
                return item;
            }
            ZNetScene scene = ZNetScene.instance;
            if (!scene)
            {
                return item;
            }
            if (item.name.StartsWith("Feast", StringComparison.Ordinal) && item.name.EndsWith("_Material", StringComparison.Ordinal))
            {
                // "FeastA_Material" becomes "FeastA", looked up as a prefab by that name.
                string name = item.name.Substring(0, item.name.Length - "_Material".Length);
                ItemDrop portion = scene.GetPrefab(name)?.GetComponent<ItemDrop>();
                if (portion)
                {
                    return portion;
                }
            }
            // Conversions are matched by prefab object name, and entries with a missing source or
            // result are skipped.
            Fermenter fermenter = scene.GetPrefab("fermenter")?.GetComponent<Fermenter>();
            if (fermenter)
            {
                foreach (Fermenter.ItemConversion conversion in fermenter.m_conversion)
                {
                    if (conversion.m_from && conversion.m_from.name == item.name && conversion.m_to)
                    {
                        return conversion.m_to;
                    }
                }
            }
            CookingStation oven = scene.GetPrefab("piece_oven")?.GetComponent<CookingStation>();
            if (oven)
            {
                foreach (CookingStation.ItemConversion conversion in oven.m_conversion)
                {
                    if (conversion.m_from && conversion.m_from.name == item.name && conversion.m_to)
                    {
                        return conversion.m_to;
                    }
                }
            }
            return item;
        }

        private static void AddEquipmentTags(ItemDrop item, HashSet<string> tags)
        {
            ItemDrop.ItemData.SharedData data = item.m_itemData.m_shared;
            // These name checks run before the item type switch and override it.
            if (item.name.StartsWith("Bomb", StringComparison.OrdinalIgnoreCase) ||
                item.name.StartsWith("Tankard", StringComparison.OrdinalIgnoreCase))
            {
                tags.Add("BombsAndMisc");
                return;
            }
            if (item.name == "GrapplingHook" || item.name == "KnifeButcher")
            {
                tags.Add("Tool");
                return;
            }
            switch (data.m_itemType)
            {
                case ItemDrop.ItemData.ItemType.Helmet:
                case ItemDrop.ItemData.ItemType.Chest:
                case ItemDrop.ItemData.ItemType.Legs:
                case ItemDrop.ItemData.ItemType.Hands:
                case ItemDrop.ItemData.ItemType.Shoulder:
                    tags.Add("Armor");
                    // The item type name itself becomes the slot tag, for example Chest gives
                    // "Armor" and "Chest".
                    tags.Add(data.m_itemType.ToString());
                    break;
                case ItemDrop.ItemData.ItemType.Trinket:
                    tags.Add("Trinket");
                    break;
                case ItemDrop.ItemData.ItemType.Torch:
                case ItemDrop.ItemData.ItemType.Tool:
                    tags.Add("Tool");
                    break;
                case ItemDrop.ItemData.ItemType.OneHandedWeapon:
                case ItemDrop.ItemData.ItemType.TwoHandedWeapon:
                case ItemDrop.ItemData.ItemType.Attach_Atgeir:
                case ItemDrop.ItemData.ItemType.TwoHandedWeaponLeft:
                    // Pickaxe, fishing and woodcutting items are only tools and get no weapon or
                    // damage tags.
                    if (data.m_skillType == Skills.SkillType.Pickaxes ||
                        data.m_skillType == Skills.SkillType.Fishing ||
                        data.m_skillType == Skills.SkillType.WoodCutting)
                    {
                        tags.Add("Tool");
                        break;
                    }
                    // Axes that deal chop damage count as both a tool and a weapon.
                    if (data.m_skillType == Skills.SkillType.Axes && data.m_damages.m_chop > 0)
                    {
                        tags.Add("Tool");
                    }
                    // The skill type name becomes the weapon type tag, and it only yields an
                    // option when it equals an id in PresetCatalog.Weapons.
                    AddWeaponTags(data.m_skillType.ToString(), data.m_damages, tags);
                    break;
                case ItemDrop.ItemData.ItemType.Bow:
                    AddWeaponTags(data.m_skillType == Skills.SkillType.Crossbows ? "Crossbows" : "Bows", data.m_damages, tags);
                    break;
                case ItemDrop.ItemData.ItemType.Shield:
                    AddWeaponTags("Shield", data.m_damages, tags);
                    break;
                case ItemDrop.ItemData.ItemType.Ammo:
                case ItemDrop.ItemData.ItemType.AmmoNonEquipable:
                    AddWeaponTags("Ammo", data.m_damages, tags);
                    break;
                default:
                    tags.Add("BombsAndMisc");
                    break;
            }
        }

        /// <summary>
        /// Always adds "Weapons" and the type, plus one tag for each damage kind above zero. For
        /// example, slash 20 and fire 5 give Slash and Fire, and zero or negative values add
        /// nothing.
        /// </summary>
        private static void AddWeaponTags(string type, HitData.DamageTypes damage, HashSet<string> tags)
        {
            tags.Add("Weapons");
            tags.Add(type);
            if (damage.m_blunt > 0)
            {
                tags.Add("Blunt");
            }
            if (damage.m_slash > 0)
            {
                tags.Add("Slash");
            }
            if (damage.m_pierce > 0)
            {
                tags.Add("Pierce");
            }
            if (damage.m_fire > 0)
            {
                tags.Add("Fire");
            }
            if (damage.m_frost > 0)
            {
                tags.Add("Frost");
            }
            if (damage.m_lightning > 0)
            {
                tags.Add("Lightning");
            }
            if (damage.m_poison > 0)
            {
                tags.Add("Poison");
            }
            if (damage.m_spirit > 0)
            {
                tags.Add("Spirit");
            }
        }
    }
}
