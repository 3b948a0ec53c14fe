// The start: plays BepInEx's and the game's part, so that each of the plug-in's jobs can be run by hand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using CraftFilter;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- WORLD.json");
    return 1;
}
Host host = new(File.ReadAllText(args[0]));
Console.Write(host.State());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
    Console.Write(host.Run(line));
return 0;

/// <summary>
/// Reads a world into the game's stand-ins, loads the plug-in as BepInEx does, shows the panel at the
/// player's station, and then takes one command a line.
/// </summary>
public sealed class Host
{
    private static readonly JsonSerializerOptions Options = new()
    {
        IncludeFields = true,
        Converters = { new JsonStringEnumConverter() },
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { StatsEffects } }
    };

    private readonly Dictionary<string, CraftingStation> stations = new();
    private readonly Player player;
    private readonly PlayerController controller;

    public Host(string worldJson)
    {
        World world = JsonSerializer.Deserialize<World>(worldJson, Options);
        Plugin = new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        Localization.instance.SetLanguage(world.language);
        foreach ((string key, string word) in world.words)
            Localization.instance.AddWord(key, word);
        ZNetScene scene = new GameObject("_NetScene").AddComponent<ZNetScene>();
        foreach (Item item in world.items)
        {
            ItemDrop drop = new GameObject(item.prefab).AddComponent<ItemDrop>();
            drop.m_itemData.m_shared = item.shared;
            scene.m_prefabs.Add(drop.gameObject);
        }
        ItemDrop Find(string prefab) => scene.GetPrefab(prefab).GetComponent<ItemDrop>();
        Fermenter fermenter = new GameObject("fermenter").AddComponent<Fermenter>();
        fermenter.m_conversion.AddRange(world.fermenter.Select(c => new Fermenter.ItemConversion { m_from = Find(c[0]), m_to = Find(c[1]) }));
        CookingStation oven = new GameObject("piece_oven").AddComponent<CookingStation>();
        oven.m_conversion.AddRange(world.oven.Select(c => new CookingStation.ItemConversion { m_from = Find(c[0]), m_to = Find(c[1]) }));
        scene.m_prefabs.Add(fermenter.gameObject);
        scene.m_prefabs.Add(oven.gameObject);
        ObjectDB db = new GameObject("ObjectDB").AddComponent<ObjectDB>();
        db.m_recipes.AddRange(world.recipes.Select(r => new Recipe
        {
            name = r.name,
            m_item = Find(r.item),
            m_craftingStation = Station(r.station),
            m_noCraftOnlyUpgrade = r.noCraftOnlyUpgrade
        }));
        player = new GameObject("Player").AddComponent<Player>();
        player.GetInventory().GetAllItems().AddRange(world.inventory.Select(held =>
            new ItemDrop.ItemData { m_shared = Find(held.item).m_itemData.m_shared, m_quality = held.quality }));
        controller = player.gameObject.AddComponent<PlayerController>();
        Gui = InventoryGui.Create();
        player.SetCraftingStation(Station(world.station));
        Gui.Show();
    }

    public Plugin Plugin { get; }
    public InventoryGui Gui { get; }

    /// <summary>Runs one command and returns what it answers, followed by what the panel shows.</summary>
    public string Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        string answer = "";
        switch (words[0])
        {
            case "type" when Find<TMP_InputField>() is { } field:
                field.ActivateInputField();
                field.text = argument;
                break;
            case "click" when Buttons().LastOrDefault(b => Label(b.transform) == argument || b.name == argument) is { } button:
                button.onClick.Invoke();
                break;
            case "station":
                player.SetCraftingStation(Station(argument));
                Gui.Show();
                break;
            case "tab" when argument == "craft":
                Gui.OnTabCraftPressed();
                break;
            case "tab" when argument == "upgrade":
                Gui.OnTabUpgradePressed();
                break;
            case "press":
                ZInput.Press(argument);
                answer = $"{argument}: {ZInput.GetButtonDown(argument)}\n";
                break;
            case "move":
                answer = $"move: {controller.TakeInput()}\n";
                break;
            case "hide":
                Gui.Hide();
                break;
            case "show":
                Gui.Show();
                break;
            case "unload":
                Object.Destroy(Plugin);
                break;
            default:
                answer = $"unknown: {line.Trim()}\n";
                break;
        }
        return answer + State();
    }

    public string State()
    {
        StringBuilder state = new();
        RectTransform rows = Gui.m_recipeListRoot;
        state.AppendLine("rows: " + string.Join(", ", Enumerable.Range(0, rows.childCount).Select(i => Label(rows.GetChild(i), "name"))));
        TMP_InputField field = Find<TMP_InputField>();
        state.AppendLine(field ? $"filter: \"{field.text}\"{(field.isFocused ? ", focused" : "")}" : "filter: none");
        Transform presets = Tree(Gui.transform).FirstOrDefault(t => t.name == "Presets");
        state.AppendLine(presets && presets.gameObject.activeSelf ? "presets: " + Label(presets) : "presets: hidden");
        Transform page = Tree(Gui.transform).FirstOrDefault(t => t.name == "Preset choices");
        state.AppendLine(page
            ? "menu: " + string.Join(" | ", Tree(page).Where(t => t.name == "Choice").Select(t => Label(t)))
                + (page.GetComponent<ScrollRect>().vertical ? " (scrolls)" : "")
            : "menu: closed");
        object baseSize = AccessTools.Field(typeof(InventoryGui), "m_recipeListBaseSize").GetValue(Gui);
        state.AppendLine($"list base size: {baseSize}, frame top: {((RectTransform)rows.parent.parent).offsetMax.y}");
        return state.ToString();
    }

    private static void StatsEffects(JsonTypeInfo info)
    {
        // A consume effect written with "$type": "stats" is an SE_Stats, any other a plain StatusEffect.
        if (info.Type == typeof(StatusEffect))
            info.PolymorphismOptions = new() { DerivedTypes = { new JsonDerivedType(typeof(SE_Stats), "stats") } };
    }

    private CraftingStation Station(string token)
    {
        if (!stations.TryGetValue(token, out CraftingStation station))
        {
            station = new GameObject(token).AddComponent<CraftingStation>();
            station.m_name = token;
            stations.Add(token, station);
        }
        return station;
    }

    private static IEnumerable<Transform> Tree(Transform root) =>
        new[] { root }.Concat(Enumerable.Range(0, root.childCount).SelectMany(i => Tree(root.GetChild(i))));

    private T Find<T>() where T : Component => Tree(Gui.transform).Select(t => t.GetComponent<T>()).FirstOrDefault(c => c != null);

    private IEnumerable<Button> Buttons() =>
        Tree(Gui.transform).Where(t => t.gameObject.activeInHierarchy).Select(t => t.GetComponent<Button>()).Where(b => b != null);

    private static string Label(Transform owner, string child = "Label") => owner.Find(child)?.GetComponent<TMP_Text>().text;
}

public sealed class World
{
    public string language = "English";
    public Dictionary<string, string> words = new();
    public List<Item> items = new();
    public List<RecipeEntry> recipes = new();
    public List<string[]> fermenter = new();
    public List<string[]> oven = new();
    public List<Held> inventory = new();
    public string station = "";
}

public sealed class Item
{
    public string prefab;
    public ItemDrop.ItemData.SharedData shared = new();
}

public sealed class RecipeEntry
{
    public string name;
    public string item;
    public string station;
    public bool noCraftOnlyUpgrade;
}

public sealed class Held
{
    public string item;
    public int quality = 1;
}
