/*
 * Perk module that rewards duplicate items: the inventory is grouped by tag or prefab name, each
 * group of two or more adds its extra items to a count, and the number of such groups raises a
 * weighted factor. Update sets the player buff multiplier to extra items × buffMultiplier × that
 * factor. GetMults and GetStacks each regroup the inventory, so one Update reads it twice.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace EverythingMotive.Types
{
    public class PerkModule_BuffFromStacks : PerkModule
    {
        public float buffMultiplier = 0.1f;
        public BuffContainer buff;
        public bool checkHands;
        private BuffContainer currentBuff;
        private Perk _perk;
        private ENT_Player _perkPlayer;
        
        private Perk perk
        {
            get
            {
                try
                {
                    return _perk == null ? _perk = AccessTools.FieldRefAccess<PerkModule, Perk>(this, "perk") : _perk;
                }
                catch
                {
                    return null;
                }
            }
        }

        private ENT_Player perkPlayer
        {
            get
            {
                try
                {
                    return _perkPlayer == null ? _perkPlayer = AccessTools.FieldRefAccess<Perk, ENT_Player>(perk, "player") : _perkPlayer;
                }
                catch
                {
                    return null;
                }
            }
        }
        public override void Initialize(Perk p, bool firstTime)
        {
            base.Initialize(p, firstTime);
            if (buff.id != "")
                currentBuff = perkPlayer.curBuffs.GetBuffContainer(buff.id);
            if (currentBuff == null)
            {
                perkPlayer.curBuffs.AddBuff(buff);
                currentBuff = perkPlayer.curBuffs.GetBuffContainer(buff.id);
            }

            // Starts as if one extra item and no groups applied, until the first Update.
            currentBuff.SetMultiplier(1f * buffMultiplier);
        }

        public override void Update()
        {
            base.Update();
            // Example: groups of 3 and 2 give 3 × 0.1 × (1 + 2 × 0.25) = 0.45.
            currentBuff.SetMultiplier(GetMults() * buffMultiplier * GetStacks(true));
        }

        /// <summary>
        /// Re-evaluated on every enumeration; nothing is cached between calls.
        /// </summary>
        private IEnumerable<IGrouping<string, Item>> ItemsGroupedByStacks =>
            Inventory.instance.GetItems(true, checkHands, true)
                .GroupBy(StackKey);

        /// <summary>
        /// Items with a non-blank itemTag are grouped by that tag, so two different prefabs with
        /// one tag form a stack; the rest are grouped by prefab name.
        /// </summary>
        private static string StackKey(Item item) => string.IsNullOrWhiteSpace(item.itemTag) ? item.prefabName : item.itemTag;

        /// <summary>
        /// Compares keys only, so the result is true whenever the item's key has a group of at
        /// least two.
        /// </summary>
        public bool ItemInStack(Item item) =>
            ItemsGroupedByStacks.Where(x => x.Count() > 1).Any(x => x.Key == StackKey(item));

        /// <summary>
        /// Counts only groups of two or more. For example, 3 such groups give 1 + 3 × 0.25 = 1.75
        /// when weighted, or 4 when not.
        /// </summary>
        public float GetStacks(bool weighted) => 1 + ItemsGroupedByStacks.Count(x => x.Count() > 1) * (weighted ? 0.25f : 1);

        /// <summary>
        /// Each group adds its size minus one: groups of 3 and 2 give 2 + 1 = 3, and single items
        /// add nothing.
        /// </summary>
        public float GetMults() => ItemsGroupedByStacks.Where(x => x.Count() > 1)
            .Sum(x => x.Count() - 1);

        public override void OnDestroy(Perk p)
        {
            if (perkPlayer != null)
            {
                perkPlayer.curBuffs.RemoveBuffContainer(buff.id);
            }
            base.OnDestroy(p);
        }

        public override float GetStatBuff(string key, bool total = false)
        {
            float currentStackMult = 1f;
            if (perk != null && total)
            {
                currentStackMult = Mathf.Max(perk.GetStackEvaluationMultiplier(), 1f);
            }
            switch (key)
            {
                case "em_item_count":
                    return buff.buffs[0].maxAmount * currentStackMult * buffMultiplier;
                case "em_current":
                    return buff.buffs[0].maxAmount * GetMults() * GetStacks(true) * currentStackMult * buffMultiplier;
                case "em_items":
                    return GetMults();
                case "em_stacks":
                    // Unweighted, so 2 groups report 1 + 2 = 3.
                    return GetStacks(false);
                default:
                    return base.GetStatBuff(key, total);
            }
        }

        public override string GetCounterString()
        {
            // With groups of 3 and 2 this is 3 × 1.5 = 4.5, shown as "4".
            float mult = GetMults() * GetStacks(true);
            return mult == 0 ? "" : ((int)mult).ToString();
        }

        public override string GetDescriptionFromKey(string key)
        {
            // Empty until the reflected perk field can be read.
            return (perk == null) ? "" : base.GetDescriptionFromKey(key);
        }
    }
}
