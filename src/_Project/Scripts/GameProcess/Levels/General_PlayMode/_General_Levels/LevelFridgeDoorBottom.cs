/*
 * Accumulates time while the main spray is used during washing with the aim point past a diagonal
 * line, and periodically shows a hint naming the platform's button. Each shown hint adds one
 * second to the next delay, each cleaned item adds two, and hints stop once more than 7 such items
 * are cleaned. Counters reset only through the level-start event.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelFridgeDoorBottom : MonoBehaviour
{

    public float lmbTimerOverTheLine;
    public int attempt;

    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelFridgeDoorStart;
    }

    private void OnLevelFridgeDoorStart()
    {
        if (gameObject.activeInHierarchy)
        {
            attempt = 0;
            lmbTimerOverTheLine = 0;
        }
    }

    private void Update()
    {
        // left click if it is over that line
        Vector3 aimPosition = GameManager.aimPosition;
        LevelManager lm = GameManager.lm;

        // Aim must be right of x = -132 and above the line y = 20 + 0.5x.
        if (aimPosition.x > -132 && aimPosition.y > 20 + aimPosition.x * 0.5f && lm.sprayController.isMainSpray && lm.currentLevelStatusType == LevelStatusType.RoomWashing)
        {
            lmbTimerOverTheLine += Time.deltaTime;
        }

        // Copies itemsToClean, drops its last two entries and keeps the cleaned ones; the list
        // needs at least two entries.
        List<ItemToClean> itemsForRmb = new List<ItemToClean>(GameManager.lm.itemsToClean);
        itemsForRmb.RemoveAt(itemsForRmb.Count - 1);
        itemsForRmb.RemoveAt(itemsForRmb.Count - 1);
        itemsForRmb = itemsForRmb.FindAll(itc => itc.isCleaned);
        
        // E.g. with attempt 1 and 3 cleaned items, the timer must pass 0.5 + 1 + 6 = 7.5 s.
        if (itemsForRmb.Count <= 7 && lmbTimerOverTheLine > 0.5f + attempt + itemsForRmb.Count * 2)
        {
            lmbTimerOverTheLine = 0;
            attempt++;

            string psIcon = "<sprite=11>";
            string xbIcon = "<sprite=9>";
            // Gamepad mode picks the PlayStation or Xbox sprite tag; otherwise the translated
            // mouse button name is used.
            string button = RG.input.IsGamepadMode() ? RG.input.IsGamepadPS() ? psIcon : xbIcon : RG.Trns("ui.mouse.rmb");

            GameManager.hud.ShowTips(RG.Trns("hint.rmb_special", button), 1, 2f);
        }
    }
}
