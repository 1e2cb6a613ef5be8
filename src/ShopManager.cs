/*
 * Runs the shop screen. Each frame, Update tests the cursor against the tool slots, their upgrade
 * icons and the exit sign. On the Action button it buys the hovered tool, raises the hovered
 * upgrade one step, or leaves for the home room. Ownership, upgrade steps and cash live in
 * RG.data.css. After each purchase the HUD, achievements and slot views are refreshed and the save
 * is written last. The slot views change only when OnOpenShopManager or a purchase calls
 * UpdateShop.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    // indexed by (int)ToolTypes.ToolType
    public List<bool> toolsInStock;
    public List<Sprite> toolSprites;
    public List<Sprite> toolOutlineSprites;
    public List<int> toolPrices;

    // the price of each step of an upgrade: as many steps as prices
    public List<int> upgradePrices;

    // one a tool, indexed by (int)ToolTypes.ToolType
    public List<GameObject> toolSlots;
    public List<SpriteRenderer> toolSrs;
    public List<TextMeshProUGUI> toolPriceTexts;

    // three a tool, in the order of SaveSlot.upgrades[tool]: line length, strength, radius
    public List<SpriteRenderer> upgradeSrs;
    public List<TextMeshProUGUI> upgradeTexts;

    public SpriteRenderer exitSr;

    /// <summary>
    /// This list only grows: a stocked tool is added the first time the shop opens with it.
    /// </summary>
    private List<ToolTypes.ToolType> sawTools = new List<ToolTypes.ToolType>();

    void Update()
    {
        if (GameManager.isTransactionBlock)
            return;

        // Back leaves before any hover test, so the cursor sprite is not updated on that frame.
        if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Back))
        {
            OnClickEscape();
            return;
        }

        string action = "";
        int index = -1;

        Vector3 pos = GameManager.instance.cursor.transform.position;

        // Later matches overwrite earlier ones, and the upgrade and exit tests run after this
        // loop, so exit wins over an upgrade and an upgrade wins over a tool.
        for (int i = 0; i < toolSrs.Count; i++)
        {
            if (toolSlots[i].activeSelf && !RG.data.css.openedTools[i] && IsHovered(toolSrs[i], pos))
            {
                action = "buy";
                index = i;
            }
        }

        for (int i = 0; i < upgradeSrs.Count; i++)
        {
            // activeInHierarchy is used because an upgrade icon is also hidden when its slot is.
            // The index is flat, tool times three plus upgrade, so index 7 means tool 2, upgrade
            // 1.
            if (upgradeSrs[i].gameObject.activeInHierarchy && IsHovered(upgradeSrs[i], pos))
            {
                action = "upgrade";
                index = i;
            }
        }

        if (IsHovered(exitSr, pos))
            action = "exit";

        if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Action))
        {
            if (action == "buy")
                BuyTool(index);
            else if (action == "upgrade")
                UpgradeTool(index / 3, index % 3);
            else if (action == "exit")
                OnClickEscape();
        }

        if (action.Length > 0)
            GameManager.instance.levelManager.cursorController.cursorView.SetPointSprite();
        else GameManager.instance.levelManager.cursorController.cursorView.SetDefaultSprite();
    }

    // true when the tool was already shown in the shop
    public bool SawTool(ToolTypes.ToolType toolType)
    {
        return sawTools.Contains(toolType);
    }

    public void OnOpenShopManager()
    {
        for (int i = 0; i < toolsInStock.Count; i++)
        {
            if (toolsInStock[i] && !sawTools.Contains((ToolTypes.ToolType)i))
            {
                sawTools.Add((ToolTypes.ToolType)i);
            }
        }

        UpdateShop();
    }

    void UpdateShop()
    {
        for (int i = 0; i < toolSlots.Count; i++)
        {
            bool isOpened = RG.data.css.openedTools[i];

            toolSlots[i].SetActive(toolsInStock[i]);
            toolSrs[i].sprite = isOpened ? toolSprites[i] : toolOutlineSprites[i];
            toolPriceTexts[i].text = isOpened ? "" : toolPrices[i].ToString();

            for (int j = 0; j < 3; j++)
            {
                int step = RG.data.css.upgrades[i][j];

                upgradeSrs[i * 3 + j].gameObject.SetActive(isOpened);
                // With five prices, step 2 reads "2/5" above the next price, 60; step 5 reads
                // "5/5" with no price.
                upgradeTexts[i * 3 + j].text = step + "/" + upgradePrices.Count +
                                               (step < upgradePrices.Count ? "\n" + upgradePrices[step] : "");
            }
        }
    }

    void BuyTool(int tool)
    {
        // Too little cash plays the Wrong sound and changes nothing; Update only offers tools that
        // are stocked and not yet owned.
        if (RG.data.css.freshCash < toolPrices[tool])
        {
            RG.sound.PlaySound(SoundTypes.SoundType.Wrong);
            return;
        }

        RG.data.css.freshCash -= toolPrices[tool];
        RG.data.css.countOfSpentFreshCash += toolPrices[tool];
        RG.data.css.openedTools[tool] = true;

        RG.sound.PlaySound(SoundTypes.SoundType.ShopBuyTool);
        GameManager.hud.UpdateHudInfo();
        RG.achievements.CheckToolAchievements();
        GameManager.hrManager.UpdateToolsInHub();
        UpdateShop();

        // The save comes last, after all state and views are updated.
        RG.data.Save("buy tool " + (ToolTypes.ToolType)tool);
    }

    void UpgradeTool(int tool, int upgrade)
    {
        int step = RG.data.css.upgrades[tool][upgrade];

        // A maxed upgrade (step equal to the price count) and too little cash are refused the same
        // way; otherwise, for example, step 3 costs 80 and becomes 4.
        if (step >= upgradePrices.Count || RG.data.css.freshCash < upgradePrices[step])
        {
            RG.sound.PlaySound(SoundTypes.SoundType.Wrong);
            return;
        }

        RG.data.css.freshCash -= upgradePrices[step];
        RG.data.css.countOfSpentFreshCash += upgradePrices[step];
        RG.data.css.upgrades[tool][upgrade] = step + 1;

        RG.sound.PlaySound(SoundTypes.SoundType.ShopBuy);
        GameManager.hud.UpdateHudInfo();
        RG.achievements.CheckToolAchievements();
        UpdateShop();

        RG.data.Save("upgrade tool " + (ToolTypes.ToolType)tool + " " + upgrade);
    }

    static bool IsHovered(SpriteRenderer sr, Vector3 pos)
    {
        Bounds bounds = sr.bounds;
        // Bounds are tested strictly, in x and y only: a cursor exactly on an edge is not over the
        // sprite, and z is ignored.
        return pos.x > bounds.min.x && pos.x < bounds.max.x && pos.y > bounds.min.y && pos.y < bounds.max.y;
    }

    public void OnClickEscape()
    {
        RG.gm.GoToScene(GameManager.GameScene.TheHomeRoomScene);
    }

    public void DebugAddMoney()
    {
        RG.data.css.freshCash += 1000;
        GameManager.hud.UpdateHudInfo();
    }

    public void DebugDecreaseMoney()
    {
        // Floored at zero: 700 becomes 0, not -300.
        RG.data.css.freshCash = Mathf.Max(0, RG.data.css.freshCash - 1000);
        GameManager.hud.UpdateHudInfo();
    }

    public void DebugOpenTools()
    {
        // Opens every tool, whether stocked or not; upgrade steps are untouched.
        for (int i = 0; i < RG.data.css.openedTools.Count; i++)
        {
            RG.data.css.openedTools[i] = true;
        }

        GameManager.hrManager.UpdateToolsInHub();
        UpdateShop();
    }
}
