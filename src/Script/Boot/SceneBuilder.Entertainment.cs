using UnityEngine;

// The home room's entertainment: the stereo's CD picker, the TV (its screen, the programmes' pictures, the tape
// player's animator) with the tape picker, and the vending machine's gacha ball with the shine of what it drew.
// The hub items stand at: Stereo (-120, -87), TvInHomeRoom (-38, -55), Vending (27, -51), Vhs (-28, -114).
public static partial class SceneBuilder
{
    static void BuildEntertainment(GameManager gm)
    {
        HomeRoomManager homeRoom = gm.homeRoomManager;
        MusicPlayer musicPlayer = gm.musicPlayer;
        TvVhsManager tv = homeRoom.tvVhsManager;

        // the pickers rise from the bottom of the screen below the stereo and below the VHS player
        musicPlayer.cdForPickerPrefab = DiscForPickerPrefab("CdForPicker");
        BottomPicker(musicPlayer.itemPickerForCds, -80f, 24f, 6f, 50f);
        tv.vhsForPickerPrefab = DiscForPickerPrefab("VhsForPicker");
        BottomPicker(tv.itemPickerForVhs, -20f, 24f, 6f, 50f);

        // the TV's screen (shown while the TV is on), the picture of the programme, the fireplace's fire; the
        // programmes' backgrounds: 0 default, 1 none and the piano, 2 pizza, 3 sky, 4 fireplace
        Transform t = tv.transform;
        tv.tvScreenWnSr = Sr("TvScreen", t, Blank(44, 32), -38f, -52f, false);
        tv.tvScreenWnMaterial = NewMaterial();
        tv.tvScreenWnSr.sharedMaterial = tv.tvScreenWnMaterial;
        tv.tvContentAnimator = Sr("TvContent", t, null, -38f, -52f).gameObject.AddComponent<Animator>();
        tv.fire = Sr("Fire", t, Blank(20, 12), -38f, -60f).gameObject;
        tv.spritesForTv = Blanks(5, 44, 32);
        tv.vhsTapeInsertAnimator = Sr("VhsTape", t, null, -28f, -110f).gameObject.AddComponent<Animator>();

        // the gacha ball pops out of the vending machine's slot and grows to the middle of the screen while the
        // machine shines (0.34 s); then the drawn collectible shows there over its shine
        Transform room = homeRoom.transform;
        homeRoom.gachaBallSr = Sr("GachaBall", room, null, 6f, -71f, false);
        homeRoom.gachaBallSprites = Blanks(3, 24, 24);
        MovingController ball = homeRoom.gachaBallSr.gameObject.AddComponent<MovingController>();
        ball.startPosition = new Vector3(6f, -71f);
        ball.duration = 0.34f;
        ball.curveValue = 40f;
        ball.startScale = 0.33f;
        homeRoom.gachaBallMovingController = ball;
        homeRoom.blackBackgroundForBoughtToolShine = Sr("GachaShineBack", room, Blank(384, 216));
        homeRoom.starBackgroundForBoughtToolShine = Sr("GachaStar", room, Blank(64, 64));
        homeRoom.star2BackgroundForBoughtToolShine = Sr("GachaStar2", room, Blank(64, 64));
        homeRoom.blackBackgroundForBoughtToolShine.color = homeRoom.starBackgroundForBoughtToolShine.color = homeRoom.star2BackgroundForBoughtToolShine.color = Color.clear;
        homeRoom.shinedIcon = Sr("GachaShinedIcon", room, null);
    }

    // a CD or a tape in a picker: its picture (the bonus's background sprite), its label, its movement
    static GameObject DiscForPickerPrefab(string name)
    {
        BonusAsPickerItem item = Go(name).AddComponent<BonusAsPickerItem>();
        item.spriteRenderer = item.gameObject.AddComponent<SpriteRenderer>();
        item.additionalSpriteRenderer = Sr("Label", item.transform, null);
        item.movingController = item.gameObject.AddComponent<MovingController>();
        item.movingController.duration = 0.3f;
        item.rotationToShader = item.gameObject.AddComponent<RotationToShader>();
        return Prefab(item.gameObject);
    }

    // a picker at the bottom edge: its items sit panelY above it, the hovered one panelYSelected higher (the CDs and
    // tapes, 32 x 32: 24 and 6); the cursor picks among them up to yThreshold above it
    static void BottomPicker(ItemPicker picker, float x, float panelY, float panelYSelected, float yThreshold)
    {
        picker.transform.localPosition = new Vector3(x, -108f, 0f);
        picker.itemPickerPanelY = panelY;
        picker.itemPickerPanelYSelected = panelYSelected;
        picker.yThreshold = yThreshold;
    }
}
