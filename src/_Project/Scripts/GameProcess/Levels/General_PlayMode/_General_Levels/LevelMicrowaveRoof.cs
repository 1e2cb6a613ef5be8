/*
 * Prompts the player to switch tools. While washing with any tool other than the leaf blower, a
 * timer runs and a hint names the wheel or shoulder button; selecting the leaf blower during
 * washing hides it. Each shown hint adds a second to the next delay.
 */
using UnityEngine;

public class LevelMicrowaveRoof : MonoBehaviour
{

    private float lmbWashingTimer;
    private int attempt;
    private bool isTipDisplayed;

    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelMicrowaveRoofStart;
        OnLevelMicrowaveRoofStart();
    }

    private void Update()
    {
        // The timer pauses while the hint is showing.
        if (!isTipDisplayed && GameManager.lm.currentLevelStatusType == LevelStatusType.RoomWashing && ToolTypes.tool != ToolTypes.ToolType.LeafBlowingTool)
        {
            lmbWashingTimer += Time.deltaTime;
        }

        // The delay is 0.5 s plus one second per earlier hint: 0.5, 1.5, 2.5.
        if (lmbWashingTimer > 0.5f + attempt)
        {
            lmbWashingTimer = 0;
            attempt++;

            // Gamepad mode names the PlayStation or Xbox shoulder button; otherwise the translated
            // mouse wheel text is used.
            string wheel_or_bumper = RG.input.IsGamepadMode() ? (RG.input.IsGamepadPS() ? "R1" : "RB") : RG.Trns("ui.mouse.wheel");

            GameManager.hud.ShowTips(RG.Trns("hint.right_tool", wheel_or_bumper), 2, 4f);
            isTipDisplayed = true;
        }

        if (GameManager.lm.currentLevelStatusType == LevelStatusType.RoomWashing && ToolTypes.tool == ToolTypes.ToolType.LeafBlowingTool)
        {
            // Runs on each frame the leaf blower is held during washing, not just once.
            GameManager.hud.HideTips();
            isTipDisplayed = false;
        }
    }

    private void OnLevelMicrowaveRoofStart()
    {
        if (gameObject.activeInHierarchy)
        {
            lmbWashingTimer = 0;
            attempt = 0;
            isTipDisplayed = false;
        }
    }
}
