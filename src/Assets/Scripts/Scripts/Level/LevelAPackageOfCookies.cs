/*
 * Each frame, hides the wall object while the character is inside a region bounded by three
 * diagonal lines, and shows it again outside. During washing it also pushes the player toward the
 * pickaxe or axe. Time spent washing with any other tool builds up, and passing 0.5 + attempt
 * seconds shows a tip, so tips come after 0.5, 1.5, 2.5 s and so on. Selecting one of those two
 * tools hides the tip.
 */
using UnityEngine;

public class LevelAPackageOfCookies : MonoBehaviour {

    public float wallThreshold1;
    public float wallThreshold2;
    public float wallThreshold3;
    
    public GameObject wallObject;

    private float lmbWashingTimer;
    private int attempt;
    private bool isTipDisplayed = false;

    private void Start() {
        RG.gm.levelManager.onLevelStartAction += OnLevelAPackageOfCookiesStart;
        OnLevelAPackageOfCookiesStart();
    }

    private void Update() {
        Vector3 characterPos = GameManager.character.transform.position;
        bool isAboveWall1 = characterPos.y > wallThreshold1 + characterPos.x * 0.5f;
        bool isAboveWall2 = characterPos.y > wallThreshold2 - characterPos.x * 0.5f;
        bool isBelowWall3 = characterPos.y < wallThreshold3 - characterPos.x * 0.5f;

        if (isAboveWall1 && isAboveWall2 && isBelowWall3 && wallObject.activeSelf) {
            wallObject.SetActive(false);
        } else if (!(isAboveWall1 && isAboveWall2 && isBelowWall3)) {
            if (!wallObject.activeSelf) {
                wallObject.SetActive(true);
            }
        }

        // --- ПОДСКАЗКА, ЕСЛИ МОЮТ НЕ КИРКОЙ И НЕ ТОПОРОМ
        if (!isTipDisplayed && GameManager.lm.currentLevelStatusType == LevelStatusType.RoomWashing) {
            // The timer stops while a tip is shown, and resumes only after the right tool clears
            // isTipDisplayed.
            if (ToolTypes.tool != ToolTypes.ToolType.Pickaxe && ToolTypes.tool != ToolTypes.ToolType.Axe) {
                lmbWashingTimer += Time.deltaTime;
            }
        }

        if (lmbWashingTimer > 0.5f + attempt) {
            lmbWashingTimer = 0f;
            attempt++;
            // The tool-switch label is R1 or RB on a gamepad, or the localized mouse wheel text.
            string tipGamepad = RG.input.IsGamepadMode()
                ? RG.input.IsGamepadPS()
                    ? "R1"
                    : "RB"
                : RG.Trns("ui.mouse.wheel");
            
            GameManager.hud.ShowTips(RG.Trns("hint.right_tool", tipGamepad), 2);
            isTipDisplayed = true;
        }

        // --- Прячем подсказку, если выбрана кирка или топор
        if (GameManager.lm.currentLevelStatusType == LevelStatusType.RoomWashing) {
            ToolTypes.ToolType currTool = ToolTypes.tool;
            if (currTool == ToolTypes.ToolType.Pickaxe || currTool == ToolTypes.ToolType.Axe) {
                // Called every frame while a pickaxe or axe is selected during washing, not only
                // on the change.
                GameManager.hud.HideTips();
                isTipDisplayed = false;
            }
        }
    }
    
    private void OnLevelAPackageOfCookiesStart() {
        if (gameObject.activeInHierarchy) {
            lmbWashingTimer = 0f;
            attempt = 0;
            isTipDisplayed = false;
        }
    }
}
