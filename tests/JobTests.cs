/*
 * Xunit tests that start the mod through the Host helper and check what it leaves in the stub
 * game: the patches and load message, the perk assets with their art, and the multiplier,
 * description and counter of each kind of motive. Host.Play takes perk titles or ids and item
 * strings and returns the player, and Host.Multiplier is read with a perk id. Most expected
 * multipliers are whole tenths. The tests read static state such as CL_AssetManager.perkAssets and
 * Inventory.instance, so each such check follows the Host.Play call just before it.
 */
using System.Collections.Generic;
using System.Reflection;
using EverythingMotive.Patches;
using EverythingMotive.Resources;
using EverythingMotive.Types;
using HarmonyLib;
using UnityEngine;
using Xunit;

namespace EverythingMotive.Tests
{
    public class JobTests
    {
        [Fact]
        public void Load_AppliesThePatchesAndLogs()
        {
            Assert.Contains("Everything Motive has loaded!", Host.Log);
            // LoadAssets carries the AssetManager prefix; AddPerk and GetWeight must also carry
            // patches owned by the mod's Harmony id.
            MethodBase[] patched =
            {
                AccessTools.Method(typeof(CL_AssetManager), nameof(CL_AssetManager.LoadAssets)),
                AccessTools.Method(typeof(ENT_Player), nameof(ENT_Player.AddPerk)),
                AccessTools.Method(typeof(Item), nameof(Item.GetWeight))
            };
            foreach (MethodBase method in patched)
                Assert.Contains("ro.talrelor.telvavex.everythingmotive", Harmony.GetPatchInfo(method).Owners);
        }

        [Fact]
        public void PerksInTheGame_HoldEachModPerkOnceWithItsArt()
        {
            string[,] perks =
            {
                { "Perk_Chimney_ColdMotive", "Cold Motive" }, { "Perk_ClimberMotive", "Climber Motive" },
                { "Perk_EverythingMotive", "Everything Motive" }, { "Perk_HungerMotive", "Hunger Motive" },
                { "Perk_MasochistMotive", "Masochist Motive" }, { "Perk_MedicineMotive", "Medicine Motive" },
                { "Perk_MortarMotive", "Mortar Motive" }, { "Perk_MotiveMotive", "Motive Motive" },
                { "Perk_Notive", "Notive" }, { "Perk_PerkMotive", "Perk Motive" }, { "Perk_Rhotive", "Rhotive" },
                { "Perk_SkeletalMotive", "Skeletal Motive" }, { "Perk_SteelMotive", "Steel Motive" },
                { "Perk_TriggerMotive", "Trigger Motive" }
            };
            Assert.NotNull(Host.Log); // the host has started
            // Fifteen are expected: the fourteen that the AssetManager prefix adds and one more.
            Assert.Equal(15, CL_AssetManager.perkAssets.Count);
            Assert.Equal("Survival Mode", CL_AssetManager.GetPerkAsset(PlayerAddPerk.SurvivalModeBindingId).title);
            for (int i = 0; i < perks.GetLength(0); i++)
            {
                Perk perk = CL_AssetManager.GetPerkAsset(perks[i, 0]);
                // Art names use the title without spaces, so "Cold Motive" gives
                // Perk_Card_ColdMotive and Perk_Icon_ColdMotive.
                string name = perks[i, 1].Replace(" ", "");
                Assert.Equal(perks[i, 1], perk.title);
                Assert.Equal("Perk_Card_" + name, perk.perkCard.name);
                Assert.Equal("Perk_Icon_" + name, perk.icon.name);
                // Only Cold Motive, whose id is Perk_Chimney_ColdMotive, is expected to use the
                // chimney frame.
                Assert.Equal(name == "ColdMotive" ? "Perk_Frame_Chimney" : "Perk_Frame", perk.perkFrame.name);
                Assert.Equal(1, perk.perkCard.texture.width);
            }
            // Assert.Same checks identity: the game's asset must be the PerkResources object
            // itself, not a copy of it.
            Assert.Same(CL_AssetManager.GetPerkAsset("Perk_ClimberMotive"), PerkResources.ClimberMotive);

            ENT_Player player = Host.Play(new[] { "Motive Motive", "Cold Motive" });
            Assert.Equal(0.2f, Host.Multiplier(player, "Perk_MotiveMotive"), 3);
        }

        [Fact]
        public void InventoryMotive_BuffsByMatchingItemsUntilRemoved()
        {
            // Two pitons and a cookie give 0.2, so the cookie counts for nothing and each match
            // for 0.1; the counter shows the match count, 2.
            ENT_Player player = Host.Play(new[] { "Climber Motive" }, "Item_Piton:piton", "Item_Piton:piton", "Item_Food_Cookie:food");
            Perk perk = player.perks[0];
            Assert.Equal(0.2f, Host.Multiplier(player, "Perk_ClimberMotive"), 3);
            Assert.Contains("Current: +6% | Pitons: 2", perk.GetDescription());
            Assert.Equal("2", perk.modules[0].GetCounterString());

            // Removing the perk must also take its buff container, looked up by the perk id, off
            // the player's buffs.
            player.RemovePerk("Perk_ClimberMotive");
            Assert.Null(player.curBuffs.GetBuffContainer("Perk_ClimberMotive"));
        }

