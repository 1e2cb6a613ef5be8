/*
 * Runs a ping-pong render-texture simulation of a dirty surface. Each frame the front texture is
 * drawn through the material into the back one and copied back. The material gets the aim and Bzz
 * positions plus an "_RM" flag that says whether cleaning may happen now. GetFullAlpha reads the
 * texture back, sums its alpha, and turns any drop since the last call into experience. A linked
 * foam buffer and this buffer exchange their front textures each frame, so each shader can sample
 * the other.
 */
using UnityEngine;

public class ShaderBuffer : MonoBehaviour
{
    public Material material;
    public Vector2 resolution;
    public bool doCleanBuffer = false; // Flag to trigger cleaning process
    public RenderTexture renderTextureA; // Front render texture
    private RenderTexture renderTextureB; // Back render texture
    public Vector3 mousePosition; // Mouse coordinates
    public static Vector3 overrideMousePosition;
    public bool isBonus = false;
    public bool isLevelObject = false;   // If false - it is graphic only
    public Material srMatIfClean = null;
    
    public bool doTestCountOfMoldedPixels = false; // Debug trigger for pixel count
    public Vector3 testTemp; // Store pixel count result for debugging
    public Vector2Int pixelsToCheckMin = new(0, 0);
    /// <summary>
    /// A value of −1 on either axis means the full texture size on that axis.
    /// </summary>
    public Vector2Int pixelsToCheckMax = new(-1, -1);

    public bool isWaterTrail;
    public float moldDiff;

    public Vector2 waterTrailsMinAndMaxRadius;

    public bool isLocked;
    public bool isForPickaxeOnly = false;
    public bool useARGBHalfTextureFormat = false;
    
    /// <summary>
    /// True only when a linked foam buffer exists and has a material.
    /// </summary>
    private bool isFoamable => shaderBufferThatCleansByFoam && shaderBufferThatCleansByFoam.material;

    public ShaderBuffer shaderBufferThatCleansByFoam;
    
    /// <summary>
    /// Starts at −1, so the first GetFullAlpha call can never count as a drop.
    /// </summary>
    private float previousFullAlpha = -1f;
    
    private float cleanPercent = 0f;
    private float highlight = 0f; // Store highlight timer
    private void Start()
    {
        overrideMousePosition = Vector3.zero;
        Init();
    }

    private void Update()
    {
        if (!material)
            return;
        if (highlight > 0 && srMatIfClean)
        {
            // The highlight decays at 2 per second, so the 0.825 set by DoHighlight fades out in
            // about 0.41 seconds.
            highlight -= Time.deltaTime * 2f;
            srMatIfClean.SetFloat("_HighlightMode", highlight);
        }
        else if (srMatIfClean)
        {
            srMatIfClean.SetFloat("_HighlightMode", 0);
        }
        // Setting the flag replaces both textures with new ones and skips the simulation step for
        // that frame.
        if (doCleanBuffer)
        {
            doCleanBuffer = false;
            Init();
        }
        else
        {
            // The step writes from A into B through the material, then copies B back to A
            // unchanged. A always holds the latest state for GetFullAlpha and the foam link.
            material.SetTexture("_BufferTex", renderTextureA);
            Graphics.Blit(renderTextureA, renderTextureB, material);
            
            material.SetTexture("_BufferTex", renderTextureB);
            Graphics.Blit(renderTextureB, renderTextureA);
            
            mousePosition = RG.gm.cursorController.transform.position;
            mousePosition = new Vector3(mousePosition.x, mousePosition.y, 0);

            // The override is static and cleared on use, so only the first buffer that updates
            // afterwards sees it.
            if (overrideMousePosition != Vector3.zero)
            {
                mousePosition = overrideMousePosition;
                overrideMousePosition = Vector3.zero;
            }

            var bzzPosition = GetBzzPosition();
            
            // Aim and Bzz positions are passed relative to this object, using fixed offsets. The
            // Bzz y gets an extra 6 subtracted.
            material.SetFloat("_MouseX", GameManager.aimPosition.x - 192 - transform.position.x);
            material.SetFloat("_MouseY", GameManager.aimPosition.y + 108 - transform.position.y);
            material.SetFloat("_BzX", bzzPosition.x - 192 - transform.position.x);
            material.SetFloat("_BzY", bzzPosition.y + 108 - transform.position.y - 6);
            
            // Holding Action sets the maximum radius, and holding only Back sets half the minimum.
            // With (4, 10), that gives 10 or 2.
            if (isWaterTrail && waterTrailsMinAndMaxRadius != Vector2.zero)
            {
                if (RG.input.GetButton(RgInputManager.GameButtonType.Action) || RG.input.GetButton(RgInputManager.GameButtonType.Back))
                {
                    material.SetFloat("_Rad", RG.input.GetButton(RgInputManager.GameButtonType.Action)
                        ? waterTrailsMinAndMaxRadius.y
                        : waterTrailsMinAndMaxRadius.x * 0.5f);
                }
            }

            // True when this buffer's kind, normal or bonus, matches the current home-room or
            // level washing state. Other scenes leave it false.
            bool isRoomWashing = false;

            if (RG.gm.currentGameScene == GameManager.GameScene.TheHomeRoomScene)
            {
                if (isBonus == false && RG.gm.homeRoomManager.currentRoomStatusType == RoomStatusType.RoomWashing)
                {
                    isRoomWashing = true;
                }
                else if (isBonus && RG.gm.homeRoomManager.currentRoomStatusType == RoomStatusType.BonusMode)
                {
                    isRoomWashing = RG.gm.homeRoomManager.isWashingBonus;
                }
            }else if (RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene)
            {
                if (isBonus == false && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing)
                {
                    isRoomWashing = true;
                }
                else if (isBonus && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.BonusMode)
                {
                    isRoomWashing = RG.gm.levelManager.isWashingBonus;
                }
            }
            
            // Buffers without a foam link always pass this check. Buffers with one pass only while
            // the Detergent tool is selected.
            bool isFoamUsingNow = isFoamable && ToolTypes.tool == ToolTypes.ToolType.Detergent || !isFoamable;
            
            // Both the level manager and the home-room manager are read here in every scene, so
            // both must exist. Pickaxe-only buffers also require the Pickaxe or Axe tool.
            if (((!isWaterTrail || ToolTypes.DoPlaceWaterTrails()) && isRoomWashing && !RG.gm.levelManager.isMenuOpened
                    && !RG.gm.homeRoomManager.isHomeRoomMenuOpened && !isLocked &&
                    isFoamUsingNow && (   (isForPickaxeOnly == false || ToolTypes.tool == ToolTypes.ToolType.Pickaxe || ToolTypes.tool == ToolTypes.ToolType.Axe))))
            {
                material.SetFloat("_RM", 1);
            }
            else
            {
                material.SetFloat("_RM", 0);
            }
        }

        if (doTestCountOfMoldedPixels)
        {
            doTestCountOfMoldedPixels = false;
            Debug.Log("Count of sum color is " + GetFullAlpha());
        }

        // Locked buffers stop feeding and reading the foam link.
        if (shaderBufferThatCleansByFoam && shaderBufferThatCleansByFoam.material && !isLocked)
        {
            shaderBufferThatCleansByFoam.material.SetTexture("_FoamTex", renderTextureA);
            material.SetTexture("_MainMoldTex", shaderBufferThatCleansByFoam.renderTextureA);
        }
    }

