/*
 * Perk module that counts inventory items matching a tag list or a prefab list and scales its own
 * player buff by that count. Initialize attaches the BuffContainer to the player and builds the
 * lookup set; Update recounts on each call and sets the container multiplier to count ×
 * buffMultiplier; OnDestroy removes the container by id. GetStatBuff answers the "bfic_"
 * description keys from the same count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace EverythingMotive.Types
{
    public class PerkModule_BuffFromInventoryCustom : PerkModule
    {
        public float buffMultiplier = 0.1f;
        public BuffContainer buff;
        public bool checkHands;
        public Kind lookupKind;
        public List<string> lookup;
        private HashSet<string> lookupSet;
        private BuffContainer currentBuff;
        private Perk _perk;
        private ENT_Player _perkPlayer;
        
        /// <summary>
        /// Reads the base class's private "perk" field by reflection and caches it once non-null;
        /// any failure yields null, and a null result is read again on the next access.
        /// </summary>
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

        /// <summary>
        /// Reads the Perk's private "player" field the same way.
        /// </summary>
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
            // Reuses a container already on the player with this id instead of adding a second
            // one.
            if (buff.id != "")
                currentBuff = perkPlayer.curBuffs.GetBuffContainer(buff.id);
            if (currentBuff == null)
            {
                perkPlayer.curBuffs.AddBuff(buff);
                currentBuff = perkPlayer.curBuffs.GetBuffContainer(buff.id);
            }

            // Starts as if one item matched, until the first Update.
            currentBuff.SetMultiplier(1f * buffMultiplier);
            // Rebuilt on every Initialize; lookup must be non-null or the HashSet constructor
            // throws.
            lookupSet = new HashSet<string>(lookup);
        }

        public override void Update()
        {
            base.Update();
            // Example: 3 matching items give 3 × 0.1 = 0.3; no items give 0.
            currentBuff.SetMultiplier(GetMults() * buffMultiplier);
        }

        public float GetMults()
        {
            return Inventory.instance.GetItems(true, checkHands, true).Count(ItemInLookup);
        }

        /// <summary>
        /// An empty set matches every item; in ItemTag mode one shared tag is enough, in PrefabName
        /// mode the prefab name must match exactly.
        /// </summary>
        public bool ItemInLookup(Item item) => lookupSet.Count == 0
            || (lookupKind == Kind.ItemTag ? item.itemTags.Any(p => lookupSet.Contains(p)) : lookupSet.Contains(item.prefabName));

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
                // Only totals use the perk's stack multiplier, floored at 1 so it never lowers the
                // value.
                currentStackMult = Mathf.Max(perk.GetStackEvaluationMultiplier(), 1f);
            }
            switch (key)
            {
                case "bfic_buff":
                    return buff.buffs[0].maxAmount * currentStackMult * buffMultiplier;
                case "bfic_current":
                    return buff.buffs[0].maxAmount * GetMults() * currentStackMult * buffMultiplier;
                case "bfic_items":
                    return GetMults();
                default:
                    return base.GetStatBuff(key, total);
            }
        }

        public override string GetCounterString()
        {
            float mult = GetMults();
            // Shows nothing at zero; otherwise the count is truncated to an integer.
            return mult == 0 ? "" : ((int)MathF.Abs(mult)).ToString();
        }

        public override string GetDescriptionFromKey(string key)
        {
            // Empty until the reflected perk field can be read.
            return (perk == null) ? "" : base.GetDescriptionFromKey(key);
        }
        public enum Kind
        {
            ItemTag,
            PrefabName
        }
    }
}
