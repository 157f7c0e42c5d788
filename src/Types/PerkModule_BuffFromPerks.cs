/*
 * Perk module that sums the stacks of the player's perks whose ids appear in a lookup list and
 * scales its own player buff by that sum. It follows the inventory module's flow: Initialize
 * attaches the container and builds the set, Update resets the multiplier to sum × buffMultiplier,
 * OnDestroy removes the container, and GetStatBuff answers the "bfp_" keys.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace EverythingMotive.Types
{
    public class PerkModule_BuffFromPerks : PerkModule
    {
        public float buffMultiplier = 0.1f;
        public BuffContainer buff;
        public List<string> currentLookup;
        private HashSet<string> lookup;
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
            // Built once per module instance, so later edits to currentLookup are not picked up;
            // currentLookup must be non-null at this point.
            if (lookup == null)
            {
                lookup = new HashSet<string>(currentLookup);
            }

            currentBuff.SetMultiplier(1f * buffMultiplier);
        }

        public override void Update()
        {
            base.Update();
            // Example: one listed perk at stack 2 and another at stack 1 give 3 × 0.1 = 0.3.
            currentBuff.SetMultiplier(GetMults() * buffMultiplier);
        }

        public float GetMults()
        {
            // Sums stackAmount, not perk entries. With no resolved player the sum runs over an
            // empty list and is 0; an empty lookup counts every perk.
            return (perkPlayer == null ? new List<Perk>() : perkPlayer.perks).Where(x => lookup.Count == 0 || lookup.Contains(x.id)).Sum(x => x.stackAmount);
        }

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
                // Totals scale by the perk's stack multiplier, never below 1. Example: Perk Motive
                // with 10 stacks in all and total false gives bfp_current 0.1 × 10 × 1 × 0.1 =
                // 0.1.
                currentStackMult = Mathf.Max(perk.GetStackEvaluationMultiplier(), 1f);
            }
            switch (key)
            {
                case "bfp_buff":
                    return buff.buffs[0].maxAmount * currentStackMult * buffMultiplier;
                case "bfp_current":
                    return buff.buffs[0].maxAmount * GetMults() * currentStackMult * buffMultiplier;
                case "bfp_items":
                    return GetMults();
                default:
                    return base.GetStatBuff(key, total);
            }
        }

        public override string GetCounterString()
        {
            float mult = GetMults();
            // Hidden at zero; otherwise the sum is truncated to an integer.
            return mult == 0 ? "" : ((int)mult).ToString();
        }

        public override string GetDescriptionFromKey(string key)
        {
            // Empty until the reflected perk field can be read.
            return (perk == null) ? "" : base.GetDescriptionFromKey(key);
        }
    }
}
