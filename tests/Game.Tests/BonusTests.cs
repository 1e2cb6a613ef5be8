/*
 * Drives the home room and a level through Play scripts of mouse moves, clicks, keys and frame
 * counts, then checks the bonus saves in RG.data.css and the home room manager's pickers and
 * status. Each test seeds a save and moves a bonus through pickup, washing, applying or placing.
 * Most then restart on the same save folder to show the result was written. Wash is the shared
 * washing step, and Save looks up the record of one bonus type.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The hidden bonuses: picked up dirty, washed in bonus mode, applied (coins, stickers, toys, CDs, tapes), and the
// stickers and toys placed on the home room's walls and shelves.
public class BonusTests
{
    // the pickers' items show while the cursor is at the bottom of the screen: the dirty ones left, the clean ones right
    const string OnDirtyPicker = "mouse 92 5";
    /// <summary>
    /// Screen points map to world by subtracting (192, 108): 92 5 and 292 5 both lie 103 below the
    /// centre, at world x -100 and 100.
    /// </summary>
    const string OnCleanPicker = "mouse 292 5";
    // the wall right of the TV (world (40, 20)), and the shelf beside the map (world (-40, 30), 48 x 4)
    const string OnTheWall = "mouse 232 128";
    /// <summary>
    /// Worked: 232 128 gives world (40, 20), the wall spot; 152 158 gives (-40, 50), above the
    /// shelf centred at (-40, 30).
    /// </summary>
    const string OnTheShelf = "mouse 152 158";

    /// <summary>
    /// Not cached: each use reads RG.gm again, so it follows whatever manager the current run
    /// holds.
    /// </summary>
    static HomeRoomManager Room => RG.gm.homeRoomManager;

    /// <summary>
    /// List.Find gives null when no save of that type is left, which the coin test relies on.
    /// </summary>
    static BonusSave Save(BonusType bonusType) => RG.data.css.bonusSaves.Find(b => b.bonusType == bonusType);

    /// <summary>
    /// The record is added through the setup hook, so the room starts with it already in the save.
    /// </summary>
    static Play HomeWith(BonusType bonusType, BonusSavePlace place) =>
        HomeRoomTests.Home(s => s.bonusSaves.Add(new BonusSave { bonusType = bonusType, bonusSavePlace = place }));

    /// <summary>
    /// Inside a level the level manager tracks bonus mode, and elsewhere the home room manager
    /// does, so the check picks by scene.
    /// </summary>
    static bool InBonusMode => RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene
        ? RG.gm.levelManager.currentLevelStatusType == LevelStatusType.BonusMode
        : Room.currentRoomStatusType == RoomStatusType.BonusMode;

    // Action held, the cursor sweeps the bonus (32 x 32 in the middle of the view) row by row; each frame hands its
    // dirt left (0 once clean) to check
    static void Wash(Play play, Action<float> eachFrame = null)
    {
        // 192 108 is world (0, 0), the bonus's centre; its 32 x 32 square spans screen x 176..208
        // and y 92..124.
        play.Do("mouse 192 108", "frames 2", "down Mouse0");
        // Worked: y steps by 6 (92 to 122, six rows) and x by 4 (nine columns), 54 frames a pass
        // and at most 216 over four passes; every loop stops as soon as bonus mode ends.
        for (int pass = 0; pass < 4 && InBonusMode; pass++)
        {
            for (int y = 92; y <= 124 && InBonusMode; y += 6)
            {
                for (int x = 176; x <= 208 && InBonusMode; x += 4)
                {
                    play.Do("mouse " + x + " " + y, "frames 1");
                    // The value comes from the home room manager, so only home-room tests pass a
                    // check here.
                    eachFrame?.Invoke(Room.currentDirtyValue);
                }
            }
        }

        // If four passes were not enough, bonus mode is still on after the release and the
        // assertion fails the test.
        play.Do("up Mouse0", "frames 120");
        Assert.False(InBonusMode);
    }

    [Fact]
    public void ALevelsHiddenDropIsPickedUpAndWashedIntoAStickerOfTheCleanPicker()
    {
        var play = HomeRoomTests.Home(s => s.cleanedItemNamesInHub.Add("MissionMap"));
        play.Do("key Tab", "frames 10");
        MissionMapTests.StartLevel(play, LevelType.FridgeLevel1);

        // the drop lies at (-48, -44), left of the player
        play.Do("mouse 144 64", "frames 2", "click", "frames 30");
        // 144 64 is world (-48, -44), the drop. After the click its save is in the pocket, dirty,
        // and no BonusMiniController is active any more.
        Assert.Equal(BonusSavePlace.InPocketDirty, Save(BonusType.StickerEgg).bonusSavePlace);
        var dirty = Assert.IsType<BonusAsPickerItem>(Assert.Single(Room.dirtyBonusesPicker.items));
        Assert.Equal((BonusType.StickerEgg, TypeOfPickerItem.DirtyBonus), (dirty.bonusType, dirty.typeOfPickerItem));
        Assert.True(dirty.gameObject.activeInHierarchy);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BonusMiniController>(false));

        play.Do(OnDirtyPicker, "frames 2", "click", "frames 30");
        // Picking the dirty item inside a level puts the level manager, not the room, into bonus
        // mode.
        Assert.Equal(LevelStatusType.BonusMode, RG.gm.levelManager.currentLevelStatusType);
        Assert.Contains("ItemName: Item", play.Texts());
        Wash(play);
        // Washing moves the same record from InPocketDirty to InPocketClean, and the item from the
        // dirty picker to the clean one as a SetableBonus.
        Assert.Equal(BonusSavePlace.InPocketClean, Save(BonusType.StickerEgg).bonusSavePlace);
        var clean = Assert.IsType<BonusAsPickerItem>(Assert.Single(Room.cleanBonusesPicker.items));
        Assert.Equal((BonusType.StickerEgg, TypeOfPickerItem.SetableBonus), (clean.bonusType, clean.typeOfPickerItem));
    }

    [Fact]
    public void WashingEndsOnlyBelowTheThresholdAndEscapePutsTheBonusBack()
    {
        var play = HomeWith(BonusType.ToyKitty, BonusSavePlace.InPocketDirty);
        play.Do(OnDirtyPicker, "frames 2", "click", "frames 30");
        Assert.Equal(RoomStatusType.BonusMode, Room.currentRoomStatusType);
        play.Do("key Escape", "frames 5");
        // Escape cancels washing: the bonus goes back to the dirty picker, nothing stays selected
        // and the saved place is unchanged.
        Assert.Equal(RoomStatusType.None, Room.currentRoomStatusType);
        Assert.True(Room.selectedBonusController == null);
        Assert.Single(Room.dirtyBonusesPicker.items);
        Assert.Equal(BonusSavePlace.InPocketDirty, Save(BonusType.ToyKitty).bonusSavePlace);

        play.Do("key Escape", "frames 5", OnDirtyPicker, "frames 2", "click", "frames 30");
        BonusController bonus = Room.selectedBonusController;
        float threshold = RG.gm.balanceParameters.minPercentToApplyCleaning;
        float last = 1f;
        // While dirt stays above 0 it must never fall under the threshold; last keeps the final
        // such reading.
        Wash(play, dirt =>
        {
            if (dirt > 0f)
            {
                Assert.True(dirt >= threshold);
                last = dirt;
            }
        });
        // last starts at 1, so this also proves a dirty reading below 0.2 was taken.
        Assert.True(last < 0.2f);
        // The bonus's own buffer is checked too: its remaining alpha over the model's maximum mold
        // alpha is the ratio compared with the threshold.
        Assert.True(bonus.shaderBuffer.GetFullAlpha() / bonus.bonusModel.maxMoldAlpha < threshold);
        Assert.Equal(BonusSavePlace.InPocketClean, Save(BonusType.ToyKitty).bonusSavePlace);
    }

    [Fact]
    public void TheHomeRoomsHiddenCoinWashedAddsTwoCoinsOnce()
    {
        var play = HomeRoomTests.Home();
        // beside the closet, at (120, -80)
        play.Do("mouse 312 28", "frames 2", "click", "frames 30", OnDirtyPicker, "frames 2", "click", "frames 30");
        Assert.Equal(BonusType.Coin2, Room.selectedBonusController.bonusModel.bonusType);
        Wash(play);
        // A washed coin is applied at once: two coins are added and its save record is removed
        // rather than moved to the pocket.
        Assert.Equal(2, RG.data.currentSaveSlot.coins);
        Assert.Contains("MoneyText: 0 / 2", play.Texts());
        Assert.Null(Save(BonusType.Coin2));

        // After a restart on the same folder the coins stay at 2, and no active
        // BonusMiniController means the coin is not placed in the room again.
        HomeRoomTests.Home(folder: play.folder);
        Assert.Equal(2, RG.data.currentSaveSlot.coins);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BonusMiniController>(false));
    }

    [Fact]
    public void AClearedBonusIsAppliedByItsKind()
    {
        var play = HomeRoomTests.Home(s => s.bonusSaves.AddRange(new[] { BonusType.Coin5, BonusType.StickerEgg }.Select(b => new BonusSave { bonusType = b, bonusSavePlace = BonusSavePlace.InPocketDirty })));
        // The dirty picker is emptied first, so the only picker item afterwards is the one the
        // sticker adds.
        Room.dirtyBonusesPicker.CleanItems();
        foreach (BonusType bonusType in new[] { BonusType.Coin5, BonusType.StickerEgg, BonusType.CdDiscPiano, BonusType.VhsSky })
        {
            // Each type goes its own way: coins add to the balance, the CD goes to the music
            // player, the sticker to the clean picker and the tape to a Vhs record.
            Room.AddOrApplyClearedBonus(bonusType);
        }

        Assert.Equal(5, RG.data.currentSaveSlot.coins);
        Assert.Contains(BonusType.CdDiscPiano, RG.gm.musicPlayer.availableCdDisc);
        Assert.Equal(BonusType.StickerEgg, ((BonusAsPickerItem)Assert.Single(Room.cleanBonusesPicker.items)).bonusType);

        // Worked: the saves start as [Coin5 dirty, StickerEgg dirty]. After reload the sequence,
        // compared in order, has StickerEgg updated in place, then the CD and tape records
        // appended, and Coin5's is gone.
        new Play(folder: play.folder).Do("frames 60");
        Assert.Equal(5, RG.data.currentSaveSlot.coins);
        Assert.Equal(new[] { "StickerEgg InPocketClean", "CdDiscPiano InPlayer", "VhsSky Vhs" }, RG.data.css.bonusSaves.Select(b => b.bonusType + " " + b.bonusSavePlace));
    }

    [Fact]
    public void AStickerPlacedOnAWallIsSavedThereAfterARestartAndBackTakesItDown()
    {
        var play = HomeWith(BonusType.StickerEgg, BonusSavePlace.InPocketClean);
        // A click on the clean picker takes the sticker, then the cursor moves over the wall,
        // where a sticker is not red.
        play.Do(OnCleanPicker, "frames 2", "click", "frames 2", OnTheWall, "frames 2");
        Assert.Equal(RoomStatusType.StickerToWall, Room.currentRoomStatusType);
        Assert.False(Room.currentItemOnWall.isRed);
        play.Do("click", "frames 30");
        // The saved coordinates equal the cursor's world point: 232 - 192 = 40 and 128 - 108 = 20.
        Assert.Equal((BonusSavePlace.OnWall, 40, 20), (Save(BonusType.StickerEgg).bonusSavePlace, Save(BonusType.StickerEgg).coordinatesOnTheWallX, Save(BonusType.StickerEgg).coordinatesOnTheWallY));

        // A new run on the same folder rebuilds the sticker at its saved spot, detached, and keeps
        // it out of the clean picker.
        play = HomeRoomTests.Home(folder: play.folder);
        ItemOnWallController sticker = Assert.Single(UnityEngine.Object.FindObjectsOfType<ItemOnWallController>(false));
        Assert.Equal((BonusType.StickerEgg, new Vector3(40f, 20f), false), (sticker.bonusType, sticker.transform.position, sticker.isAttachedToCursor));
        Assert.Empty(Room.cleanBonusesPicker.items);

        // A right click on the placed sticker reattaches it to the cursor; a second right click
        // returns it to the pocket and the picker.
        play.Do(OnTheWall, "frames 2", "rclick", "frames 2");
        Assert.True(sticker.isAttachedToCursor);
        play.Do("rclick", "frames 30");
        Assert.Equal(BonusSavePlace.InPocketClean, Save(BonusType.StickerEgg).bonusSavePlace);
        Assert.Single(Room.cleanBonusesPicker.items);
    }

    [Fact]
    public void AToyInMidAirTurnsRedAndIsRefusedOnAShelfItIsPlaced()
    {
        var play = HomeWith(BonusType.ToyStar, BonusSavePlace.InPocketClean);
        play.Do(OnCleanPicker, "frames 2", "click", "frames 2", OnTheWall, "frames 2");
        ItemOnWallController toy = Room.currentItemOnWall;
        // Over the bare wall a toy turns red, and a click there is refused: the room stays in
        // placing mode and the save stays in the pocket.
        Assert.True(toy.isRed);
        Assert.Equal(Color.red, toy.spriteRenderer.color);
        play.Do("click", "frames 5");
        Assert.Equal(RoomStatusType.StickerToWall, Room.currentRoomStatusType);
        Assert.Equal(BonusSavePlace.InPocketClean, Save(BonusType.ToyStar).bonusSavePlace);

        // its bottom 2 pixels above the shelf: it drops onto it (3 with ToyStar's own offset)
        play.Do(OnTheShelf, "frames 2");
        Assert.False(toy.isRed);
        play.Do("click", "frames 5");
        Assert.Equal(RoomStatusType.None, Room.currentRoomStatusType);
        // The cursor stood at world y 50 but the toy is saved at 47, so a shelf moves the toy down
        // rather than keeping the cursor's point.
        Assert.Equal((BonusSavePlace.OnWall, -40, 47), (Save(BonusType.ToyStar).bonusSavePlace, Save(BonusType.ToyStar).coordinatesOnTheWallX, Save(BonusType.ToyStar).coordinatesOnTheWallY));
        Assert.Contains(toy.boxCollider2D, Room.boxCollidersForToys);
    }
}
