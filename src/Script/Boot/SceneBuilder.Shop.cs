using System.Collections.Generic;
using TMPro;
using UnityEngine;

// The shop screen: a slot a tool (its sprite and price), under an owned tool its three upgrades, the exit sign.
public static partial class SceneBuilder
{
    static ShopManager BuildShop()
    {
        ShopManager shop = Add<ShopManager>("Shop", active: false);
        // The seven-entry lists below assume the enum has exactly seven tools.
        int toolCount = System.Enum.GetValues(typeof(ToolTypes.ToolType)).Length;

        // the washer and the hard nozzle are sold from the start; HomeRoomManager stocks the others as branch 0 opens
        shop.toolsInStock = new List<bool> { true, false, true, false, false, false, false };
        shop.toolSprites = Blanks(toolCount, 24, 24);
        shop.toolOutlineSprites = Blanks(toolCount, 24, 24);
        // base washer, leaf blower, hard nozzle, pickaxe, flamethrower, detergent, axe: a level pays 100, so each tool
        // is bought within a few levels of its stocking (the leaf blower after level 3, the axe after level 17)
        shop.toolPrices = new List<int> { 0, 150, 200, 300, 400, 400, 500 };
        // 5 steps (AchievementManager counts an upgrade full past 4)
        shop.upgradePrices = new List<int> { 20, 40, 60, 80, 100 };

        // seven columns 50 apart; the upgrades under each tool: line length, strength, radius
        shop.toolSlots = new List<GameObject>();
        shop.toolSrs = new List<SpriteRenderer>();
        shop.toolPriceTexts = new List<TextMeshProUGUI>();
        shop.upgradeSrs = new List<SpriteRenderer>();
        shop.upgradeTexts = new List<TextMeshProUGUI>();
        // The columns run from x -150 to 150, 50 apart.
        for (int i = 0; i < toolCount; i++)
        {
            GameObject slot = Go("ToolSlot" + i, shop.transform, -150f + i * 50f, 40f);
            shop.toolSlots.Add(slot);
            // Each slot starts showing the tool's outline sprite.
            shop.toolSrs.Add(Sr("Tool" + i, slot.transform, shop.toolOutlineSprites[i]));
            shop.toolPriceTexts.Add(Text("Price" + i, slot.transform, "", 0f, -20f));
            for (int j = 0; j < 3; j++)
            {
                // The upgrades are 25 apart at y -45, -70 and -95. The flat lists hold tool i's
                // upgrade j at index i * 3 + j.
                SpriteRenderer upgrade = Sr("Upgrade" + i + "_" + j, slot.transform, Blank(16, 16), -10f, -45f - j * 25f);
                shop.upgradeSrs.Add(upgrade);
                shop.upgradeTexts.Add(Text("UpgradeText" + i + "_" + j, upgrade.transform, "", 18f, 0f));
            }
        }

        shop.exitSr = Sr("Exit", shop.transform, Blank(26, 22), -165f, 90f);
        return shop;
    }
}
