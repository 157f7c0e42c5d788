// Stand-in for the game's own assembly: perks and their modules, buffs, the player, the inventory,
// items, spawn settings and the asset manager, doing the plain work that the mod's modules rest on.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Gives the game's types just the behaviour the mod's modules use. LoadAssets indexes perkAssets
/// by id once, so GetPerkAsset finds only perks added before that call. AddPerk gives the player a
/// copy of a new perk at stack 1, with member-wise copies of its modules, or raises a held perk's
/// stack, then initializes every module of the held perk. Update runs all modules of all held
/// perks. Awake sets the static playerObject and instance. GetDescription fills placeholders from
/// GetStatBuff totals, and GetCurrentWeight sums GetWeight over bag and hand items.
/// </summary>
public class Perk : ScriptableObject
{
    public string id;
    public string title;
    public string description;
    public string flavorText;
    public List<string> tags;
    public PerkType perkType;
    public int cost;
    public int stackMax;
    public int stackAmount;
    public bool useBuff;
    public AnimationCurve multiplierCurve;
    public string unlockProgressionID;
    public int unlockXP;
    public PerkPool spawnPool;
    public int sortingCategory;
    public SpawnTable.SpawnSettings spawnSettings;
    public bool competitive;
    public Sprite perkFrame;
    public Sprite perkCard;
    public Sprite icon;
    public BuffContainer buff;
    public List<PerkModule> modules = new List<PerkModule>();
    private ENT_Player player;

    public float GetStackEvaluationMultiplier()
    {
        return multiplierCurve.Evaluate(stackAmount);
    }

    /// <summary>
    /// Fills {key} and {%key} (the value x 100) from the first module that answers the key.
    /// </summary>
    public string GetDescription()
    {
        return Regex.Replace(description, @"\{(%?\w+)\}", match =>
        {
            foreach (PerkModule module in modules)
            {
                string value = module.GetDescriptionFromKey(match.Groups[1].Value);
                if (value != "")
                    return value;
            }
            return match.Value;
        });
    }

    internal void Initialize(ENT_Player owner)
    {
        player = owner;
        modules = modules.Select(module => module.Copy()).ToList();
    }

    public enum PerkType
    {
        Motive,
        Chimney
    }

    public enum PerkPool
    {
        Standard
    }
}

public class PerkModule
{
    private Perk perk;

    public virtual void Initialize(Perk p, bool firstTime)
    {
        perk = p;
    }

    public virtual void Update()
    {
    }

    public virtual void OnDestroy(Perk p)
    {
    }

    public virtual float GetStatBuff(string key, bool total = false)
    {
        return 0f;
    }

    public virtual string GetCounterString()
    {
        return "";
    }

    /// <summary>
    /// A "%" before the key gives the value x 100.
    /// </summary>
    public virtual string GetDescriptionFromKey(string key)
    {
        float value = key.StartsWith("%") ? GetStatBuff(key.Substring(1), true) * 100f : GetStatBuff(key, true);
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    internal PerkModule Copy()
    {
        return (PerkModule)MemberwiseClone();
    }
}

public class BuffContainer
{
    public string id;
    public float loseRate;
    public bool loseOverTime;
    public float multiplier;
    public List<Buff> buffs;

    public void SetMultiplier(float m)
    {
        multiplier = m;
    }

    public class Buff
    {
        public string id;
        public float amount;
        public float maxAmount;
    }
}

public class BuffManager
{
    private readonly List<BuffContainer> containers = new List<BuffContainer>();

    public BuffContainer GetBuffContainer(string id)
    {
        return containers.Find(container => container.id == id);
    }

    public void AddBuff(BuffContainer container)
    {
        containers.Add(container);
    }

    public void RemoveBuffContainer(string id)
    {
        containers.RemoveAll(container => container.id == id);
    }
}

public class ENT_Player : MonoBehaviour
{
    public static ENT_Player playerObject;
    public List<Perk> perks = new List<Perk>();
    public BuffManager curBuffs = new BuffManager();

    private void Awake()
    {
        playerObject = this;
    }

    /// <summary>
    /// A new perk becomes the player's own copy at stack 1; one already held stacks up to its stackMax.
    /// </summary>
    public void AddPerk(Perk perk)
    {
        Perk held = perks.Find(p => p.id == perk.id);
        bool firstTime = held == null;
        if (firstTime)
        {
            held = Instantiate(perk);
            held.Initialize(this);
            held.stackAmount = 1;
            perks.Add(held);
        }
        else if (held.stackAmount < held.stackMax)
        {
            held.stackAmount++;
        }
        foreach (PerkModule module in held.modules)
            module.Initialize(held, firstTime);
    }

    public void RemovePerk(string id)
    {
        Perk held = perks.Find(p => p.id == id);
        perks.Remove(held);
        foreach (PerkModule module in held.modules)
            module.OnDestroy(held);
    }

    /// <summary>
    /// One frame.
    /// </summary>
    public void Update()
    {
        foreach (PerkModule module in perks.SelectMany(p => p.modules))
            module.Update();
    }
}

public class Inventory : MonoBehaviour
{
    public static Inventory instance;
    public List<Item> bagItems = new List<Item>();
    public List<Item> handItems = new List<Item>();

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The stand-in has no use for the game's third flag.
    /// </summary>
    public List<Item> GetItems(bool checkBag, bool checkHands, bool includeAll)
    {
        List<Item> items = new List<Item>();
        if (checkBag)
            items.AddRange(bagItems);
        if (checkHands)
            items.AddRange(handItems);
        return items;
    }

    public float GetCurrentWeight()
    {
        return GetItems(true, true, true).Sum(item => item.GetWeight());
    }
}

public class Item
{
    public string prefabName;
    public string itemTag;
    public List<string> itemTags = new List<string>();
    public float weight = 1f;

    // Not inlined, so that a Harmony patch on it is always run.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetWeight()
    {
        return weight;
    }
}

public class SpawnTable
{
    public class SpawnSettings
    {
        public float spawnChance;
        public List<SpawnSettingModule> settingModules;
    }
}

public class SpawnSettingModule
{
}

public class CL_AssetManager
{
    public static List<Perk> perkAssets = new List<Perk>();
    private static Dictionary<string, Perk> perksById = new Dictionary<string, Perk>();

    /// <summary>
    /// The game runs it once: it indexes the perk assets by id.
    /// </summary>
    public static void LoadAssets()
    {
        perksById = perkAssets.ToDictionary(perk => perk.id);
    }

    public static Perk GetPerkAsset(string id)
    {
        return perksById.TryGetValue(id, out Perk perk) ? perk : null;
    }
}
