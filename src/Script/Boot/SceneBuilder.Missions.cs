using System.Collections.Generic;
using UnityEngine;

// The mission map: the points of the levels (placed by each LevelModel.missionPoint) on the left, the mission panel on
// the right with the go button (hit over x 131 to 175, y -99 to -77) and the exit (x 150 to 176, y 82 to 104).
public static partial class SceneBuilder
{
    static void BuildMissionMap(GameManager gm)
    {
        MissionManager map = gm.missionManager;
        Transform t = map.transform;
        Sr("Exit", t, Blank(26, 22), 163f, 93f);

        map.guyIconSpriteRenderer = Sr("MissionGuy", t, null, 110f, 80f);
        map.levelNamePanel = Go("LevelNamePanel", t, 140f, 60f, false);
        map.levelNameText = Text("LevelName", map.levelNamePanel.transform);
        map.textMissionBody = Text("MissionText", t, "", 140f, 35f);
        map.textMissionReward = Text("MissionReward", t, "", 140f, 5f);
        map.rewardMoneyPanel = Go("RewardMoneyPanel", t, 140f, -25f, false);
        map.textCash = Text("Cash", map.rewardMoneyPanel.transform);
        map.textRequiredTools = Text("RequiredTools", t, "", 140f, -50f);
        map.toolsRequiredSr = Sr("RequiredTool", t, null, 120f, -68f);
        map.toolsRequiredSr1 = Sr("RequiredTool1", t, null, 140f, -68f);
        map.toolsRequiredSr2 = Sr("RequiredTool2", t, null, 160f, -68f);
        map.okButton = Sr("GoButton", t, map.buttonSprites[0], 153f, -88f, false);

        // the combo branch's levels each need two or three tools, one of them the detergent that opens the branch
        ToolTypes.ToolType[][] combos =
        {
            new[] { ToolTypes.ToolType.Flamethrowers, ToolTypes.ToolType.Detergent },
            new[] { ToolTypes.ToolType.LeafBlowingTool, ToolTypes.ToolType.Detergent },
            new[] { ToolTypes.ToolType.Pickaxe, ToolTypes.ToolType.Flamethrowers, ToolTypes.ToolType.Detergent },
            new[] { ToolTypes.ToolType.PowerWashingBaseTool, ToolTypes.ToolType.Flamethrowers, ToolTypes.ToolType.Detergent }
        };
        map.toolTypesRequiredForCombo = new List<MissionManager.ToolTypeList>();
        foreach (ToolTypes.ToolType[] combo in combos)
        {
            map.toolTypesRequiredForCombo.Add(new MissionManager.ToolTypeList { tools = new List<ToolTypes.ToolType>(combo) });
        }

        // a point: a sprite for each branch (0 to 5) and the beaten one (6), its outline, its lock
        MissionPointController point = Go("MissionPoint").AddComponent<MissionPointController>();
        point.mainSr = Sr("Point", point.transform, null);
        point.jellyAnimationController = point.mainSr.gameObject.AddComponent<JellyAnimationController>();
        point.outlineSr = Sr("Outline", point.transform, null);
        point.lockGo = Sr("Lock", point.transform, Blank(8, 10), 0f, 0f, false).gameObject;
        point.sprites = Blanks(7, 16, 16);
        point.outlineMaterialExample = NewMaterial();
        point.debugLevelText = Text("DebugLevel", point.transform, "", 0f, -12f);
        map.missionPointGo = Prefab(point.gameObject);
    }
}