    public float GetFullAlpha() // Get the summary color value from pixels (Result&testTemp), or 1000 if not usable
    {
        float result = 0;
        RenderTexture previousTexture = RenderTexture.active;
        RenderTexture.active = renderTextureA;
        
        if (renderTextureA == null || renderTextureA.width == 0)
            return 1000;

        // Resolves the −1 defaults to the texture's width and height.
        var maxPixelValue = new Vector2Int(
            pixelsToCheckMax.x == -1 ? renderTextureA.width : pixelsToCheckMax.x,
            pixelsToCheckMax.y == -1 ? renderTextureA.height : pixelsToCheckMax.y
        );

        int width = maxPixelValue.x - pixelsToCheckMin.x;
        int height = maxPixelValue.y - pixelsToCheckMin.y;

        // Mirrors the start row so that pixelsToCheckMin.y counts from the opposite edge. For
        // height 100, a minimum of 10 and a maximum of 40 read 30 rows starting at row 60.
        int readPixelHeight = renderTextureA.height - pixelsToCheckMin.y - height;
        
        // A new CPU texture is made and destroyed on every call to hold the readback.
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false, false);
        texture.ReadPixels(new Rect(pixelsToCheckMin.x, readPixelHeight, width, height), 0, 0);
        texture.Apply();

        var colors = texture.GetPixels();
        foreach (var col in colors)
        {
            // Ignores near-transparent pixels, so tiny alpha leftovers don't count toward the
            // total.
            if (col.a <= 0.015f) continue;
            result += col.a;
        }
        
        testTemp = new Vector3(result, 0, 0);
        RenderTexture.active = previousTexture;
        Destroy(texture);
        // Only drops count, and only for non-bonus level objects. For example, a previous total of
        // 500 and a new one of 480 give moldDiff 20, which is added as experience and marks the
        // current tool as used.
        if (previousFullAlpha > result && isLevelObject && !isBonus)
        {
            moldDiff = previousFullAlpha - result;
            RG.data.css.exp += moldDiff;
            GameManager.hud.UpdateXp();
            if (moldDiff > 0)
            {
                RG.gm.levelManager.usedTools[(int)ToolTypes.tool] = true;
                if (RG.gm.levelManager.isWashingMainMode)
                {
                    RG.gm.levelManager.isOnlySecondary = false;
                }
            }
        }
        else
        {
            moldDiff = 0;
        }
        previousFullAlpha = result;
        
        return result;
    }

    public void DoHighlight()
    {
        highlight = 0.825f;
        RG.sound.PlaySound(SoundTypes.SoundType.Clean);
    }

    /// <summary>
    /// Both textures use point filtering and no anti-aliasing, so the simulation stays pixel-exact.
    /// ARGBHalf is chosen by the flag.
    /// </summary>
    public void Init()
    {
        if (useARGBHalfTextureFormat)
        {
            renderTextureA = new RenderTexture((int)resolution.x, (int)resolution.y, 0, RenderTextureFormat.ARGBHalf);
        }
        else
        {
            renderTextureA = new RenderTexture((int)resolution.x, (int)resolution.y, 0);
        }
        
        renderTextureA.antiAliasing = 1;
        renderTextureA.filterMode = FilterMode.Point;
        renderTextureA.Create();
        
        if (useARGBHalfTextureFormat)
        {
            renderTextureB = new RenderTexture((int)resolution.x, (int)resolution.y, 0, RenderTextureFormat.ARGBHalf);
        }
        else
        {
            renderTextureB = new RenderTexture((int)resolution.x, (int)resolution.y, 0);
        }
        
        renderTextureB.antiAliasing = 1;
        renderTextureB.filterMode = FilterMode.Point;
        renderTextureB.Create();
    }

    private Vector2 GetBzzPosition()
    {
        // −5000 on both axes places the Bzz far away unless it exists, is active and is in the
        // Sticky state.
        if (!BzzController.instance || !BzzController.instance.gameObject.activeInHierarchy || BzzController.instance.flyState != BzzController.FlyState.Sticky)
            return new Vector2(-5000, -5000);

        return BzzController.bzzPosition;
    }
}
