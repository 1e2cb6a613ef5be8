using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The tools in the tutorial's level, with a save that owns every tool but the axe and the extra items each test places
// there through the level data. The door stands at (0, 20), the player at (0, -40); screen = world + (192, 108).
public class ToolTests
{
    static LevelManager Lm => RG.gm.levelManager;
    /// <summary>
    /// Item 0 is the level's door, and the extra items follow from index 1.
    /// </summary>
    static ItemToClean Item(int index) => Lm.itemsToClean[index];

    // New game, the intro skipped, then the tools opened; the extra items are items 1, 2... of the level
    static Play ToTheLevel(params LevelItemModel[] extra) => ToTheLevel(new Play(), extra);

    static Play ToTheLevel(Play play, params LevelItemModel[] extra)
    {
        foreach (LevelItemModel item in extra)
        {
            // Each extra item takes its data from the ItemsToCleanData resources, matched by type.
            item.itemToCleanData = Data(item.itemToCleanType);
        }

        // The extra items are added to the IntroDoor level's list before the new game enters it,
        // so they load with the level.
        RG.gm.levelTypes.levels.Find(l => l.levelType == LevelType.IntroDoor).itemsOnLevel.AddRange(extra);
        CleaningTests.NewGameToTheDoor(play);
        // The seven tools in order, with the axe, the last one, not owned.
        RG.data.css.openedTools = new List<bool> { true, true, true, true, true, true, false };
        return play;
    }

    /// <summary>
    /// The spray lerp sets how much each frame of spraying washes. The pickaxe test raises it to 1.
    /// </summary>
    static LevelItemModel At(ItemToCleanType type, float x, float y, float lerpSpray = 0.12f) => new LevelItemModel
    {
        itemToCleanType = type, position = new Vector2(x, y), growSpeed = 0.08f, lerpSpray = lerpSpray, shrink = 1f, radiusMult = 1f
    };

    static ItemToCleanData Data(ItemToCleanType type) => System.Array.Find(Resources.LoadAll<ItemToCleanData>("ItemsToCleanData"), d => d.type == type);

    /// <summary>
    /// The full alpha of the shader buffer is the dirt still left. It drops as the item is washed.
    /// </summary>
    static float Dirt(ItemToClean item) => item.shaderBuffer.GetFullAlpha();

    [Fact]
    public void KeysWheelAndCyclingSwitchOnlyToOwnedToolsAndTheHudIconFollows()
    {
        var play = ToTheLevel();
        List<Sprite> icons = GameManager.spriteCollections.toolSprites;

        // Alpha7 is the axe, which is not owned. No UpdateTool is logged and the washer stays
        // selected.
        Assert.DoesNotContain("UpdateTool", play.Do("key Alpha7", "frames 1"));
        Assert.Equal(ToolTypes.ToolType.PowerWashingBaseTool, Lm.currentToolType);
        Assert.Same(icons[0], RG.gm.hudManager.toolIcon.sprite);

        // Alpha5 is index 4, the flamethrowers, and the HUD shows icon 4.
        Assert.Contains("UpdateTool Flamethrowers from PowerWashingBaseTool", play.Do("key Alpha5", "frames 1"));
        Assert.Same(icons[4], RG.gm.hudManager.toolIcon.sprite);

        // the next tool after the detergent is the axe, not owned: the cycle goes round to the washer; back from it, the detergent
        play.Do("key Greater", "frames 1");
        Assert.Equal(ToolTypes.ToolType.Detergent, Lm.currentToolType);
        play.Do("scroll -1", "frames 1");
        Assert.Equal(ToolTypes.ToolType.PowerWashingBaseTool, Lm.currentToolType);
        play.Do("scroll 1", "frames 1");
        Assert.Equal(ToolTypes.ToolType.Detergent, Lm.currentToolType);

        // E: the wheel of the six owned tools around the middle of the screen; the sector under the cursor is picked
        play.Do("key E", "frames 1");
        Assert.Equal(LevelStatusType.ToolWheel, Lm.currentLevelStatusType);
        Assert.Equal(6, RG.gm.hudManager.wheelOfTools.sectorCount);
        // Screen (162, 118) is left of the middle. The sector there is index 2, the hard tool, and
        // picking it closes the wheel.
        play.Do("mouse 162 118", "frames 2", "click", "frames 1");
        Assert.Equal(ToolTypes.ToolType.PowerWashingHardTool, Lm.currentToolType);
        Assert.Same(icons[2], RG.gm.hudManager.toolIcon.sprite);
        Assert.False(RG.gm.hudManager.wheelOfTools.gameObject.activeSelf);
        Assert.Equal(LevelStatusType.None, Lm.currentLevelStatusType);
        Assert.DoesNotContain("Exception", play.Log);
    }

