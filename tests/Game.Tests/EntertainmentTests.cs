using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The home room's stereo, TV, VHS player and vending machine, once cleaned; the VHS player rubbed clean.
public class EntertainmentTests
{
    // the camera stays at the origin: the stereo (-120, -87), the TV (-38, -55), the vending machine (27, -51) and the
    // VHS player (-28, -114) are 64 x 64, the VHS player only its top 25 rows (screen x 132 to 195, y 1 to 26, above
    // its table); the CD picker rises at x -80, the tape picker at x -20, from the bottom
    const string OnTheStereo = "mouse 72 38";
    const string OnTheTv = "mouse 152 68";
    const string OnTheVending = "mouse 222 68";
    const string OnTheVhs = "mouse 162 8";
    const string Outside = "mouse 300 200";

    static HomeRoomManager Room => RG.gm.homeRoomManager;
    static TvVhsManager Tv => Room.tvVhsManager;
    static ItemPicker CdPicker => RG.gm.musicPlayer.itemPickerForCds;
    /// <summary>
    /// Looked up by its unique name, the same name the save's cleaned list uses.
    /// </summary>
    static ItemToClean Vhs => Room.itemsToClean.Find(i => i.itemToCleanData.uniqueName == "Vhs");

    // a save with the hub opened and cleaned, the coins and the collectibles given (CDs in the stereo, tapes by the
    // VHS player, the rest clean in the pocket), then set up as given
    static Play Hub(int coins, params BonusType[] owned) => Hub(s => { }, coins, owned);

    static Play Hub(Action<SaveSlot> setUp, int coins, params BonusType[] owned) => HomeRoomTests.Home(s =>
    {
        s.openedLevelIndexes[0] = 3;
        s.cleanedItemNamesInHub.AddRange(new[] { "MissionMap", "Stereo", "TvInHomeRoom", "Vending", "Vhs" });
        foreach (BonusType bonus in owned)
        {
            string name = bonus.ToString();
            // A collectible's place comes from its enum name's prefix: Cd goes in the stereo, Vhs
            // (VhsPizza too) by the VHS player, anything else clean in the pocket.
            s.bonusSaves.Add(new BonusSave { bonusType = bonus, bonusSavePlace = name.StartsWith("Cd") ? BonusSavePlace.InPlayer : name.StartsWith("Vhs") ? BonusSavePlace.Vhs : BonusSavePlace.InPocketClean });
        }
        s.coins = coins;
        setUp(s);
    });

    /// <summary>
    /// The picker's items as collectible types, in the order shown.
    /// </summary>
    static List<BonusType> Items(ItemPicker picker) => picker.items.Select(i => ((BonusAsPickerItem)i).bonusType).ToList();

    [Fact]
    public void TheStereoPlaysAFoundCdTheVhsPlayerRubbedCleanPlaysATapeAndTheVendingMachineSellsACollectible()
    {
        // 7 coins: one 5-coin purchase leaves 2, too few for a second.
        var play = Hub(s => s.cleanedItemNamesInHub.Remove("Vhs"), 7, BonusType.CdDiscChillVol1, BonusType.CdDiscJazzhop, BonusType.Vhs);
        play.Do(OnTheStereo, "frames 2", "click", "frames 40");
        Assert.Equal(new List<BonusType> { BonusType.CdDiscChillVol1, BonusType.CdDiscJazzhop }, Items(CdPicker));
        // Clicks the picker's first CD.
        play.Do("mouse 97 24", "frames 2", "click", "frames 30");
        Assert.True(SoundTests.IsPlaying("MusicCdLoFi1"));
        Assert.False(SoundTests.IsPlaying("MusicHub"));
        // the other CD stays on offer until a click outside
        Assert.Equal(new List<BonusType> { BonusType.CdDiscJazzhop }, Items(CdPicker));
        play.Do(Outside, "frames 2", "click", "frames 5");
        Assert.False(CdPicker.gameObject.activeSelf);

        play.Do(OnTheTv, "frames 2", "click", "frames 60");
        Assert.True(Tv.tvScreenWnSr.gameObject.activeSelf);
        // The screen's shader _Height reaches 1 within 60 frames.
        Assert.Equal(1f, Tv.tvScreenWnMaterial.GetFloat("_Height"));

        // the dirty VHS player rubbed clean with the mouse, row by row
        HomeRoomTests.Rub(play, Vhs, OnTheVhs, 132, 196, 0, 24, 6);
        Assert.Contains("Vhs", RG.data.css.cleanedItemNamesInHub);
        play.Do(OnTheVhs, "frames 2", "click", "frames 40");
        // The eject icon always comes first, then the tapes.
        Assert.Equal(new List<BonusType> { BonusType.EjectIcon, BonusType.Vhs }, Items(Tv.itemPickerForVhs));
        // Screen x 217 is the tape, right of the eject icon.
        play.Do("mouse 217 24", "frames 2", "click", "frames 200");
        Assert.False(Tv.itemPickerForVhs.gameObject.activeSelf);
        Assert.Equal(new List<string> { "Play" }, Tv.vhsTapeInsertAnimator.triggers);
        Assert.Equal(Tv.spritesForTv[1].texture, Tv.tvScreenWnMaterial.GetTexture("_ScreenContentTex"));
        Assert.True(Tv.tvContentAnimator.gameObject.activeSelf);
        Assert.Equal("gyoza piano", Tv.tvContentAnimator.triggers.Last());

        play.Do(OnTheVending, "frames 2", "click", "frames 300");
        // 7 - 5 = 2 coins left.
        Assert.Equal(2, RG.data.css.coins);
        BonusType drawn = Items(Room.cleanBonusesPicker).Single();
        Assert.Contains(drawn, RG.gm.bonusTypes.randomGachaBonuses);
        Assert.Contains(RG.data.css.bonusSaves, b => b.bonusType == drawn && b.bonusSavePlace == BonusSavePlace.InPocketClean);

        int left = RG.gm.bonusManager.randomGachaBonusesLeft.Count;
        // Refused with 2 coins: the coins and the machine's remaining list stay as they were.
        play.Do(OnTheVending, "frames 2", "click", "frames 300");
        Assert.Equal(2, RG.data.css.coins);
        Assert.Equal(left, RG.gm.bonusManager.randomGachaBonusesLeft.Count);
    }

