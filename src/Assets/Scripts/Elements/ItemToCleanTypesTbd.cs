/*
 * Maps each ItemToCleanType to fixed display and tuning data. ItemToCleanModel bundles the
 * sprites, layer, flags, pixel check bounds and alpha limit for one item type, and the
 * ItemToCleanTypesTbd component holds a list of those models plus two type lists, all filled in
 * the inspector. Three static methods work on the enum value alone, with no shared state: one
 * returns a readable name, one returns a custom multiplier and one returns a MaterialForSoundType
 * category. Each falls back to a default for any type it does not list, so a new enum member never
 * throws here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Serializable, so Unity can store one entry per item inside the itemsToClean list; nothing here
/// checks that itemToCleanType is unique across entries.
/// </summary>
[System.Serializable]
public class ItemToCleanModel
{
    public ItemToCleanType itemToCleanType;
    public Sprite mainSprite;
    public Sprite moldSprite;
    public Sprite moldAdditionalSprite;
    public Sprite shadowSprite;
    public int baseLayer;
    /// <summary>
    /// Two bool pairs, each declared on one line; all four are false on a newly created entry until
    /// the inspector sets them.
    /// </summary>
    public bool isMoldInv, isMoldAddInv;
    public bool isFlammable, canBurnt;
    public bool forPickaxeOnly;
    /// <summary>
    /// Vector2Int fields, so the check bounds hold whole pixel coordinates only.
    /// </summary>
    public Vector2Int pixelsToCheckMin;
    public Vector2Int pixelsToCheckMax;
    public float maxMoldAlphaValue;
}

public class ItemToCleanTypesTbd : MonoBehaviour
{
    /// <summary>
    /// Inspector-filled list of per-type models; the static methods below never read it, so they
    /// give the same answer with or without it.
    /// </summary>
    public List<ItemToCleanModel> itemsToClean;
    /// <summary>
    /// These two lists only name item types; being in a list is the whole rule, and a type can be
    /// in both lists, in one or in neither.
    /// </summary>
    public List<ItemToCleanType> itemToCleanTypesToAddWaterTrails;
    public List<ItemToCleanType> itemToCleanTypesToAddBurntLayer;

    /// <summary>
    /// Returns a readable name for an item type. Many types share one label, e.g. Puddle01,
    /// PuddleBig01 and MoldFromDoor all return Floor, so a label cannot be turned back into a
    /// single type.
    /// </summary>
    public static string GetNameByType(ItemToCleanType itemToCleanType)
    {
        switch (itemToCleanType)
        {
            case ItemToCleanType.Vending: return "Toys";
            case ItemToCleanType.ClosetMain: return "Closet";
            case ItemToCleanType.TvInHomeRoom: return "TV";
            case ItemToCleanType.Vhs: return "VHS";
            case ItemToCleanType.Stereo: return "Stereo";
            case ItemToCleanType.TableForStereo: case ItemToCleanType.LilTableVhs: return "Table";
            case ItemToCleanType.MissionMap: return "Map";
            // These seven floor puddle and mold types form one case group and all return Floor.
            case ItemToCleanType.MoldOnWallsFloor: case ItemToCleanType.Puddle01: 
            case ItemToCleanType.FreezerMoldPuddleUpd: case ItemToCleanType.PuddleBig01: 
            case ItemToCleanType.MoldFromDoor: 
            case ItemToCleanType.PuddleCloseToFridgeDoor: case ItemToCleanType.PuddleNearFridgeDoor: return "Floor";
            case ItemToCleanType.MoldOnWallsL: case ItemToCleanType.DdWallDirtLeft: return "Left Wall";
            case ItemToCleanType.MoldOnWallsR: case ItemToCleanType.DdWallDirtRight: return "Right Wall";
            case ItemToCleanType.JarOrange: case ItemToCleanType.JarWhite: return "Jar";
            case ItemToCleanType.PuddleTable1: case ItemToCleanType.PuddleTable2: return "Table Cloth";
            case ItemToCleanType.SoySauce: case ItemToCleanType.SoySauceBig: return "Sauce Dish";
            case ItemToCleanType.Can: case ItemToCleanType.CanCat: return "Can";
            case ItemToCleanType.PuddleTableBamboo1: return "Bamboo Placemat";
            case ItemToCleanType.Coffeenik: return "Coffee Pot";
            case ItemToCleanType.CoffeeCup: case ItemToCleanType.CoffeeCup2: return "Cup";
            case ItemToCleanType.CoffeePuddle01: return "Countertop";
            case ItemToCleanType.QrSteam: return "Wishlist!";
            case ItemToCleanType.QrTg: return "Telegram";
            case ItemToCleanType.Sink: return "Sink";
            case ItemToCleanType.SinkTap: return "Sink Tap";
            case ItemToCleanType.Sponge: case ItemToCleanType.SpongeAlt: return "Sponge";
            case ItemToCleanType.Stick: return "Stick";
            case ItemToCleanType.Toaster: return "Toaster";
            case ItemToCleanType.Shelf: return "Shelf";
            case ItemToCleanType.ShelfPuddle: return "Shelf Puddle";
            case ItemToCleanType.ShelfWall: case ItemToCleanType.BowlWallPuddle: return "Wall";
            // Nine sticker types share the label Sticker; GetFilterNameByItem below catches them
            // by name prefix instead of by a list.
            case ItemToCleanType.StickerLwGuy: case ItemToCleanType.StickerRedCircle: 
            case ItemToCleanType.StickerBlueCircle: case ItemToCleanType.StickerKetchup: 
            case ItemToCleanType.StickerBananaRound: case ItemToCleanType.StickerBananaArt: 
            case ItemToCleanType.StickerLwViking: case ItemToCleanType.StickerLwFungi: 
            case ItemToCleanType.StickerPizza: return "Sticker";
            case ItemToCleanType.MicrowaveFloorPuddle: return "Microwave Floor";
            case ItemToCleanType.MicrowaveDoorWallPuddle: return "Microwave Door";
            case ItemToCleanType.MicrowaveWallLeftPuddle: return "Microwave Left Wall";
            case ItemToCleanType.MicrowaveWallRightPuddle: return "Microwave Right Wall";
            // MicrowaveNearFloorPuddle gets its own case but the same Floor label as the group
            // above, while the other four microwave puddles get labels that begin with Microwave.
            case ItemToCleanType.MicrowaveNearFloorPuddle: return "Floor";
            case ItemToCleanType.GarageDoor: return "Garage Door";
            case ItemToCleanType.GarageMatches: return "Garage Matches";
            case ItemToCleanType.GarageRack: return "Garage Rack";
            case ItemToCleanType.Salt: return "Salt";
            case ItemToCleanType.DoorRust: return "Door";
            case ItemToCleanType.GarageCustomToy: return "Toy";
            case ItemToCleanType.FridgeHandle: return "Handle";
            case ItemToCleanType.FridgeDoorStain1Up: case ItemToCleanType.FridgeDoorStain1Down: 
            case ItemToCleanType.FridgeDoorStain2Up: case ItemToCleanType.FridgeDoorStain2Down: 
            case ItemToCleanType.FridgeDoorStain3Down: return "Stain";
            case ItemToCleanType.AddToWishlist: return "Sign";
            case ItemToCleanType.CartWithHeart: return "Cart";
            case ItemToCleanType.Napkin: return "Napkin";
            case ItemToCleanType.Garbage: return "Garbage";
            case ItemToCleanType.MatDirtLeft: case ItemToCleanType.MatDirtRight: return "Drying Mat";
            case ItemToCleanType.UnderMatLeft: case ItemToCleanType.UnderMatRight: 
            // Puddle is returned from three separate case groups: these four types, PuddleColor,
            // and the two CosmoPuddle types.
            case ItemToCleanType.BowlMatPuddleLeft: case ItemToCleanType.BowlMatPuddleRight: return "Puddle";
            case ItemToCleanType.DishLiquid: return "Dish Liquid";
            case ItemToCleanType.DryerRustLeft: case ItemToCleanType.DryerRustRight: return "Dish Drainer";
            case ItemToCleanType.CatFood: return "Leftover Cat Food";
            case ItemToCleanType.CatBowl: return "CatBowl";
            case ItemToCleanType.BowlMat: return "Bowl Mat";
            case ItemToCleanType.CatMint: return "Cat Mint";
            case ItemToCleanType.Cookie1: case ItemToCleanType.Cookie2: case ItemToCleanType.Cookie3: return "Cookie";
            case ItemToCleanType.GraffitiRat: case ItemToCleanType.GraffitiGuy: return "Graffiti";
            case ItemToCleanType.FrzCherry: return "Cherry";
            case ItemToCleanType.FrzBlueberry: return "Blueberry";
            case ItemToCleanType.FrzVanilla: return "Vanilla";
            case ItemToCleanType.FrzGarlic: return "Garlic";
            case ItemToCleanType.FrzRaspberry: return "Raspberry";
            case ItemToCleanType.FrzMushroom: return "Mushroom";
            case ItemToCleanType.SpiderWeb1: case ItemToCleanType.SpiderWeb2: return "Spider Web";
            case ItemToCleanType.Clump1: case ItemToCleanType.Clump2: case ItemToCleanType.Clump3: case ItemToCleanType.Clump4: return "Clump";
            case ItemToCleanType.PuddleColor: return "Puddle";
            case ItemToCleanType.FridgeRust1: case ItemToCleanType.FridgeRust2: case ItemToCleanType.FridgeRust3: return "Rust";
            case ItemToCleanType.CosmoCutlery: return "Cutlery";
            case ItemToCleanType.CosmoEggWhisk: return "Egg Whisk";
            case ItemToCleanType.CosmoPuddle: case ItemToCleanType.CosmoPuddle2: return "Puddle";
            case ItemToCleanType.CosmoWall: return "Wall";
            case ItemToCleanType.CosmoRollingPin: return "Rolling Pin";
            case ItemToCleanType.CosmoCutleryTray: return "Cutlery Tray";
        }
        
        // Any type without a case ends up here: it logs the enum name through Debug.Log and
        // returns the generic Item label instead of failing, so callers always get a non-null
        // string.
        Debug.Log("No name for the item: " + itemToCleanType);
        return "Item";
    }

    /// <summary>
    /// Returns a per-type multiplier that defaults to 1. Only the types below get other values;
    /// e.g. Garbage returns 10 and MissionMap returns 7.5, while Puddle01, which has no case,
    /// returns 1.
    /// </summary>
    public static float MinPercentMultCustom(ItemToCleanType itemToCleanType)
    {
        switch (itemToCleanType)
        {
            case ItemToCleanType.MissionMap: return 7.5f;
            case ItemToCleanType.DoorRust: return 5.5f;
            case ItemToCleanType.TableForStereo: return 1.5f;
            case ItemToCleanType.LilTableVhs: return 2f;
            case ItemToCleanType.TvInHomeRoom: return 2f;
            case ItemToCleanType.Vending: return 3.6f;
            case ItemToCleanType.Stereo: return 4.5f;
            case ItemToCleanType.Vhs: return 4f;
            case ItemToCleanType.GarageCustomToy: return 6f;
            case ItemToCleanType.Garbage: return 10f;
            case ItemToCleanType.Napkin: return 5.5f;
            case ItemToCleanType.CanCat: return 2f;
            // Grouped cases share one value: all three cookies give 3, both graffiti types give 4,
            // both garage items give 3.5, and both spider webs and all four clumps give 5.
            case ItemToCleanType.Cookie1: case ItemToCleanType.Cookie2: case ItemToCleanType.Cookie3: return 3f;
            case ItemToCleanType.GraffitiRat: case ItemToCleanType.GraffitiGuy: return 4f;
            case ItemToCleanType.GarageMatches: case ItemToCleanType.GarageRack: return 3.5f;
            case ItemToCleanType.SpiderWeb1: case ItemToCleanType.SpiderWeb2: return 5f;
            case ItemToCleanType.Clump1: case ItemToCleanType.Clump2: case ItemToCleanType.Clump3: case ItemToCleanType.Clump4: return 5f;
        }

        return 1f;
    }

    /// <summary>
    /// Sorts an item into a MaterialForSoundType in two steps, a name prefix test first and then an
    /// explicit switch; a type that matches neither returns None.
    /// </summary>
    public static MaterialForSoundType GetFilterNameByItem(ItemToCleanType itemToCleanType)
    {
        // ToString on an enum value gives its member name, so any member whose name begins with
        // Sticker returns Hard here before the switch runs, and a new sticker type needs no case
        // of its own. The test is case-sensitive.
        if (itemToCleanType.ToString().StartsWith("Sticker"))
        {
            return MaterialForSoundType.Hard;
        }

        switch (itemToCleanType)
        {
            // These eleven types return Hard, the same category that the sticker prefix gives.
            case ItemToCleanType.Salt: case ItemToCleanType.Can: case ItemToCleanType.SinkTap: case ItemToCleanType.Sink: 
            case ItemToCleanType.GarageDoor: case ItemToCleanType.DryerRustLeft: case ItemToCleanType.DryerRustRight: 
            case ItemToCleanType.CanCat: case ItemToCleanType.FridgeRust1: case ItemToCleanType.FridgeRust2: case ItemToCleanType.FridgeRust3: return MaterialForSoundType.Hard;
            // Twelve types return Waterfall; C# allows an enum member in only one case label of a
            // switch, so no type can fall into two categories.
            case ItemToCleanType.SoySauce: case ItemToCleanType.JarOrange: case ItemToCleanType.JarWhite: 
            case ItemToCleanType.CoffeeCup: case ItemToCleanType.CoffeeCup2: case ItemToCleanType.SoySauceBig:
            case ItemToCleanType.DoorRust: case ItemToCleanType.ShelfWall: case ItemToCleanType.GarageCustomToy: 
            case ItemToCleanType.FridgeHandle: case ItemToCleanType.DishLiquid: case ItemToCleanType.CatBowl: return MaterialForSoundType.Waterfall;
            // Pink is the largest group and includes all six Frz types and every Cosmo type.
            // MicrowaveNearFloorPuddle is not here but in Slime, while the other four microwave
            // puddles return Pink.
            case ItemToCleanType.Coffeenik: case ItemToCleanType.FreezerMoldPuddleUpd: case ItemToCleanType.Sponge:
            case ItemToCleanType.MicrowaveDoorWallPuddle: case ItemToCleanType.MicrowaveWallLeftPuddle:
            case ItemToCleanType.MicrowaveWallRightPuddle: case ItemToCleanType.MicrowaveFloorPuddle:
            case ItemToCleanType.GlassJuice: case ItemToCleanType.FridgeDoorStain1Up: case ItemToCleanType.FridgeDoorStain1Down:
            case ItemToCleanType.FridgeDoorStain2Up: case ItemToCleanType.FridgeDoorStain2Down: case ItemToCleanType.FridgeDoorStain3Down:
            case ItemToCleanType.MatDirtLeft: case ItemToCleanType.MatDirtRight: case ItemToCleanType.SpongeAlt: case ItemToCleanType.BowlMat:
            case ItemToCleanType.FrzCherry: case ItemToCleanType.FrzBlueberry: case ItemToCleanType.FrzVanilla: case ItemToCleanType.FrzGarlic:
            case ItemToCleanType.FrzRaspberry: case ItemToCleanType.FrzMushroom: case ItemToCleanType.CosmoCutlery: case ItemToCleanType.CosmoEggWhisk:
            case ItemToCleanType.CosmoPuddle: case ItemToCleanType.CosmoWall: case ItemToCleanType.CosmoRollingPin:
            case ItemToCleanType.CosmoPuddle2: case ItemToCleanType.CosmoCutleryTray: return MaterialForSoundType.Pink;
            // Twenty-two types return Slime, mostly puddle, mold and wall dirt types.
            case ItemToCleanType.MoldOnWallsFloor: case ItemToCleanType.MoldOnWallsR: case ItemToCleanType.Puddle01: 
            case ItemToCleanType.MoldOnWallsL: case ItemToCleanType.PuddleTable1: case ItemToCleanType.PuddleTable2: 
            case ItemToCleanType.PuddleTableBamboo1: case ItemToCleanType.CoffeePuddle01: case ItemToCleanType.PuddleBig01: 
            case ItemToCleanType.ShelfPuddle: case ItemToCleanType.PuddleCloseToFridgeDoor: case ItemToCleanType.PuddleNearFridgeDoor: 
            case ItemToCleanType.MicrowaveNearFloorPuddle: case ItemToCleanType.UnderMatLeft: case ItemToCleanType.UnderMatRight: 
            case ItemToCleanType.DdWallDirtLeft: case ItemToCleanType.DdWallDirtRight: case ItemToCleanType.CatFood: 
            case ItemToCleanType.BowlMatPuddleLeft: case ItemToCleanType.BowlMatPuddleRight: case ItemToCleanType.BowlWallPuddle: case ItemToCleanType.PuddleColor: return MaterialForSoundType.Slime;
        }

        // Types in no group, e.g. Vending, Garbage or Napkin, return None.
        return MaterialForSoundType.None;
    }
}