    [Fact]
    public void OnlyTheFlamethrowersBurnAFlammableItemCleanAndTheyLeaveFire()
    {
        // a frozen cherry to the right of the player
        var play = ToTheLevel(At(ItemToCleanType.FrzCherry, 80f, -50f));
        ItemToClean cherry = Item(1);
        float full = Dirt(cherry);

        // Screen (272, 58) is world (80, -50), the cherry. The washer held there for 120 frames
        // leaves its dirt unchanged.
        play.Do("mouse 272 58", "down Mouse0", "frames 120", "up Mouse0", "frames 1");
        Assert.Equal(full, Dirt(cherry));

        play.Do("key Alpha5", "down Mouse0");
        // The loop runs at most 300 frames and stops as soon as the cherry is cleaned.
        for (int i = 0; i < 300 && !cherry.isCleaned; i++)
        {
            play.Do("frames 1");
        }

        Assert.True(cherry.isCleaned);
        Assert.NotEmpty(Object.FindObjectsOfType<FireController>(false));
        play.Do("up Mouse0", "frames 5");
        // The count reads 1/2: the cherry is cleaned, and the door still counts as not cleaned.
        Assert.Contains("MissionText: Cleaned: 1/2", play.Texts());
    }

    [Fact]
    public void APickaxeOnlyItemIgnoresTheWasherAndBreaksUnderThePickaxeTopLayerFirst()
    {
        // a cookie under the player's feet: the player steps down onto it. A strike washes for a frame or two, so the
        // level gives the cookie a spray lerp of 1 (a strike chips off what the washer takes in a second)
        var play = ToTheLevel(At(ItemToCleanType.Cookie1, 0f, -50f, 1f));
        ItemToClean cookie = Item(1);
        float full = Dirt(cookie), top = cookie.shaderBufferAdd.GetFullAlpha();
        // Holding S for 25 frames walks the player onto the cookie. Screen (180, 60) is world
        // (-12, -48).
        play.Do("down S", "frames 25", "up S", "mouse 180 60", "down Mouse0", "frames 120", "up Mouse0", "frames 1");
        Assert.Equal(full, Dirt(cookie));
        Assert.Equal(top, cookie.shaderBufferAdd.GetFullAlpha());

        // the first strike breaks only the crust
        play.Do("key Alpha4", "click", "frames 10");
        Assert.Equal(full, Dirt(cookie));
        Assert.True(cookie.shaderBufferAdd.GetFullAlpha() < top);

        // The sweep covers screen x 164 to 224 and y 30 to 90 in steps of 12, which is world x -28
        // to 32 and y -78 to -18. It strikes each point up to 4 times, 12 frames apart, until the
        // cookie is cleaned.
        for (int y = 30; y <= 90 && !cookie.isCleaned; y += 12)
        {
            for (int x = 164; x <= 224 && !cookie.isCleaned; x += 12)
            {
                for (int k = 0; k < 4 && !cookie.isCleaned; k++)
                {
                    play.Do("mouse " + x + " " + y, "frames 1", "click", "frames 12");
                }
            }
        }

        Assert.True(cookie.isCleaned);
        Assert.DoesNotContain("Exception", play.Log);
    }

