/*
 * Defines every perk the mod adds and the two factories that build them. Each public property
 * passes a title, description lines and one perk module to CreateMotive or CreateChimney, which
 * fill a Perk ScriptableObject with fixed settings, load its card and icon sprites by name and
 * cache it. The keys inside the description's braces match the GetStatBuff cases of the attached
 * module, so text and module must agree. Because of the cache, each property returns the same Perk
 * instance after its first access.
 */
using System.Collections.Generic;
using EverythingMotive.Types;
using UnityEngine;

namespace EverythingMotive.Resources
{
    public static class PerkResources
    {
        /// <summary>
        /// Added as a description line by every perk in this class.
        /// </summary>
        public const string CheatingDescription = "(-)<color=#9E3636>Counts as cheating, leaderboards are disabled";
        /// <summary>
        /// Keyed by the display title with spaces, not by the id. Both factories share it, so a
        /// motive and a chimney perk with the same title would both return whichever was built
        /// first.
        /// </summary>
        private static readonly Dictionary<string, Perk> PerkCache = new Dictionary<string, Perk>();
        /// <summary>
        /// Builds a standard motive perk. Callers build the arguments before the cache check, so
        /// they are rebuilt on every property read but ignored once the title is cached; changing a
        /// module's settings after the first read has no effect on the returned Perk.
        /// </summary>
        private static Perk CreateMotive(string name, string[] descStuff, List<PerkModule> perkModules, string flavor = "")
        {
            // A cache hit skips everything below, including sprite loading.
            if (PerkCache.TryGetValue(name, out Perk ret))
                return ret;
            // Example: "Hunger Motive" gives "HungerMotive", which is used in the id, the internal
            // name and both sprite paths.
            string spacelessName = name.Replace(" ", string.Empty);
            Perk p = ScriptableObject.CreateInstance<Perk>();
            // Motives carry the "standard" and "tier2" tags; chimney perks carry only "chimney".
            p.tags = new List<string>(2) { "standard", "tier2" };
            p.name = "Perk_T2_" + spacelessName;
            p.id = "Perk_" + spacelessName;
            // Each entry of descStuff becomes one line of the description.
            p.description = string.Join("\n", descStuff);
            // A blank or whitespace-only flavor leaves flavorText as the new instance has it.
            if (!string.IsNullOrWhiteSpace(flavor))
                p.flavorText = flavor;
            p.title = name;
            p.perkType = Perk.PerkType.Motive;
            p.cost = 10;
            p.stackMax = 5;
            // The perk's own buff stays empty and unused; its stat effect comes from the
            // BuffContainer the module adds to the player in Initialize.
            p.useBuff = false;
            // A straight line that is 1 at both ends, so the curve yields 1 everywhere from 0 to
            // 1.
            p.multiplierCurve = AnimationCurve.Linear(0, 1, 1, 1);
            p.unlockProgressionID = "perk_t4";
            p.unlockXP = -4;
            p.spawnPool = Perk.PerkPool.Standard;
            p.sortingCategory = 2;
            // Spawn chance 3 with no setting modules; chimney perks use the same values.
            p.spawnSettings = new SpawnTable.SpawnSettings()
            {
                spawnChance = 3f,
                settingModules = new List<SpawnSettingModule>()
            };
            p.competitive = false;
            // Sprites are looked up under Cards/ and Icons/ by spaceless title, e.g.
            // "Icons/Perk_Icon_HungerMotive.png", so renaming a title needs renamed image files.
            p.perkFrame = SpriteResources.PerkFrame;
            p.perkCard = SpriteResources.GetSpriteFromModResources($"Cards/Perk_Card_{spacelessName}.png");
            p.icon = SpriteResources.GetSpriteFromModResources($"Icons/Perk_Icon_{spacelessName}.png");
            p.buff = new BuffContainer
            {
                buffs = new List<BuffContainer.Buff>()
            };
            // The module list is stored as passed, not copied.
            p.modules = perkModules;
            // Stored only after every field is set, so later reads of the property get this exact
            // instance.
            PerkCache[name] = p;
            return p;
        }

