using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    // indexed by (int)ToolTypes.ToolType
    public List<bool> toolsInStock = new List<bool> {true, false, true, false, false, false, false};
    public List<Sprite> toolSprites;
    public List<Sprite> toolOutlineSprites;

    private List<ToolTypes.ToolType> sawTools = new List<ToolTypes.ToolType>();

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
        RG.data.css.freshCash = Mathf.Max(0, RG.data.css.freshCash - 1000);
        GameManager.hud.UpdateHudInfo();
    }

    public void DebugOpenTools()
    {
        for (int i = 0; i < RG.data.css.openedTools.Count; i++)
        {
            RG.data.css.openedTools[i] = true;
        }

        GameManager.hrManager.UpdateToolsInHub();
    }
}