    [Fact]
    public void OnAFoamableItemTheMoldWashesOnlyUnderTheDetergentsFoam()
    {
        var play = new Play();
        // The flag is set on the loaded resource after the Play starts and before the level loads,
        // which is why this test uses the overload that takes a Play.
        Data(ItemToCleanType.DishLiquid).isFoamable = true;
        ToTheLevel(play, At(ItemToCleanType.DishLiquid, 0f, -50f));
        ItemToClean dish = Item(1);
        float full = Dirt(dish);
        // left and right of the player's feet, within the detergent's short reach
        const string Left = "mouse 172 60", Right = "mouse 212 60";
        // Without foam, the washer leaves the dish's dirt as it was.
        play.Do("down S", "frames 25", "up S", Left, "down Mouse0", "frames 60", "up Mouse0", "frames 1");
        Assert.Equal(full, Dirt(dish));

        play.Do("key Alpha6", Left, "down Mouse0", "frames 10", "up Mouse0", "frames 1");
        float foamed = Dirt(dish);
        Assert.True(dish.foamShaderBuffer.GetFullAlpha() > 0f);
        Assert.True(foamed < full);

        // back to the washer: where no foam lies nothing washes, under the foam the mold goes on washing
        play.Do("key Alpha1", Right, "down Mouse0", "frames 30", "up Mouse0", "frames 1");
        // The right side has no foam, so its dirt may only stay the same.
        Assert.True(Dirt(dish) >= foamed);
        play.Do(Left, "down Mouse0", "frames 30", "up Mouse0", "frames 1");
        Assert.True(Dirt(dish) < foamed);
    }

    [Fact]
    public void CleanModeTogglesTheSprayAndTabHighlightsTheMoldAfterItsCooldown()
    {
        var play = ToTheLevel();
        ItemToClean door = Item(0);
        Material highlight = door.highlightLayerSr.material;

        // the highlight's cooldown runs from the level's start for 1 / 0.12 s; the highlight fades in 2 s
        play.Do("key Tab", "frames 1");
        Assert.Equal(0f, highlight.GetFloat("_Alpha"));
        // After 500 more frames the cooldown has run out and a Tab lights the highlight.
        play.Do("frames 500", "key Tab", "frames 1");
        Assert.True(highlight.GetFloat("_Alpha") > 0.9f);
        play.Do("frames 60", "key Tab", "frames 1");
        Assert.InRange(highlight.GetFloat("_Alpha"), 0.4f, 0.6f);

        Assert.Contains("InfoMessage: Toggle to clean: on", play.Do("key R", "frames 1", "texts"));
        // Screen (192, 128) is world (0, 20), the door. In toggle mode one click starts washing
        // and the next click stops it.
        play.Do("mouse 192 128", "frames 2", "click", "frames 2");
        float washed = Dirt(door);
        play.Do("frames 30");
        Assert.Equal(LevelStatusType.RoomWashing, Lm.currentLevelStatusType);
        Assert.True(Dirt(door) < washed);
        play.Do("click", "frames 1");
        Assert.Equal(LevelStatusType.None, Lm.currentLevelStatusType);
        // Stopping the washing leaves toggle mode on. R then turns it off.
        Assert.True(RG.data.css.toggleToClean);
        Assert.Contains("InfoMessage: Toggle to clean: off", play.Do("key R", "frames 1", "texts"));
    }

    [Fact]
    public void UpgradesLengthenWidenAndStrengthenTheSpray()
    {
        var play = ToTheLevel();
        Material door = Item(0).moldSr.material;
        // far to the right: the aim stops at the line's end
        play.Do("mouse 380 68", "frames 2");
        // With no upgrades, the aim reaches at most 65 units from the player.
        Assert.Equal(65f, Lm.GetPlayerToAimDistance(), 1);
        play.Do("mouse 192 128", "down Mouse0", "frames 5");
        float radius = door.GetFloat("_Rad"), strength = door.GetFloat("_Strength");

        // The upgrades of tool 0 take effect while the spray is held. The wider radius and the
        // stronger spray show within 5 frames.
        RG.data.css.upgrades[0] = new List<int> { 2, 3, 3 };
        play.Do("frames 5");
        Assert.True(door.GetFloat("_Rad") > radius);
        Assert.True(door.GetFloat("_Strength") > strength);
        play.Do("up Mouse0", "mouse 380 68", "frames 2");
        // With these upgrades the reach grows to 85.
        Assert.Equal(85f, Lm.GetPlayerToAimDistance(), 1);
    }
}
