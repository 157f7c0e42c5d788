/*
 * Builds the BuffContainer that each perk module attaches to the player: six stat buffs that share
 * one amount, under an id derived from the perk title.
 */
using System.Collections.Generic;

namespace EverythingMotive.Resources
{
    public static class BuffResources
    {
        /// <summary>
        /// The id drops spaces, so "Cold Motive" gives "Perk_ColdMotive". mult only seeds the
        /// container multiplier, which the modules overwrite in Initialize and Update. Only the
        /// addFOV entry takes fov as its maxAmount; the other five use amnt for both amount and
        /// maxAmount.
        /// </summary>
        public static BuffContainer CreateBuffContainer(string name, float amnt = 0.3f, float fov = 10f, float mult = 1f) => new BuffContainer
        {
            id = "Perk_" + name.Replace(" ", string.Empty), loseRate = 0f, loseOverTime = false, multiplier = mult, buffs = new List<BuffContainer.Buff>(6)
            {
                new BuffContainer.Buff
                {
                    // Keep this entry first: the modules read buffs[0].maxAmount to compute their
                    // per-item and current figures, so amnt is the value behind the numbers in
                    // each perk description.
                    id = "addSpeed",
                    amount = amnt,
                    maxAmount = amnt
                },
                new BuffContainer.Buff
                {
                    id = "addClimb",
                    amount = amnt,
                    maxAmount = amnt
                },
                new BuffContainer.Buff
                {
                    id = "addStaminaRegen",
                    amount = amnt,
                    maxAmount = amnt
                },
                new BuffContainer.Buff
                {
                    id = "addJump",
                    amount = amnt,
                    maxAmount = amnt
                },
                new BuffContainer.Buff
                {
                    id = "addReach",
                    amount = amnt,
                    maxAmount = amnt
                },
                new BuffContainer.Buff
                {
                    id = "addFOV",
                    amount = amnt,
                    maxAmount = fov
                }
            }
        };
    }
}