        /// <summary>
        /// Same steps as CreateMotive, but for chimney perks: the id gains a "Chimney_" segment
        /// ("Cold Motive" gives "Perk_Chimney_ColdMotive"), the internal name uses "Perk_C1_",
        /// perkType is Chimney, the unlock progression id is empty with unlockXP 0, the sorting
        /// category is 1 and the chimney frame is used.
        /// </summary>
        private static Perk CreateChimney(string name, string[] descStuff, List<PerkModule> perkModules, string flavor = "")
        {
            // Shares PerkCache with CreateMotive, so titles must be unique across both factories.
            if (PerkCache.TryGetValue(name, out Perk ret))
                return ret;
            string spacelessName = name.Replace(" ", string.Empty);
            Perk p = ScriptableObject.CreateInstance<Perk>();
            p.tags = new List<string>(1) { "chimney" };
            p.name = "Perk_C1_" + spacelessName;
            p.id = "Perk_Chimney_" + spacelessName;
            p.description = string.Join("\n", descStuff);
            if (!string.IsNullOrWhiteSpace(flavor))
                p.flavorText = flavor;
            p.title = name;
            p.perkType = Perk.PerkType.Chimney;
            p.cost = 10;
            p.stackMax = 5;
            p.useBuff = false;
            p.multiplierCurve = AnimationCurve.Linear(0, 1, 1, 1);
            p.unlockProgressionID = "";
            p.unlockXP = 0;
            p.spawnPool = Perk.PerkPool.Standard;
            p.sortingCategory = 1;
            p.spawnSettings = new SpawnTable.SpawnSettings()
            {
                spawnChance = 3f,
                settingModules = new List<SpawnSettingModule>()
            };
            p.competitive = false;
            p.perkFrame = SpriteResources.ChimneyPerkFrame;
            p.perkCard = SpriteResources.GetSpriteFromModResources($"Cards/Perk_Card_{spacelessName}.png");
            p.icon = SpriteResources.GetSpriteFromModResources($"Icons/Perk_Icon_{spacelessName}.png");
            p.buff = new BuffContainer
            {
                buffs = new List<BuffContainer.Buff>()
            };
            p.modules = perkModules;
            PerkCache[name] = p;
            return p;
        }

        /// <summary>
        /// The only chimney perk here. amnt 7.5 gives bfic_buff 7.5 × 0.1 = 0.75 per matching item,
        /// 25 times the 0.03 of the motives built with amnt 0.3.
        /// </summary>
        public static Perk ColdMotive => CreateChimney("Cold Motive",
            new[]
            {
                "(+)Every chimney-related item buffs most stats by {%bfic_buff}%", CheatingDescription,
                "[$<color=yellow>Current: +{%bfic_current}% | Items: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    // PrefabName compares item.prefabName exactly, so only these five prefabs
                    // count, whatever their tags.
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.PrefabName,
                    lookup = new List<string>(5)
                    {
                        "Item_Food_Cookie", "Item_Milk", "Item_Piton_Holiday", "Item_Rebar_Holiday",
                        "Item_Cocoa_Full"
                    },
                    buff = BuffResources.CreateBuffContainer("Cold Motive", 7.5f, 15)
                }
            });

