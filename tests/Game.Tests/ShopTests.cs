/*
 * Opens the shop from the home room by clicking its sign, on a save with branch 0 at level 3, the
 * map washed and a chosen amount of fresh cash. It then clicks tools and upgrades at screen
 * positions computed from their world layout. The tests check the cash and save fields after each
 * purchase, and some reload the folder to confirm the purchase was kept.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The shop: buying tools with fresh cash and upgrading the owned ones.
public class ShopTests
{
    // screen positions (the shop at the origin, screen = world + (192, 108)): tool i at world (-150 + 50 i, 40), its
    // upgrade j at (-160 + 50 i, -5 - 25 j)
    static string Tool(int i) => "mouse " + (42 + 50 * i) + " 148";
    /// <summary>
    /// Tool(1) is "mouse 92 148" and Upgrade(0, 0) is "mouse 32 103"; each upgrade row sits 25
    /// pixels below the last.
    /// </summary>
    static string Upgrade(int i, int j) => "mouse " + (32 + 50 * i) + " " + (103 - 25 * j);

    // the shop sign, over the home room's x -53 to 20, y 73 to 105
    const string OnTheSign = "mouse 176 197";

    // a save after level 3 of branch 0 with this fresh cash and the map washed: Continue into the home room, then the
    // shop through its sign
    static Play Shop(int cash)
    {
        var play = HomeRoomTests.Home(s =>
        {
            s.openedLevelIndexes[0] = 3;
            s.freshCash = cash;
            s.cleanedItemNamesInHub.Add("MissionMap");
        });
        // (176, 197) is world (-16, 89), inside the sign; the shop scene must be current two
        // frames after the click.
        play.Do(OnTheSign, "frames 2", "click", "frames 2");
        Assert.Equal(GameManager.GameScene.Shop, RG.gm.currentGameScene);
        return play;
    }

    [Fact]
    public void BuyingSpendsTheCashAndOpensTheToolOnceForGood()
    {
        var play = Shop(200);
        string texts = play.Texts();
        Assert.Contains("Price1: 150", texts);
        Assert.DoesNotContain("Price3", texts);
        Assert.True(RG.gm.shopManager.SawTool(ToolTypes.ToolType.LeafBlowingTool));

        // Tool 1 costs 150, so 200 leaves 50 and the spent counter holds 150.
        play.Do(Tool(1), "frames 1", "click", "frames 2");
        Assert.True(RG.data.css.openedTools[1]);
        Assert.Equal(50, RG.data.css.freshCash);
        Assert.Equal(150, RG.data.css.countOfSpentFreshCash);
        texts = play.Texts();
        Assert.Contains("MoneyText: 50", texts);
        Assert.DoesNotContain("Price1", texts);
        Assert.Contains("UpgradeText1_0: 0/5", texts);

        // A second click on the owned tool's spot spends nothing.
        play.Do("click", "frames 2");
        Assert.Equal(50, RG.data.css.freshCash);
        play.Do("rclick", "frames 2");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        // After a right click back to the home room, the room shows the same sprite the shop holds
        // for tool 1.
        Assert.Same(RG.gm.shopManager.toolSprites[1], RG.gm.homeRoomManager.toolSrs[1].sprite);
        Assert.DoesNotContain("Exception", play.Log);

        // Reloading the folder shows the purchase was written to the save.
        new Play(folder: play.folder).Do("frames 60");
        Assert.True(RG.data.css.openedTools[1]);
        Assert.Equal(50, RG.data.css.freshCash);
    }

    [Fact]
    public void TheBoughtLeafBlowerOpensBranch1AndIsSelectedInItsLevel()
    {
        var play = Shop(150);
        // 150 is exactly the price. Escape returns home and Tab opens the map, where branch 1 is
        // no longer locked.
        play.Do(Tool(1), "frames 1", "click", "frames 2", "key Escape", "frames 2", "key Tab", "frames 10");
        MissionPointController table2 = RG.gm.missionManager.GetComponentsInChildren<MissionPointController>().Single(p => p.levelBranch == 1);
        Assert.False(table2.lockGo.activeSelf);

        MissionMapTests.StartLevel(play, LevelType.Table2);
        // Alpha1 and then Alpha2 switch tools, and after the second key the leaf blower is the
        // current tool.
        play.Do("key Alpha1", "frames 1", "key Alpha2", "frames 1");
        Assert.Equal(ToolTypes.ToolType.LeafBlowingTool, RG.gm.levelManager.currentToolType);
    }

    [Fact]
    public void TooLittleCashBuysAndUpgradesNothing()
    {
        var play = Shop(10);
        // Do returns only what these commands printed, so no "Saved" in it means neither failed
        // purchase wrote the save.
        string log = play.Do(Tool(1), "frames 1", "click", "frames 2", Upgrade(0, 0), "frames 1", "click", "frames 2");
        Assert.False(RG.data.css.openedTools[1]);
        Assert.Equal(0, RG.data.css.upgrades[0][0]);
        Assert.Equal(10, RG.data.css.freshCash);
        Assert.DoesNotContain("Saved", log);
    }

    [Fact]
    public void AnUpgradeStopsAtItsMaximum()
    {
        var play = Shop(1000);
        play.Do(Upgrade(0, 0), "frames 1");
        // Seven clicks on upgrade 0 of tool 0: the first five cost 20, 40, 60, 80 and 100, 300 in
        // all, leaving 700. The last two change nothing once the upgrade reaches 5 of 5.
        for (int i = 0; i < 7; i++)
        {
            play.Do("click", "frames 2");
        }

        Assert.Equal(5, RG.data.css.upgrades[0][0]);
        Assert.Equal(0, RG.data.css.upgrades[0][1]);
        Assert.Equal(1000 - 20 - 40 - 60 - 80 - 100, RG.data.css.freshCash);
        Assert.Contains("UpgradeText0_0: 5/5\n", play.Texts());
    }
}
