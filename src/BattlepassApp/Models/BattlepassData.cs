/*
 * Holds one player's battlepass progress. GenerateTiers builds 20 tiers with cumulative XP
 * thresholds, and AddXP raises the XP total and then recomputes every tier's unlocked flag. The
 * level and remaining-XP queries read the same list and assume it is sorted by ascending
 * threshold, which GenerateTiers produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattlepassApp.Models
{
    public class BattlepassData
    {
        public string PlayerId { get; set; }
        public int PlayerXP { get; set; }
        public List<BattlepassTier> Tiers { get; set; } = new List<BattlepassTier>();
        public DateTime NextClaimAvailable { get; set; } = DateTime.MinValue;

        public void GenerateTiers()
        {
            Tiers.Clear();
            // Thresholds are cumulative: level 1 needs 50, level 2 adds 200 for a total of 250,
            // level 3 adds 450 for 700, and level 20 ends at 143500.
            int totalXP = 0;

            for (int level = 1; level <= 20; level++) // bis Level 20
            {
                int xpNeeded = level * level * 50; // quadratisches XP-Wachstum
                totalXP += xpNeeded;

                Tiers.Add(new BattlepassTier
                {
                    Level = level,
                    RewardName = $"Reward {level}",
                    RewardImage = $"Images/reward_{level}.png",
                    XPRequired = totalXP,
                    IsUnlocked = false
                });
            }
        }
        public void AddXP(int amount)
        {
            PlayerXP += amount;
            // The amount is not checked, so a negative value lowers XP and the recompute can lock
            // tiers again.
            UpdateUnlocks();
        }

        public void UpdateUnlocks()
        {
            foreach (var tier in Tiers)
            {
                if (PlayerXP >= tier.XPRequired)
                    tier.IsUnlocked = true;
                else
                    tier.IsUnlocked = false;
            }
        }

        public int GetCurrentLevel()
        {
            if (Tiers.Count == 0)
                return 0;

            // No tier matches when no threshold is reached, hence DefaultIfEmpty(0). With 300 XP,
            // levels 1 and 2 match, giving 2.
            return Tiers.Where(t => PlayerXP >= t.XPRequired)
                        .Select(t => t.Level)
                        .DefaultIfEmpty(0)
                        .Max();
        }

        public int GetXPToNextLevel()
        {
            // Takes the first unreached tier in list order, so with 300 XP this is level 3 and the
            // result is 400. It returns 0 once every tier is reached or when the list is empty.
            var nextTier = Tiers.FirstOrDefault(t => PlayerXP < t.XPRequired);
            if (nextTier == null)
                return 0;

            return nextTier.XPRequired - PlayerXP;
        }
    }
    public class BattlepassTier
    {
        public int Level { get; set; }
        public string RewardName { get; set; }
        public string RewardImage { get; set; }
        public bool IsUnlocked { get; set; }
        public int XPRequired { get; set; }
    }

    public class PlayerInfo
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public int XP { get; set; }
        public bool DailyClaimed { get; set; }
        public int DailyXPReward { get; set; }
    }
}
