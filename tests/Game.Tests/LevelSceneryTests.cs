using System.Linq;
using UnityEngine;
using Xunit;

// Levels' own rules, each level started from the mission map with its branch open and every tool
// owned. Screen = world + (192, 108) while the camera is at rest.
public class LevelSceneryTests
{
    static LevelManager Lm => RG.gm.levelManager;

    [Fact]
    public void TheCanCastlesInnerItemsAreThereOnlyWhileThePlayerIsInside()
    {
        // the player starts outside at (-40, -60); the can (item 0 of five inside) at (20, 40), the wall outside at (-120, -20)
        const string OnTheCan = "mouse 212 148", OnTheWall = "mouse 72 88";
        var play = LevelPropTests.StartLevel(LevelType.CanCastle);
        // Six items: the five inside, then the outer wall at index 5.
        bool[] Shown() => Lm.itemsToClean.Select(i => i.gameObject.activeSelf).ToArray();
        bool[] outside = { false, false, false, false, false, true };
        Assert.Equal(outside, Shown());
        // A hidden item shows no name when hovered.
        Assert.DoesNotContain("ItemName:", play.Do(OnTheCan, "frames 2", "texts"));
        Assert.Contains("ItemName: Right Wall", play.Do(OnTheWall, "frames 2", "texts"));

        // up to the door, then right through it (the slope y = -9 - x / 2) into the castle
        play.Do("down W", "frames 60", "up W", "frames 2");
        Assert.Equal(outside, Shown());
        play.Do("down D", "frames 60", "up D", "frames 2");
        // Inside, every item's shown state is reversed.
        Assert.Equal(outside.Select(shown => !shown), Shown());
        Assert.Contains("ItemName: Can", play.Do(OnTheCan, "frames 2", "texts"));
        Assert.DoesNotContain("ItemName:", play.Do(OnTheWall, "frames 20", "texts"));

        // S walks back out, and the outside set is shown again.
        play.Do("down S", "frames 60", "up S", "frames 2");
        Assert.Equal(outside, Shown());
        Assert.DoesNotContain("Exception", play.Log);
    }
}