    [Fact]
    public void ACdPlayedIsRecordedTheVhsPlayerRubbedCleanWithTheGamepadPlaysATapeAndBothTakeBackWhatPlays()
    {
        var play = Hub(s => s.cleanedItemNamesInHub.Remove("Vhs"), 0, BonusType.CdDiscPiano, BonusType.VhsPizza);
        play.Do(OnTheStereo, "frames 2", "click", "frames 40", "mouse 112 24", "frames 2", "click", "frames 100");
        Assert.True(SoundTests.IsPlaying("MusicCdPiano"));
        // The played CD is recorded as its enum's int value.
        Assert.Equal(new List<int> { (int)BonusType.CdDiscPiano }, RG.data.css.playedCds);
        // the only CD: the picker closes by itself; Action on the stereo again stops it for the room's music
        Assert.False(CdPicker.gameObject.activeSelf);
        play.Do(OnTheStereo, "frames 2", "click", "frames 40");
        Assert.True(SoundTests.IsPlaying("MusicHub"));
        Assert.False(SoundTests.IsPlaying("MusicCdPiano"));
        Assert.Equal(new List<BonusType> { BonusType.CdDiscPiano }, Items(CdPicker));
        // played again to its end: the room's music comes back and the picker offers the CD once
        play.Do("mouse 112 24", "frames 2", "click", "frames 100");
        // Stopping the CD's event immediately ends it; 2 frames later the room's music is back.
        SoundTests.Event("MusicCdPiano").stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        play.Do("frames 2");
        Assert.True(SoundTests.IsPlaying("MusicHub"));
        play.Do(OnTheStereo, "frames 2", "click", "frames 40");
        Assert.Equal(new List<BonusType> { BonusType.CdDiscPiano }, Items(CdPicker));
        play.Do(Outside, "frames 2", "click", "frames 5");

        // the dirty VHS player rubbed clean with the gamepad: its cursor, down in the corner (it stops at y -99), then
        // swept side to side over the player with South held, a little higher each sweep
        play.Do("gamepad connect", "button buttonNorth", "stick right -1 -1", "frames 130", "stick right 1 0", "frames 55", "buttondown buttonSouth");
        // Up to 9 passes of 22 frames right and 22 left, each then raised by one frame of
        // up-stick; it stops once the player is cleaned.
        for (int pass = 0; pass < 9 && !Vhs.isCleaned; pass++)
        {
            play.Do("stick right 1 0", "frames 22", "stick right -1 0", "frames 22", "stick right 0 1", "frames 1");
        }

        // The stick is centred before South is released, so the cursor stays where it is.
        play.Do("stick right 0 0", "buttonup buttonSouth", "frames 2");
        Assert.Contains("Vhs", RG.data.css.cleanedItemNamesInHub);
        // South on it opens the tape picker; the stick over to the tape, right of the eject icon, and South plays it
        play.Do("button buttonSouth", "frames 40", "stick right 1 0", "frames 32", "stick right 0 0", "frames 2", "button buttonSouth", "frames 200");
        Assert.Equal(VhsType.Pizza, Tv.currentVhsType);
        // with the tape in, South back on the VHS player: the picker offers only the eject icon, South on it ejects
        play.Do("stick right -1 0", "frames 32", "stick right 0 0", "frames 2", "button buttonSouth", "frames 40");
        Assert.Equal(new List<BonusType> { BonusType.EjectIcon }, Items(Tv.itemPickerForVhs));
        // 14 frames of right stick bring the cursor onto the eject icon.
        play.Do("stick right 1 0", "frames 14", "stick right 0 0", "frames 2", "button buttonSouth", "frames 100");
        Assert.False(Tv.itemPickerForVhs.gameObject.activeSelf);
        Assert.Equal(VhsType.None, Tv.currentVhsType);
        Assert.Equal(new List<string> { "Play", "Eject" }, Tv.vhsTapeInsertAnimator.triggers);
    }

