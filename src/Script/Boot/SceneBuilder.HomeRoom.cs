using System.Collections.Generic;
using UnityEngine;

// The home room: the rubbing of its items, their name and dirt bar, the outlines of the items it selects, the tips, the
// shop sign and the tool shelf, the pickers, the door of the decor room, its menu's background.
public static partial class SceneBuilder
{
    static void BuildHomeRoom(GameManager gm)
    {
        HomeRoomManager homeRoom = gm.homeRoomManager;
        Transform t = homeRoom.transform;

        // the name of the item under the cursor, where the level shows its own, over the dirt bar the home room fills
        homeRoom.text = Text("ItemName", t, "", 0f, 92f);
        gm.hudManager.roomHudObjects.Add(gm.hudManager.dirtyToCleanLineSr.transform.parent.gameObject);

        // rubbing: the cursor's speed (pixels a second) over which the rub is at full strength; the gamepad's cursor
        // runs at 150 a second at most
        homeRoom.mouseVelocityThreshold = 240f;
        homeRoom.gamepadVelocityThreshold = 120f;
        homeRoom.speedMin = new Vector2(5f, 10f);
        homeRoom.speedMax = new Vector2(20f, 40f);

        // the outlines of the items Action selects
        homeRoom.selectionMaterialNames = new List<string> { "MissionMap", "Stereo", "TvInHomeRoom", "Vending", "Vhs" };
        homeRoom.selectionMaterialTypes = new List<ItemToCleanType> { ItemToCleanType.MissionMap, ItemToCleanType.Stereo, ItemToCleanType.TvInHomeRoom, ItemToCleanType.Vending, ItemToCleanType.Vhs };
        homeRoom.selectionMaterials = new List<Material>();
        homeRoom.selectionMaterialNames.ForEach(n => homeRoom.selectionMaterials.Add(NewMaterial()));
        // the vending machine's tip, unfolded by the hover
        homeRoom.hoverTipObjects = new List<GameObject> { Sr("VendingTip", t, Blank(40, 16), 27f, -10f).gameObject };

        // the shop sign (hovered over x -53 to 20, y 73 to 105) shows once the progress opens the shop
        homeRoom.shopSignSr = Sr("ShopSign", t, Blank(73, 32), -16f, 89f);
        homeRoom.shopSignSr.enabled = false;
        homeRoom.shopSignAnimator = homeRoom.shopSignSr.gameObject.AddComponent<Animator>();
        homeRoom.exclamationSign = Sr("ExclamationSign", t, Blank(6, 12), 24f, 100f, false).gameObject;
        homeRoom.toolSrs = new List<SpriteRenderer>();
        for (int i = 0; i < 7; i++)
        {
            homeRoom.toolSrs.Add(Sr("Tool" + i, t, null, 60f + 18f * i, 40f));
        }

        homeRoom.homeRoomMenuButtonBackSr = Sr("MenuBack", homeRoom.homeRoomMenuButtons.transform, null);

        // the TV's manager (SceneBuilder.Entertainment makes its screen, tapes and animators); the home menu closes its picker
        homeRoom.tvVhsManager = Add<TvVhsManager>("TvVhsManager", homeRoom.entertainmentSystem.transform);
        homeRoom.tvVhsManager.itemPickerForVhs = Add<ItemPicker>("VhsPicker", homeRoom.tvVhsManager.transform, active: false);
    }
}
