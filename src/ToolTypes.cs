/*
 * Static per-tool lookup rules for the cleaning tools: availability from saved unlock flags, clean
 * sound, whether trails and splashes appear, spray colors, speed factor, base radius and strength
 * multipliers, upgrade increments from saved upgrade levels, and splash and spray parameter
 * vectors. Every lookup takes an optional tool and falls back to the current tool from
 * GameManager.lm when none is given. The enum's numeric values double as indices into the saved
 * openedTools and upgrades arrays, so the enum order and the save layout must agree.
 */
using UnityEngine;

public class ToolTypes
{
    /// <summary>
    /// Reads the level manager's current tool; it is the default for every method here that
    /// receives no tool.
    /// </summary>
    public static ToolTypes.ToolType tool
    { get => GameManager.lm.currentToolType; }

    /// <summary>
    /// Unless certain is set, Pickaxe counts as available when either Pickaxe or Axe is unlocked;
    /// every other tool, and Pickaxe with certain set, checks only its own flag.
    /// </summary>
    public static bool IsToolTypeAvailable(ToolTypes.ToolType toolType, bool certain = false) =>
        !certain && toolType == ToolTypes.ToolType.Pickaxe ?
        RG.data.css.openedTools[(int) toolType] || RG.data.css.openedTools[(int) ToolTypes.ToolType.Axe] :
        RG.data.css.openedTools[(int) toolType];

    public static CleanSoundTypes.CleanSoundType GetCleanSoundByTool(ToolTypes.ToolType? toolType = null)
    {
        // PowerWashing is also the fallback for any value outside the listed cases; Pickaxe and
        // Axe have no clean sound.
        ToolTypes.ToolType selectedToolType = toolType ?? ToolTypes.tool;
        switch (selectedToolType)
        {
            case ToolTypes.ToolType.PowerWashingBaseTool:
            case ToolTypes.ToolType.Detergent:
                return CleanSoundTypes.CleanSoundType.PowerWashing;
            case ToolTypes.ToolType.LeafBlowingTool:
                return CleanSoundTypes.CleanSoundType.LeafBlowing;
            case ToolTypes.ToolType.PowerWashingHardTool:
                return CleanSoundTypes.CleanSoundType.PowerWashing;
            case ToolTypes.ToolType.Flamethrowers:
                return CleanSoundTypes.CleanSoundType.FlamethrowerLoop;
            case ToolTypes.ToolType.Pickaxe:
            case ToolTypes.ToolType.Axe:
                return CleanSoundTypes.CleanSoundType.None;
            default:
                return CleanSoundTypes.CleanSoundType.PowerWashing;
        }
    }