    [Fact]
    public void WithoutCdsTapesOrFiveCoinsTheStereoTheVhsPlayerAndTheVendingMachineRefuse()
    {
        // 4 coins and no collectibles: each of the three refusals plays Wrong once, 3 in all.
        var play = Hub(4);
        play.Do(OnTheStereo, "frames 2", "click", "frames 5", OnTheVhs, "frames 2", "click", "frames 5", OnTheVending, "frames 2", "click", "frames 100");
        Assert.Equal(3, SoundTests.Event("Wrong").StartCount);
        Assert.False(CdPicker.gameObject.activeSelf);
        Assert.False(Tv.itemPickerForVhs.gameObject.activeSelf);
        Assert.Equal(4, RG.data.css.coins);
        Assert.Empty(Room.cleanBonusesPicker.items);
    }

    [Fact]
    public void TheVendingMachineHoldsOnlyWhatIsNotOwnedAndDeletingTheSaveFromTheHomeMenuRefillsIt()
    {
        // These eight owned leave only the kitty in the machine.
        var play = Hub(0, BonusType.StickerEgg, BonusType.StickerIndicatorKing, BonusType.StickerFreshers1, BonusType.PumpkinCup, BonusType.ToyStar, BonusType.ToyPando, BonusType.Broccoli, BonusType.StickerVekselFish1);
        Assert.Equal(new List<BonusType> { BonusType.ToyKitty }, RG.gm.bonusManager.randomGachaBonusesLeft);

        // the home menu's Settings, Delete save (x -110, y 24), then Yes: the room and its TV are reset
        play.Do("key Escape", "frames 5", "mouse 192 128", "frames 2", "click", "frames 5", "mouse 82 132", "frames 2", "click", "frames 5", "key D", "key Return", "frames 200");
        Assert.Contains("Label: New game", play.Texts());
        // After the delete, the machine holds its full list again.
        Assert.Equal(RG.gm.bonusTypes.randomGachaBonuses, RG.gm.bonusManager.randomGachaBonusesLeft);
    }

    [Fact]
    public void TheVendingMachineHoldsNoGaragePackRewardButTheOneThePlayerMissed()
    {
        // both packs beaten: the skeletons' pumpkin cup taken from their box, the bears' sticker missed; every other
        // collectible of the machine owned but the kitty
        var play = Hub(s => s.beatenGaragePacks.AddRange(new[] { GaragePackType.Bears, GaragePackType.Skeletons }), 10, BonusType.PumpkinCup, BonusType.StickerEgg, BonusType.StickerIndicatorKing, BonusType.ToyStar, BonusType.ToyPando, BonusType.Broccoli, BonusType.StickerVekselFish1);
        // Garage pack rewards are never on the machine's own list; only one the player missed is
        // added to what it holds.
        Assert.DoesNotContain(BonusType.PumpkinCup, RG.gm.bonusTypes.randomGachaBonuses);
        Assert.DoesNotContain(BonusType.StickerFreshers1, RG.gm.bonusTypes.randomGachaBonuses);
        Assert.Equal(new List<BonusType> { BonusType.ToyKitty, BonusType.StickerFreshers1 }, RG.gm.bonusManager.randomGachaBonusesLeft);

        // Two purchases at 5 take all 10 coins and empty the machine; each collectible is then
        // held exactly once.
        play.Do(OnTheVending, "frames 2", "click", "frames 300", OnTheVending, "frames 2", "click", "frames 300");
        Assert.Equal(0, RG.data.css.coins);
        Assert.Empty(RG.gm.bonusManager.randomGachaBonusesLeft);
        Assert.Single(RG.data.css.bonusSaves, b => b.bonusType == BonusType.PumpkinCup);
        Assert.Single(RG.data.css.bonusSaves, b => b.bonusType == BonusType.StickerFreshers1);
    }
}
