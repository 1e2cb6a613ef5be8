using System.Collections.Generic;
using UnityEngine;

// The garage (branch 2 of the map): its door, walls and reward box, the toy packs it hands out and the backlog of
// packs still to come; and the garage to clean up of the base branch (GarageClean) with its door and walls.
public static partial class SceneBuilder
{
    static void BuildGarage(GameManager gm)
    {
        GarageController garage = gm.garageController;
        Transform t = garage.transform;
        Place(gm, LevelType.Garage, new Vector2(0f, -70f)).levelRoomsAndObjects.Add(garage.gameObject);

        // the garage's front runs along y = 20 - x / 2 (doorPosition): its wall hides the inside while the player is
        // in front of it; the door (at the origin, as ToggleDoor moves it between there and 70 up) sits in that line
        garage.wallObjects = Go("Walls", t);
        Sr("Wall", garage.wallObjects.transform, Blank(240, 80), 0f, 60f);
        garage.door = Go("Door", t);
        Sr("DoorSprite", garage.door.transform, Blank(64, 48), 0f, 44f);
        garage.doorCollider = Box("DoorCollider", t, 0f, 44f, 64f, 48f);

        // the reward box rises from the bottom left corner to the left of the toys; the gift is taken close to it
        garage.boxWithReward = Add<Animator>("RewardBox", t, -100f, -45f, false);
        Sr("BoxSprite", garage.boxWithReward.transform, Blank(32, 32));
        garage.giftCollider = Box(garage.boxWithReward.gameObject, 32f, 32f);
        garage.clearedSignGarageGo = gm.hudManager.clearedSignGarageGo;
        Sr("ClearedGarageSprite", garage.clearedSignGarageGo.transform, Blank(120, 30), 0f, 21f);

        // the pack's collectible pops out of the box as a mini bonus to pick up
        BonusMiniController bonusMini = Go("GarageBonusMini").AddComponent<BonusMiniController>();
        bonusMini.spriteRenderer = Sr("Sprite", bonusMini.transform, null);
        bonusMini.boxCollider2D = Box(bonusMini.gameObject, 16f, 16f);
        bonusMini.movingController = bonusMini.gameObject.AddComponent<MovingController>();
        bonusMini.movingController.enabled = false;
        garage.bonusMiniPrefab = Prefab(bonusMini.gameObject);
        garage.bonusMiniSprite = Blank(16, 16);

        // the toys of a pack in a row in front of the garage; each pack pays its fresh cash and a collectible
        garage.positions = new List<Vector2> { new Vector2(-45f, -10f), new Vector2(0f, -10f), new Vector2(45f, -10f) };
        garage.garagePackModels = new List<GaragePackModel>
        {
            new GaragePackModel { garagePackType = GaragePackType.Bears, itemToCleanSprites = Blanks(3, 48, 48), freshCashReward = 150, bonusReward = BonusType.StickerFreshers1 },
            new GaragePackModel { garagePackType = GaragePackType.Skeletons, itemToCleanSprites = Blanks(3, 48, 48), freshCashReward = 200, bonusReward = BonusType.PumpkinCup }
        };
        garage.garagePacksAll = new List<GaragePackType> { GaragePackType.Bears, GaragePackType.Skeletons };
        // the vending machine holds none of the packs' collectibles: the home room adds those the player missed
        gm.bonusTypes.randomGachaBonuses.RemoveAll(b => garage.garagePackModels.Exists(p => p.bonusReward == b));
        garage.garagePacksInBackLog = new List<GaragePackType>(garage.garagePacksAll);

        BuildGarageClean(gm);
    }

    // GarageClean: the dirty garage door (item 0) before the garage's front (y = -45 - x / 2), the matches and the rack
    // (items 1 and 2) inside, behind the wall; the player starts in front of the door.
    static void BuildGarageClean(GameManager gm)
    {
        LevelModel level = Place(gm, LevelType.GarageClean, new Vector2(0f, -100f), new Vector2(0f, -20f), new Vector2(-60f, 40f), new Vector2(60f, 40f));
        level.minCamPosition = new Vector2(0f, -30f);
        level.maxCamPosition = new Vector2(0f, 30f);

        LevelGarageToCleanController garage = LevelObject<LevelGarageToCleanController>(level, gm.levelManager.transform);
        Transform t = garage.transform;
        garage.wallObjects = Go("Walls", t);
        Sr("Wall", garage.wallObjects.transform, Blank(240, 100), 0f, 40f);
        garage.door = Go("Door", t);
        Sr("DoorSprite", garage.door.transform, Blank(64, 48), 0f, -20f);
        garage.doorCollider = Box("DoorCollider", t, 0f, -20f, 64f, 48f);
    }
}
