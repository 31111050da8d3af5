/*
 * Checks how BattlepassData builds its tiers with rising XP thresholds, and how added XP unlocks
 * or relocks tiers and sets the level and XP to the next tier.
 */
using System.Linq;
using BattlepassApp.Models;
using Xunit;

namespace BattlepassApp.Tests
{
    public class BattlepassDataTests
    {
        [Fact]
        public void GenerateTiers_BuildsTwentyCumulativeTiersOnce()
        {
            BattlepassData data = new();
            data.GenerateTiers();
            // A second call must not add another twenty tiers.
            data.GenerateTiers();

            Assert.Equal(20, data.Tiers.Count);
            Assert.Equal(new[] { 50, 250, 700 }, data.Tiers.Take(3).Select(t => t.XPRequired));
            Assert.Equal(143500, data.Tiers.Last().XPRequired);
            Assert.Equal(Enumerable.Range(1, 20), data.Tiers.Select(t => t.Level));
        }

        [Fact]
        public void AddXP_UnlocksReachedTiersAndNegativeAmountRelocks()
        {
            BattlepassData data = new();
            data.GenerateTiers();

            // 700 equals the third threshold, so reaching a threshold exactly unlocks it.
            data.AddXP(700);
            Assert.Equal(new[] { true, true, true, false }, data.Tiers.Take(4).Select(t => t.IsUnlocked));
            Assert.Equal(3, data.GetCurrentLevel());

            // XP drops to 200, below 250, so tiers 2 and 3 lock again.
            data.AddXP(-500);
            Assert.Equal(new[] { true, false, false }, data.Tiers.Take(3).Select(t => t.IsUnlocked));
            Assert.Equal(1, data.GetCurrentLevel());
        }

        [Fact]
        public void GetCurrentLevel_IsZeroWithoutTiersAndBelowTheFirstTier()
        {
            // Without generated tiers, the level stays 0 whatever the XP.
            BattlepassData data = new() { PlayerXP = 1000 };
            Assert.Equal(0, data.GetCurrentLevel());

            data.PlayerXP = 49;
            data.GenerateTiers();
            Assert.Equal(0, data.GetCurrentLevel());
        }

        [Fact]
        public void GetXPToNextLevel_CountsToTheNextTierAndIsZeroPastTheLast()
        {
            BattlepassData data = new() { PlayerXP = 300 };
            data.GenerateTiers();
            // 300 lies between 250 and 700, so 700 - 300 = 400 remain.
            Assert.Equal(400, data.GetXPToNextLevel());

            data.PlayerXP = 143500;
            // At the last threshold there is no next tier, giving 0.
            Assert.Equal(0, data.GetXPToNextLevel());
        }
    }
}
