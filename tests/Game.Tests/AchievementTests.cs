/*
 * Seeds the save with bonus records after start-up, runs the three achievement checks and expects
 * each one's progress line in the log; only those log lines are checked.
 */
using System.Linq;
using Xunit;

public class AchievementTests
{
    [Fact]
    public void ChecksCountWhatTheSaveHoldsAndSteamRecordsNothing()
    {
        var play = new Play();
        play.Do("frames 120");
        // ToyStar is listed twice, yet the expected toy count is 1 / 4, so a repeated bonus type
        // counts once.
        foreach (BonusType bonus in new[] { BonusType.Vhs, BonusType.VhsFireplace, BonusType.VhsPizza, BonusType.VhsSky, BonusType.VhsPortal, BonusType.ToyStar, BonusType.ToyStar, BonusType.StickerEgg })
        {
            RG.data.css.bonusSaves.Add(new BonusSave { bonusType = bonus });
        }

        RG.achievements.CheckVhsAchievements();
        RG.achievements.CheckBonusAchievements();
        RG.achievements.CheckGarageAchievements();

        Assert.Contains("FIND_ALL_CASSETTES achievements: 5 / 5", play.Log);
        Assert.Contains("FIND_ALL_STICKERS achievements: 1 / 2", play.Log);
        Assert.Contains("FIND_ALL_TOYS achievements: 1 / 4", play.Log);
        Assert.Contains("Garage achievements: 2 / 2", play.Log);
    }
}