        /// <summary>
        /// Tag lookup: an item counts once if any of its tags is "piton". Example: 4 pitons with
        /// total false report bfic_current 0.3 × 4 × 1 × 0.1 = 0.12.
        /// </summary>
        public static Perk ClimberMotive => CreateMotive("Climber Motive",
            new[]
            {
                "(+)Each piton (including subtypes of pitons) in your inventory buffs most stats by {%bfic_buff}%",
                CheatingDescription, "[$<color=yellow>Current: +{%bfic_current}% | Pitons: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.ItemTag,
                    lookup = new List<string>(1)
                    {
                        "piton"
                    },
                    buff = BuffResources.CreateBuffContainer("Climber Motive", 0.3f, 10)
                }
            });

        /// <summary>
        /// Uses the stack module, so its keys start with "em_" instead of "bfic_"; amnt 0.1 gives
        /// em_item_count 0.1 × 0.1 = 0.01 per extra item in a stack.
        /// </summary>
        public static Perk EverythingMotive => CreateMotive("Everything Motive",
            new[]
            {
                "(+)Each item in a stack buffs most stats by {%em_item_count}%",
                "(+)Each unique item stack increases the base multiplier",
                "(+)Items, if in a stack, count less towards encumberance",
                CheatingDescription,
                "[$<color=yellow>Current: +{%em_current}% | Items: {em_items} | Stacks: {em_stacks}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromStacks
                { buff = BuffResources.CreateBuffContainer("Everything Motive", 0.1f, 3.33f) }
            });

        /// <summary>
        /// Same pattern as Climber Motive, matching the "food" tag.
        /// </summary>
        public static Perk HungerMotive => CreateMotive("Hunger Motive",
            new[]
            {
                "(+)Each food item in your inventory buffs most stats by {%bfic_buff}%",
                CheatingDescription, "[$<color=yellow>Current: +{%bfic_current}% | Food: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.ItemTag,
                    lookup = new List<string>(1)
                    {
                        "food"
                    },
                    buff = BuffResources.CreateBuffContainer("Hunger Motive", 0.3f, 10)
                }
            });

        /// <summary>
        /// Block-bodied getter: builds the injury id list locally, then goes through the cache like
        /// the others.
        /// </summary>
        public static Perk MasochistMotive
        {
            get
            {
                // Perk ids, not item names: each of these perks the player holds adds its
                // stackAmount to the count.
                var currentLookup = new List<string>(6)
                {
                    "Perk_Injury_BrokenLeg", "Perk_Injury_FracturedLeg", "Perk_Injury_BrokenArm_Left",
                    "Perk_Injury_ShatteredArm_Left", "Perk_Injury_BrokenArm_Right", "Perk_Injury_ShatteredArm_Right"
                };
                // amnt 5 gives bfp_buff 5 × 0.1 = 0.5 per injury; two injury perks at one stack
                // each report bfp_current 5 × 2 × 1 × 0.1 = 1.0.
                return CreateMotive("Masochist Motive",
                    new[]
                    {
                        "(+)Each injury buffs most stats by {%bfp_buff}%",
                        "(-)<color=#9E3636>Adds the Survival Mode binding if you don't have it",
                        "(-)<color=#9E3636>Injury severity (broken vs. shattered) does not increase/decrease the given buff",
                        CheatingDescription,
                        "[$<color=yellow>Current: +{%bfp_current}% | Injuries: {bfp_items}]"
                    },
                    new List<PerkModule>(1)
                    {
                        new PerkModule_BuffFromPerks
                        {
                            // The module turns this list into a HashSet in Initialize.
                            currentLookup = currentLookup,
                            buff = BuffResources.CreateBuffContainer("Masochist Motive", 5, 20)
                        }
                    });
            }
        }

        /// <summary>
        /// Matches the "drug" tag.
        /// </summary>
        public static Perk MedicineMotive => CreateMotive("Medicine Motive",
            new[]
            {
                "(+)Drugs in your inventory (primarily pill bottles and injectors) buff most stats by {%bfic_buff}%",
                CheatingDescription, "[$<color=yellow>Current: +{%bfic_current}% | Drugs: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.ItemTag,
                    lookup = new List<string>(1)
                    {
                        "drug"
                    },
                    buff = BuffResources.CreateBuffContainer("Medicine Motive", 0.3f, 10)
                }
            });

        /// <summary>
        /// Matches the "brick" tag.
        /// </summary>
        public static Perk MortarMotive => CreateMotive("Mortar Motive",
            new[]
            {
                "(+)Each brick in your inventory buffs most stats by {%bfic_buff}%",
                CheatingDescription, "[$<color=yellow>Current: +{%bfic_current}% | Bricks: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.ItemTag,
                    lookup = new List<string>(1)
                    {
                        "brick"
                    },
                    buff = BuffResources.CreateBuffContainer("Mortar Motive", 0.3f, 10)
                }
            });

        /// <summary>
        /// Counts the stacks of every listed motive perk the player holds; ids the player does not
        /// hold add nothing.
        /// </summary>
        public static Perk MotiveMotive
        {
            get
            {
                const string description = "(+)Each motive perk buffs most stats by {%bfp_buff}% (stacks are accounted for)";
                string[] descStuff =
                {
                    description, CheatingDescription, "[$<color=yellow>Current: +{%bfp_current}% | Motives: {bfp_items}]"
                };
                // Includes this perk's own id, so its stacks count toward itself, and
                // "Perk_Chimney_ColdMotive", the id CreateChimney gives Cold Motive.
                var currentLookup = new List<string>(17)
                {
                    "Perk_ProfitMotive",
                    "Perk_MotherlyInstinct",
                    "Perk_CarnalBloodlust",
                    "Perk_EverythingMotive",
                    "Perk_MortarMotive",
                    "Perk_MedicineMotive",
                    "Perk_ClimberMotive",
                    "Perk_Rhotive",
                    "Perk_MotiveMotive",
                    "Perk_HungerMotive",
                    "Perk_SteelMotive",
                    "Perk_Notive",
                    "Perk_SkeletalMotive",
                    "Perk_PerkMotive",
                    "Perk_MasochistMotive",
                    "Perk_TriggerMotive",
                    "Perk_Chimney_ColdMotive"
                };
                // The non-blank flavor text is set on the perk.
                return CreateMotive("Motive Motive", descStuff, new List<PerkModule>(1)
                {
                    new PerkModule_BuffFromPerks
                    {
                        currentLookup = currentLookup,
                        buff = BuffResources.CreateBuffContainer("Motive Motive", 0.1f, 3.33f)
                    }
                }, "Are you okay in the head?");
            }
        }

        /// <summary>
        /// Matches the "note" tag.
        /// </summary>
        public static Perk Notive => CreateMotive("Notive",
            new[]
            {
                "(+)Each note in your inventory buffs most stats by {%bfic_buff}%",
                CheatingDescription, "[$<color=yellow>Current: +{%bfic_current}% | Notes: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.ItemTag,
                    lookup = new List<string>(1)
                    {
                        "note"
                    },
                    buff = BuffResources.CreateBuffContainer("Notive", 0.3f, 10)
                }
            });

        /// <summary>
        /// An empty lookup list makes the module match every perk the player holds, so each perk's
        /// stackAmount counts, this one included.
        /// </summary>
        public static Perk PerkMotive
        {
            get
            {
                PerkModule_BuffFromPerks module = new PerkModule_BuffFromPerks
                {
                    currentLookup = new List<string>(),
                    buff = BuffResources.CreateBuffContainer("Perk Motive", 0.1f, 3.33f)
                };

                return CreateMotive("Perk Motive",
                    new[]
                    {
                        "(+)Every perk buffs most stats by {%bfp_buff}% (stacks are accounted for)",
                        "(+)Trinkets, Bindings and Injuries count, as those are perks as well", CheatingDescription,
                        "[$<color=yellow>Current: +{%bfp_current}% | Perks: {bfp_items}]"
                    },
                    new List<PerkModule>(1)
                    {
                        module
                    }, "Wow. Just wow.");
            }
        }

        /// <summary>
        /// The title "Rhotive" gives id "Perk_Rhotive", the id listed in Motive Motive's lookup;
        /// the property name does not affect it.
        /// </summary>
        public static Perk RhotivePerk => CreateMotive("Rhotive",
            new[]
            {
                "(+)Each artifact (both minor and major) in your inventory buffs most stats by {%bfic_buff}%",
                CheatingDescription, "[$<color=yellow>Current: +{%bfic_current}% | Artifacts: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.ItemTag,
                    lookup = new List<string>(1)
                    {
                        "artifact"
                    },
                    buff = BuffResources.CreateBuffContainer("Rhotive", 0.3f, 10)
                }
            });

        /// <summary>
        /// Looks up the single prefab "Item_Rebar_Bone"; amnt 0.15 gives 0.015 per item, half the
        /// 0.03 of the tag-based motives.
        /// </summary>
        public static Perk SkeletalMotive => CreateMotive("Skeletal Motive",
            new[]
            {
                "(+)Anything made of bone (as of right now only bone spears) in your inventory buffs most stats by {%bfic_buff}%",
                "(+)Items that affect this perk count less towards encumberance", CheatingDescription,
                "[$<color=yellow>Current: +{%bfic_current}% | Bones: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.PrefabName,
                    lookup = new List<string>(1)
                    {
                        "Item_Rebar_Bone"
                    },
                    buff = BuffResources.CreateBuffContainer("Skeletal Motive", 0.15f, 5)
                }
            });

        /// <summary>
        /// Matches the "rebar" tag. Each perk's module counts on its own, so one item can add to
        /// several motives at once.
        /// </summary>
        public static Perk SteelMotive => CreateMotive("Steel Motive",
            new[]
            {
                "(+)Each rebar (including subtypes of rebar) in your inventory buffs most stats by {%bfic_buff}%",
                CheatingDescription, "[$<color=yellow>Current: +{%bfic_current}% | Rebar: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.ItemTag,
                    lookup = new List<string>(1)
                    {
                        "rebar"
                    },
                    buff = BuffResources.CreateBuffContainer("Steel Motive", 0.3f, 10)
                }
            });

        /// <summary>
        /// Matches the "gun" tag.
        /// </summary>
        public static Perk TriggerMotive => CreateMotive("Trigger Motive",
            new[]
            {
                "(+)Guns in your inventory buff most stats by {%bfic_buff}%",
                CheatingDescription, "[$<color=yellow>Current: +{%bfic_current}% | Guns: {bfic_items}]"
            },
            new List<PerkModule>(1)
            {
                new PerkModule_BuffFromInventoryCustom
                {
                    lookupKind = PerkModule_BuffFromInventoryCustom.Kind.ItemTag,
                    lookup = new List<string>(1)
                    {
                        "gun"
                    },
                    buff = BuffResources.CreateBuffContainer("Trigger Motive", 0.3f, 10)
                }
            });
    }
}
