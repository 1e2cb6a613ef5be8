using UnityEngine;
using UnityEngine.U2D;

// The scene's remaining parts: the debug manager, the camera's pixel-perfect scale and post effect, the font fixes,
// and the small animators on the HUD's sprites.
public static partial class SceneBuilder
{
    static void BuildExtras(GameManager gm)
    {
        Add<DebugManager>("DebugManager");

        // the camera: the 384x216 view scaled pixel-perfect to the window, and its post effect
        GameObject camera = gm.mainSfCamera.gameObject;
        camera.AddComponent<PpScreenManager>().ppCamera = camera.AddComponent<PixelPerfectCamera>();
        camera.AddComponent<ShaderHandler>().effectMaterial = NewMaterial();

        // the fonts: point filtering for the UI's font; the buttons' labels take the font's material after a locale change
        GameObject ui = gm.gameVersion.transform.parent.parent.parent.gameObject;
        ui.AddComponent<PixelFontFix>().fonts = new[] { new Font() };
        ButtonController buttonPrefab = gm.mainMenuManager.GetComponentInChildren<ButtonManager>(true).buttonPrefab.GetComponent<ButtonController>();
        buttonPrefab.buttonMainText.gameObject.AddComponent<FontFixer>().textMeshProUGUI = buttonPrefab.buttonMainText;

        // the HUD: the hint arrow pulses, the "cleared" sign floats, the tip's mission guy can run, and the black
        // particles stay on the screen
        HudManager hud = gm.hudManager;
        hud.arrowHintGo.AddComponent<AlphaSmoothStep>().spriteRenderer = hud.arrowHintGo.GetComponent<SpriteRenderer>();
        LevitatorController levitator = hud.clearedSpriteRenderer.gameObject.AddComponent<LevitatorController>();
        levitator.increaseYPosition = 3f;
        levitator.speedMultiple = 0.5f;
        RgAnimatorController missionGuy = hud.tipMissionGuyIconSr.gameObject.AddComponent<RgAnimatorController>();
        missionGuy.sr = hud.tipMissionGuyIconSr;
        missionGuy.animator = missionGuy.gameObject.AddComponent<Animator>();
        gm.particleSystemBlack.gameObject.AddComponent<ObjectPursuer>().objectToPursue = camera;

        // the home room's locks of the next room wobble when the player points at them or opens them (they rest until then)
        foreach (int i in new[] { 0, 2 })
        {
            gm.homeRoomManager.lockSrs[i].gameObject.AddComponent<JellyAnimationController>().jellyProgress = -1f;
        }
    }
}
