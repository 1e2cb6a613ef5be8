using System.Collections.Generic;
using UnityEngine;

// The hidden bonuses: their art and materials, the bonus washed in bonus mode, the pickers of the dirty and the clean
// ones, the decor placed on the home room's walls and shelves, and the small dirty bonuses hidden in the levels and in
// the home room.
public static partial class SceneBuilder
{
    // the hidden drops of the levels; the sink's sticker shows once the stick has stirred the water (LevelSinkController)
    static readonly (LevelType level, BonusType bonus)[] levelBonuses =
    {
        (LevelType.FridgeLevel1, BonusType.StickerEgg), (LevelType.FridgeLevel2, BonusType.Coin2),
        (LevelType.FridgeFreezer, BonusType.CdDiscChillVol1), (LevelType.Table1, BonusType.ToyStar),
        (LevelType.FridgeDoorBottom, BonusType.Coin5), (LevelType.Coffee, BonusType.Vhs),
        (LevelType.FridgeLevel3ForFly, BonusType.CdDiscJunglePs1), (LevelType.KitchenSink, BonusType.StickerVekselFish1),
        (LevelType.FridgeDoorLift, BonusType.ToyKitty), (LevelType.DishDryer, BonusType.CdDiscChillVol2),
        (LevelType.CatBowl, BonusType.VhsPizza), (LevelType.KitchenDrawer, BonusType.Coin2),
        (LevelType.BreakfastStation, BonusType.CdDiscJazzhop), (LevelType.Oven, BonusType.VhsFireplace),
        (LevelType.CeilingFan, BonusType.CdDiscAmbient1), (LevelType.JunkDrawer, BonusType.Broccoli),
        (LevelType.PipeMaze, BonusType.CdDiscAmbient2), (LevelType.CupsAndSaucers, BonusType.Coin5),
        (LevelType.Table2, BonusType.VhsSky), (LevelType.Shelfs, BonusType.CdDiscPiano), (LevelType.Floor, BonusType.ToyPando),
        (LevelType.Ventilation, BonusType.VhsPortal), (LevelType.Sewers, BonusType.CdDiscPressure)
    };