        [Fact]
        public void InventoryMotive_MatchesByItsKindAndHandsOnlyWhenAsked()
        {
            // By tag for Climber Motive, by prefab name for Cold Motive: the second item is neither.
            ENT_Player player = Host.Play(new[] { "Climber Motive", "Cold Motive" }, "Item_Food_Cookie:piton", "piton:Item_Food_Cookie");
            // Each perk matches only the first item, so each is expected at 0.1.
            Assert.Equal(0.1f, Host.Multiplier(player, "Perk_ClimberMotive"), 3);
            Assert.Equal(0.1f, Host.Multiplier(player, "Perk_ColdMotive"), 3);

            // An empty lookup counts every item; hand items count only with checkHands.
            player = Host.Play(new string[0], "Item_Piton", "Item_Rebar:rebar");
            Inventory.instance.handItems.Add(new Item { prefabName = "Item_Hammer" });
            player.AddPerk(AnyItemPerk("Bag Only", false));
            player.AddPerk(AnyItemPerk("With Hands", true));
            // One frame runs every held perk module's Update before the multipliers are read.
            player.Update();
            // Bag Only counts the two bag items, giving 0.2; With Hands also counts the hammer,
            // giving 0.3.
            Assert.Equal(0.2f, Host.Multiplier(player, "Perk_BagOnly"), 3);
            Assert.Equal(0.3f, Host.Multiplier(player, "Perk_WithHands"), 3);
        }

        [Fact]
        public void PerkMotives_SumTheStacksOfTheirPerks()
        {
            // The trinket is held too, yet 0.2 is expected: a tenth for each of the two injury
            // perks.
            ENT_Player player = Host.Play(new[] { "Masochist Motive", "Perk_Injury_BrokenLeg", "Perk_Injury_BrokenArm_Left", "Perk_Trinket" });
            Assert.Equal(0.2f, Host.Multiplier(player, "Perk_MasochistMotive"), 3);

            // AddPerk matches by id, so the second Broken Leg stacks the held perk instead of
            // adding another; 0.3 is expected.
            player = Host.Play(new[] { "Perk Motive", "Perk_Injury_BrokenLeg", "Perk_Injury_BrokenLeg" });
            Assert.Equal(0.3f, Host.Multiplier(player, "Perk_PerkMotive"), 3);
        }

        [Fact]
        public void EverythingMotive_BuffsByExtraItemsInStacks()
        {
            // Three of the six items repeat an earlier kind (two more A, one more B), the 3 that
            // the description's Items count expects.
            ENT_Player player = Host.Play(new[] { "Everything Motive" }, "A", "A", "A", "B", "B", "C");
            Assert.Equal(0.45f, Host.Multiplier(player, "Perk_EverythingMotive"), 3);
            Assert.Contains("Items: 3 | Stacks: 3", player.perks[0].GetDescription());
            Assert.Equal("4", player.perks[0].modules[0].GetCounterString());

            player = Host.Play(new[] { "Everything Motive" }, "A", "B");
            // With no kind repeated, the counter is expected to be empty rather than 0.
            Assert.Equal("", player.perks[0].modules[0].GetCounterString());
        }

        [Fact]
        public void MasochistMotive_AddsTheSurvivalModeBindingOnce()
        {
            // Taking Masochist Motive twice must not stack the Survival Mode binding past 1.
            ENT_Player player = Host.Play(new[] { "Masochist Motive", "Masochist Motive" });
            Assert.Equal(1, player.perks.Find(p => p.id == PlayerAddPerk.SurvivalModeBindingId).stackAmount);

            // A binding held before Masochist Motive is taken also stays at one stack.
            player = Host.Play(new[] { PlayerAddPerk.SurvivalModeBindingId, "Masochist Motive" });
            Assert.Equal(1, player.perks.Find(p => p.id == PlayerAddPerk.SurvivalModeBindingId).stackAmount);

            // Climber Motive is expected not to bring the binding.
            player = Host.Play(new[] { "Climber Motive" });
            Assert.DoesNotContain(player.perks, p => p.id == PlayerAddPerk.SurvivalModeBindingId);
        }

        [Fact]
        public void Encumbrance_HalvesStackedAndBoneItemsWhileTheirPerksAreHeld()
        {
            // An Item weighs 1 unless set; with Everything Motive the two A items are halved, so
            // 0.5 + 0.5 + 1 = 2.
            Host.Play(new[] { "Everything Motive" }, "A", "A", "B");
            Assert.Equal(2f, Inventory.instance.GetCurrentWeight(), 3);

            // Skeletal Motive halves only the bone rebar: 0.5 + 1 = 1.5.
            Host.Play(new[] { "Skeletal Motive" }, "Item_Rebar_Bone", "Item_Rebar");
            Assert.Equal(1.5f, Inventory.instance.GetCurrentWeight(), 3);

            // With no perk held nothing is halved, repeats and bone alike: 1 + 1 + 1 = 3.
            Host.Play(new string[0], "A", "A", "Item_Rebar_Bone");
            Assert.Equal(3f, Inventory.instance.GetCurrentWeight(), 3);
        }

        /// <summary>
        /// Builds a bare perk, outside the game's assets, with one inventory module whose empty
        /// lookup is checked against bag items and, when checkHands is set, hand items.
        /// </summary>
        private static Perk AnyItemPerk(string name, bool checkHands)
        {
            Perk perk = ScriptableObject.CreateInstance<Perk>();
            perk.id = "Perk_" + name;
            perk.modules = new List<PerkModule>
            {
                new PerkModule_BuffFromInventoryCustom { lookup = new List<string>(), checkHands = checkHands, buff = BuffResources.CreateBuffContainer(name) }
            };
            return perk;
        }
    }
}
