/*
 * Runs the intro door tutorial as an integer state machine. States 0–5 show timed control tips,
 * and state 2 waits for time actually spent washing. As soon as the door item is cleaned, the
 * machine jumps to state 21. From there it opens the door animation, waits for the player to cross
 * a diagonal finish line, and then ends the level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class IntroDoorScene : MonoBehaviour {

    public Animator doorAnimator;
    public ItemToClean doorItemToCleanGo;
    public GameObject doorEdges;
    public float finishLine;
    
    /// <summary>
    /// -1 until the intro level starts. Values 0–5 are the tips and 21–23 are the ending, where 23
    /// means the level has already been ended.
    /// </summary>
    public int stateIntroDoorLevel = -1;
    private float timer;
    private float pressureTimer;

    private void Start() {
        GameManager.lm.onLevelStartAction += OnLevelIntroDoorStart;
        OnLevelIntroDoorStart();
    }

    private void OnLevelIntroDoorStart() {
        if (RG.gm.currentLevelType == LevelType.IntroDoor) {
            doorAnimator.SetTrigger("close");
            doorAnimator.gameObject.SetActive(false);
            // The level manager's first cleanable item is taken as the door.
            doorItemToCleanGo = GameManager.instance.levelManager.itemsToClean[0];
            stateIntroDoorLevel = 0;
            timer = 0;
            pressureTimer = 0;
            doorEdges.SetActive(true);
            StartCoroutine(WaitAndHideUi());
        }
    }

    /// <summary>
    /// Hides the money and tool UI after a 0.01 s delay instead of in the same frame as the level
    /// start.
    /// </summary>
    private IEnumerator WaitAndHideUi() {
        yield return new WaitForSeconds(0.01f);
        RG.gm.hudManager.HideUiMoneyAndTool();
    }

    private void Update() {
        timer += Time.deltaTime;
        // The control labels are rebuilt every frame, so they follow switches between gamepad and
        // keyboard. LMB becomes a PlayStation or Xbox sprite tag, or the localized mouse text.
        string tipGamepad = RG.input.IsGamepadMode()
            ? RG.Trns("ui.gamepad.ls")
            : RG.Trns("ui.keyboard.wasd");
        
        var mouseLMB = RG.Trns("ui.mouse.lmb");
        var PSIcon = "<sprite=10>";
        var XBIcon = "<sprite=8>";
        var LMB = RG.input.IsGamepadMode()
            ? RG.input.IsGamepadPS()
                ? PSIcon
                : XBIcon
            : mouseLMB;
        
        if (stateIntroDoorLevel == 0 && timer > 2.1f) {
            RG.gm.hudManager.ShowTips(LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "hint.tutorial.clean_door"), 2);
            stateIntroDoorLevel = 1;
            timer = 0;
        } else if (stateIntroDoorLevel == 1 && timer > 6.5f) {
            RG.gm.hudManager.ShowTips(RG.Trns("hint.tutorial.wasd", tipGamepad, LMB), 2);
            stateIntroDoorLevel = 2;
            timer = 0;
        } else if (stateIntroDoorLevel == 2) {
            // Only time spent washing counts toward the 3.5 s.
            if (RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing) {
                pressureTimer += Time.deltaTime;
            }
            if (pressureTimer > 3.5f) {
                RG.gm.hudManager.ShowTips(RG.Trns("hint.tutorial.entire_door"), 2);
                stateIntroDoorLevel = 3;
                timer = 0;
            }
        } else if (stateIntroDoorLevel == 3 && timer > 5f) {
            RG.gm.hudManager.HideTips();
            stateIntroDoorLevel = 4;
            timer = 0;
        } else if (stateIntroDoorLevel == 4 && timer > 8f) {
            RG.gm.hudManager.ShowTips(RG.Trns("hint.tutorial.you_can")+" "+RG.Trns("hint.tutorial.wasd", tipGamepad, LMB), 2);
            stateIntroDoorLevel = 5;
        }

        // Cleaning the door skips any remaining tips from any state below 6.
        if (stateIntroDoorLevel < 6 && doorItemToCleanGo.isCleaned) {
            stateIntroDoorLevel = 21;
            timer = 0;
        } else if (stateIntroDoorLevel == 21) {
            // The timer is also advanced at the top of Update, so in this state it grows at double
            // speed and passes 0.998 after about 0.5 s.
            timer += Time.deltaTime;
            if (timer > 0.998f) {
                stateIntroDoorLevel = 22;
                doorAnimator.gameObject.SetActive(true);
                doorAnimator.SetTrigger("open");
                doorItemToCleanGo.gameObject.SetActive(false);
                doorEdges.SetActive(false);
                RG.gm.hudManager.ShowTips(RG.Trns("hint.tutorial.nice_work"), 0, 6);
            }
        } else if (stateIntroDoorLevel == 22) {
            Vector3 playerPos = GameManager.character.transform.position;
            // The same diagonal test used for walls. Moving to 23 ensures the level is ended only
            // once.
            if (playerPos.y > finishLine - playerPos.x * 0.5f) {
                GameManager.instance.levelManager.EndLevelAndGoToHomeRoom();
                stateIntroDoorLevel = 23;
                RG.achievements.CheckLevelAchievements();
            }
        }
    }
}