    public static bool DoPlaceWaterTrails(ToolTypes.ToolType? toolType = null)
    {
        // Only the leaf blower, pickaxe and axe leave no water trails.
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.LeafBlowingTool:
            case ToolTypes.ToolType.Pickaxe:
            case ToolTypes.ToolType.Axe:
                return false;
            default:
                return true;
        }
    }

    public static Color SprayColorOverTrails(ToolTypes.ToolType? toolType = null)
    {
        // Any tool not listed gets half-transparent white.
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.LeafBlowingTool:
                return Color.white;
            case ToolTypes.ToolType.Flamethrowers:
                return Color.red;
            default:
                return new Color(1f, 1f, 1f, 0.5f);
        }
    }

    public static float SpeedInc(ToolTypes.ToolType? toolType = null)
    {
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.LeafBlowingTool:
                return 2f;
            case ToolTypes.ToolType.PowerWashingHardTool:
                return 2.5f;
            default:
                return 1f;
        }
    }

    public static bool DoEnableSplashes(ToolTypes.ToolType? toolType = null)
    {
        // Splashes appear only for the two power washers and detergent.
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.LeafBlowingTool:
            case ToolTypes.ToolType.Pickaxe:
            case ToolTypes.ToolType.Flamethrowers:
            case ToolTypes.ToolType.Axe:
                return false;
            default:
                return true;
        }
    }

    public static System.Collections.Generic.List<Color> GetSprayInitColor(
        ToolTypes.ToolType? toolType = null)
    {
        // Each listed tool yields two colors, pickaxe and axe two clear entries; a value outside
        // the enum gives an empty list.
        System.Collections.Generic.List<Color> sprayInitColor =
            new System.Collections.Generic.List<Color>();
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.PowerWashingBaseTool:
            case ToolTypes.ToolType.PowerWashingHardTool:
            case ToolTypes.ToolType.Detergent:
                sprayInitColor.Add(Color.white);
                ColorUtility.TryParseHtmlString("#A39FCA", out Color washColor);
                sprayInitColor.Add(washColor);
                break;
            case ToolTypes.ToolType.LeafBlowingTool:
                // Hex strings with eight digits carry an alpha value as well.
                ColorUtility.TryParseHtmlString("#847D7D75", out Color darkDustColor);
                sprayInitColor.Add(darkDustColor);
                ColorUtility.TryParseHtmlString("#DBD4D465", out Color lightDustColor);
                sprayInitColor.Add(lightDustColor);
                break;
            case ToolTypes.ToolType.Flamethrowers:
                ColorUtility.TryParseHtmlString("#FF0000CA", out Color flameRedColor);
                sprayInitColor.Add(flameRedColor);
                ColorUtility.TryParseHtmlString("#FFFF00CA", out Color flameYellowColor);
                sprayInitColor.Add(flameYellowColor);
                break;
            case ToolTypes.ToolType.Pickaxe:
            case ToolTypes.ToolType.Axe:
                sprayInitColor.Add(Color.clear);
                sprayInitColor.Add(Color.clear);
                break;
        }
        return sprayInitColor;
    }

    public static float GetToolRadiusUpgradeInc(ToolTypes.ToolType? toolType = null)
    {
        // Multiplies the saved level at index 2 of the tool's upgrades row by a per-tool step; the
        // row index equals the enum value. Example: base tool at level 3 gives 3 × 0.022 = 0.066.
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.PowerWashingBaseTool:
                return (float) RG.data.css.upgrades[0][2] * 0.022f;
            case ToolTypes.ToolType.LeafBlowingTool:
                return (float) RG.data.css.upgrades[1][2] * 0.06f;
            case ToolTypes.ToolType.PowerWashingHardTool:
                return (float) RG.data.css.upgrades[2][2] * 0.022f;
            case ToolTypes.ToolType.Pickaxe:
                return (float) RG.data.css.upgrades[3][2] * 0.03f;
            case ToolTypes.ToolType.Flamethrowers:
                return (float) RG.data.css.upgrades[4][2] * 0.03f;
            case ToolTypes.ToolType.Detergent:
                return (float) RG.data.css.upgrades[5][2] * 0.03f;
            case ToolTypes.ToolType.Axe:
                return (float) RG.data.css.upgrades[6][2] * 0.03f;
            default:
                return 0.0f;
        }
    }

    public static float GetToolStrengthUpgradeInc(ToolTypes.ToolType? toolType = null)
    {
        // Same scheme with index 1 of the row: leaf blower level 5 gives 5 × 0.004 = 0.02, the
        // power washers use 0.06 per level and the rest 0.05.
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.PowerWashingBaseTool:
                return (float) RG.data.css.upgrades[0][1] * 0.06f;
            case ToolTypes.ToolType.LeafBlowingTool:
                return (float) RG.data.css.upgrades[1][1] * 0.004f;
            case ToolTypes.ToolType.PowerWashingHardTool:
                return (float) RG.data.css.upgrades[2][1] * 0.06f;
            case ToolTypes.ToolType.Pickaxe:
                return (float) RG.data.css.upgrades[3][1] * 0.05f;
            case ToolTypes.ToolType.Flamethrowers:
                return (float) RG.data.css.upgrades[4][1] * 0.05f;
            case ToolTypes.ToolType.Detergent:
                return (float) RG.data.css.upgrades[5][1] * 0.05f;
            case ToolTypes.ToolType.Axe:
                return (float) RG.data.css.upgrades[6][1] * 0.05f;
            default:
                return 0.0f;
        }
    }

    public static float GetToolRadiusMult(ToolTypes.ToolType? toolType = null)
    {
        // Fixed base factor, independent of upgrades; the leaf blower has the largest at 1.75 and
        // the flamethrower, pickaxe and axe the smallest at 0.05.
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.PowerWashingBaseTool:
                return 0.5f;
            case ToolTypes.ToolType.LeafBlowingTool:
                return 1.75f;
            case ToolTypes.ToolType.PowerWashingHardTool:
                return 0.75f;
            case ToolTypes.ToolType.Flamethrowers:
                return 0.05f;
            case ToolTypes.ToolType.Pickaxe:
                return 0.05f;
            case ToolTypes.ToolType.Detergent:
                return 1.05f;
            case ToolTypes.ToolType.Axe:
                return 0.05f;
            default:
                return 1f;
        }
    }

    public static float GetToolStrengthMult(ToolTypes.ToolType? toolType = null)
    {
        // Fixed base strength factor; the leaf blower's 0.06 is far below the others, which range
        // from 0.45 to 0.75.
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.PowerWashingBaseTool:
                return 0.5f;
            case ToolTypes.ToolType.LeafBlowingTool:
                return 0.06f;
            case ToolTypes.ToolType.PowerWashingHardTool:
                return 0.75f;
            case ToolTypes.ToolType.Flamethrowers:
                return 0.5f;
            case ToolTypes.ToolType.Pickaxe:
                return 0.5f;
            case ToolTypes.ToolType.Detergent:
                return 0.45f;
            case ToolTypes.ToolType.Axe:
                return 0.5f;
            default:
                return 1f;
        }
    }

    public static Vector3 GetLeafSplashParameters(ToolTypes.ToolType? toolType = null)
    {
        // Returns a fixed vector per tool; only the leaf blower, hard power washer and axe differ
        // from (3, 8, 0.2), and undefined values give zero.
        switch (toolType ?? ToolTypes.tool)
        {
            case ToolTypes.ToolType.PowerWashingBaseTool:
                return new Vector3(3f, 8f, 0.2f);
            case ToolTypes.ToolType.LeafBlowingTool:
                return new Vector3(6f, 15f, 0.88f);
            case ToolTypes.ToolType.PowerWashingHardTool:
                return new Vector3(3.8f, 8f, 0.25f);
            case ToolTypes.ToolType.Flamethrowers:
                return new Vector3(3f, 8f, 0.2f);
            case ToolTypes.ToolType.Pickaxe:
                return new Vector3(3f, 8f, 0.2f);
            case ToolTypes.ToolType.Detergent:
                return new Vector3(3f, 8f, 0.2f);
            case ToolTypes.ToolType.Axe:
                return new Vector3(4.5f, 8f, 0.4f);
            default:
                return Vector3.zero;
        }
    }

    public static Vector3 GetLeafSprayParameters(ToolTypes.ToolType? toolType = null)
    {
        // Only the leaf blower has spray parameters; every other tool gets the zero vector.
        return (toolType ?? ToolTypes.tool) == ToolTypes.ToolType.LeafBlowingTool ? 
            new Vector3(15f, 20f, 0.2f) : Vector3.zero;
    }

    /// <summary>
    /// Values run from 0 to 6 and are used as array indices in the lookups above, so reordering or
    /// inserting members shifts which saved flag and upgrade row each tool reads.
    /// </summary>
    public enum ToolType
    {
        PowerWashingBaseTool,
        LeafBlowingTool,
        PowerWashingHardTool,
        Pickaxe,
        Flamethrowers,
        Detergent,
        Axe,
    }
}