    /// <summary>
    /// Reads what BuildData made (gm.bonusTypes and the level models), so it must run after it;
    /// bonusModels is null before then.
    /// </summary>
    static void BuildBonuses(GameManager gm)
    {
        BonusTypes bonusTypes = gm.bonusTypes;
        HomeRoomManager homeRoom = gm.homeRoomManager;
        HudManager hud = gm.hudManager;

        // the art: a picker icon for each; stickers and discs shine through an additional sprite (a sticker's shine
        // takes its picture), coins are gold and three pixels thick; BonusController measures the mold's alpha again
        foreach (BonusModel model in bonusTypes.bonusModels)
        {
            // The count of the mold's pixels: a 32 x 32 sprite gives 1024.
            model.maxMoldAlpha = model.moldedSprite.rect.width * model.moldedSprite.rect.height;
            bonusTypes.bonusPickerSprites.Add(new BonusPickerSprites { bonusType = model.bonusType, pickerSprite = Blank(24, 24) });
            if (model.bonusCategory == BonusCategory.Sticker || model.bonusCategory == BonusCategory.Disc)
            {
                model.additionalSprite = Blank(32, 32);
                bonusTypes.bonusAdditionalSpriteMaterials.Add(new BonusAdditionalSpriteMaterials { bonusType = model.bonusType, additionalSpriteMaterial = NewMaterial() });
            }

            if (model.bonusCategory == BonusCategory.Sticker)
            {
                bonusTypes.useMainSpriteAsAdditionalTextureInShader.Add(model.bonusType);
            }

            if (model.bonusCategory == BonusCategory.Coin)
            {
                bonusTypes.bonusBackgroundSpriteColors.Add(new BonusBackgroundSpriteColors { bonusType = model.bonusType, backgroundSpriteColor = new Color(1f, 0.84f, 0.2f, 1f) });
                bonusTypes.bonusDepthSettings.Add(new BonusDepthSettings { bonusType = model.bonusType, depthSprite = Blank(32, 32), depthSpriteColor = new Color(0.6f, 0.45f, 0.1f, 1f), depthValue = 3 });
            }
        }

        gm.bonusManager.bonusPrefab = BonusPrefab();
        homeRoom.bonusForPickerPrefab = PickerItemPrefab();
        // The levels use the home room's picker prefab itself, not a copy.
        gm.levelManager.bonusForPickerPrefab = homeRoom.bonusForPickerPrefab;
        homeRoom.bonusItemOnWallPrefab = ItemOnWallPrefab();
        gm.levelManager.splashesOnBonusPs = Add<ParticleSystem>("SplashesOnBonus", Go("SplashesHolder", gm.levelManager.transform).transform);

        // the pickers sit on the HUD at the bottom of the screen and show their items while the cursor is below
        // y -92: the dirty one (left) in the home room and the levels alike, the clean one (right) in the home room
        ItemPicker dirty = homeRoom.dirtyBonusesPicker;
        ItemPicker clean = homeRoom.cleanBonusesPicker;
        foreach (ItemPicker picker in new[] { dirty, clean })
        {
            picker.transform.SetParent(hud.transform, false);
            // The dirty picker sits at x -100 and the clean one at x 100.
            BottomPicker(picker, picker == dirty ? -100f : 100f, 6f, 12f, 16f);
        }

        gm.levelManager.dirtyBonusesPicker = dirty;
        hud.roomHudObjects.Add(dirty.gameObject);
        hud.roomHudObjects.Add(clean.gameObject);
        // Only the dirty picker is among the level's gameplay HUD objects.
        hud.levelGameplayHudObjects.Add(dirty.gameObject);

        // a sticker goes on any wall but over the floor, the map and the door of the decor room; a toy stands on a
        // shelf: one beside the map, two in the decor room (the room slides 240 left to show it)
        Transform t = homeRoom.transform;
        // These zones refuse stickers.
        homeRoom.boxCollidersForStickers = new[] { Box("Floor", t, 120f, -86f, 624f, 44f), Box("MapZone", t, -128f, 8f, 64f, 64f), Box("DoorZone", t, 185f, 0f, 38f, 28f) };
        homeRoom.boxCollidersShelfsForForToys = new List<BoxCollider2D> { Box("Shelf", t, -40f, 30f, 48f, 4f), Box("Shelf", t, 220f, 20f, 60f, 4f), Box("Shelf", t, 300f, 20f, 60f, 4f) };
        homeRoom.boxCollidersForToys = new List<BoxCollider2D>();

        // the two coins hidden in the home room beside the closet (taken once for good)
        homeRoom.savedBonusesOnScene = new List<GameObject> { MiniBonus(t, BonusType.Coin2, 120f, -80f).gameObject };
        // The list holds this one mini, so index 0 is the home room's coins.
        homeRoom.savedBonusesOnScene[0].GetComponent<BonusMiniController>().isCoin2InHome = true;

        // each level's drop lies to the left of the player's start, within the spray's reach
        foreach ((LevelType levelType, BonusType bonusType) in levelBonuses)
        {
            LevelModel level = Level(gm, levelType);
            // A bonus type can drop in several levels (Coin2, Coin5); each pair becomes its own
            // LevelBonus, in the table's order.
            gm.levelTypes.levelBonuses.Add(new LevelBonus { levelType = levelType, bonusType = bonusType });
            // The drop hangs on the level's last room or object, so an empty level gets one first;
            // [^1] throws on an empty list.
            if (level.levelRoomsAndObjects.Count == 0)
            {
                LevelObject(level, gm.levelManager.transform);
            }

            // The drop sits 48 left of and 44 below that object; the sink's starts inactive.
            MiniBonus(level.levelRoomsAndObjects[^1].transform, bonusType, -48f, -44f).gameObject.SetActive(levelType != LevelType.KitchenSink);
        }
    }

    static BonusMiniController MiniBonus(Transform parent, BonusType bonusType, float x, float y)
    {
        // Named by type, e.g. BonusMiniCoin2, so the home room's coins and a level's Coin2 share a
        // name and differ only by parent.
        BonusMiniController mini = Go("BonusMini" + bonusType, parent, x, y).AddComponent<BonusMiniController>();
        mini.bonusType = bonusType;
        mini.spriteRenderer = mini.gameObject.AddComponent<SpriteRenderer>();
        mini.initSprite = Blank(12, 12);
        // The collider matches the 12 x 12 sprite.
        mini.boxCollider2D = Box(mini.gameObject, 12f, 12f);
        return mini;
    }

    // The bonus washed in bonus mode: it rises into the middle of the view, tilts towards the cursor, and flies up out
    // of it once clean.
    static GameObject BonusPrefab()
    {
        BonusController bonus = Go("Bonus").AddComponent<BonusController>();
        Transform t = bonus.transform;
        bonus.backgroundSpriteRenderer = Sr("Background", t, null);
        bonus.moldedSpriteRenderer = Sr("Molded", t, null);
        bonus.shaderBuffer = bonus.moldedSpriteRenderer.gameObject.AddComponent<ShaderBuffer>();
        bonus.additionalSpriteRenderer = Sr("Additional", t, null);
        bonus.depthSpriteRenderer = Sr("Depth", t, null);
        // Orders 2000 to 2003, back to front: depth, background, additional, and molded on top.
        int order = 2000;
        foreach (SpriteRenderer sr in new[] { bonus.depthSpriteRenderer, bonus.backgroundSpriteRenderer, bonus.additionalSpriteRenderer, bonus.moldedSpriteRenderer })
        {
            sr.sortingOrder = order++;
        }

        bonus.moldedSpriteMaterial = new Material(MoldShader.mold);
        bonus.blinkMaterialExample = NewMaterial();
        bonus.rotationToShader = bonus.gameObject.AddComponent<RotationToShader>();
        bonus.rotatorComponent = bonus.gameObject.AddComponent<RotatorComponent>();
        bonus.movingController = bonus.gameObject.AddComponent<MovingController>();
        bonus.movingController.isCamRelative = true;
        // Camera-relative: it rises from 150 below over 0.5 s and leaves for 300 above in 0.33 s.
        bonus.movingController.startPosition = new Vector3(0f, -150f, 0f);
        bonus.movingController.duration = 0.5f;
        bonus.movingController.movingTypeId = 1;
        bonus.movingController.outEndPosition = new Vector3(0f, 300f, 0f);
        bonus.movingController.durationOut = 0.33f;
        return Prefab(bonus.gameObject);
    }

    // An item of a picker: its sprite, a shine over it (a sticker's shine follows its place on the screen).
    static GameObject PickerItemPrefab()
    {
        BonusAsPickerItem item = Go("BonusForPicker").AddComponent<BonusAsPickerItem>();
        item.spriteRenderer = Sr("Sprite", item.transform, null);
        item.additionalSpriteRenderer = Sr("Additional", item.transform, null);
        item.baseSortingOrder = 1000;
        item.movingController = item.gameObject.AddComponent<MovingController>();
        item.movingController.duration = 0.3f;
        item.movingController.movingTypeId = 1;
        item.transformToShader = item.gameObject.AddComponent<TransformToShader>();
        return Prefab(item.gameObject);
    }

    // A sticker or toy held by the cursor and then placed: its collider takes the size of its sprite.
    static GameObject ItemOnWallPrefab()
    {
        ItemOnWallController item = Go("ItemOnWall").AddComponent<ItemOnWallController>();
        item.spriteRenderer = Sr("Sprite", item.transform, null);
        item.additionalSpriteRenderer = Sr("Additional", item.transform, null);
        item.boxCollider2D = item.gameObject.AddComponent<BoxCollider2D>();
        item.transformToShader = item.gameObject.AddComponent<TransformToShader>();
        return Prefab(item.gameObject);
    }
}
