/*
 * Blocks cleaning of the first entry in itemsToClean whenever the character fails any of three
 * diagonal line tests. If the player keeps the cursor over a fixed ellipse during room washing
 * while blocked, it shows a hint and an arrow. Start subscribes the reset to the level-start event
 * and also calls it once, so timers are fresh on first load and on each restart.
 */
using UnityEngine;

public class LevelCatBowl : MonoBehaviour
{

    public float wallThreshold1;
    public float wallThreshold2;
    public float wallThreshold3;

    private float washingBowlTimer;
    private float washingBowlTimerMax;
    private bool isTipDisplayed;

    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelCatBowlStart;
        OnLevelCatBowlStart();
    }
    
    private void Update()
    {
        Vector3 p = GameManager.character.transform.position;
        // Each test compares y with a line of slope ±0.5; e.g. wallThreshold1 = 10 at x = 4 needs
        // y > 12 to pass.
        bool isInTop = p.y > wallThreshold1 + p.x * 0.5f;
        bool isInLeft = p.y > wallThreshold2 - p.x * 0.5f;
        bool isInGarage = p.y < wallThreshold3 + p.x * 0.5f;
        // True when any one test fails, so it means the character is outside the region bounded by
        // all three lines; it both locks painting and gates the hint.
        bool isInside = !isInTop || !isInLeft || !isInGarage;

        RG.gm.levelManager.itemsToClean[0].shaderBuffer.isLocked = isInside;
        RG.gm.levelManager.itemsToClean[0].shaderBufferAdd.isLocked = isInside;

        Vector2 bowlPos = new Vector2(22, 27);
        Vector2 cursorPos = RG.gm.cursorController.transform.position;
        // Ellipse test centred at (22, 27) with half-width 27 and half-height 18; e.g. a cursor at
        // (49, 27) gives difX = 1, difY = 0, sum 1, which still counts as inside.
        float difX = (cursorPos.x - bowlPos.x) / 27;
        float difY = (cursorPos.y - bowlPos.y) / 18;
        bool isCursorInBowl = difX * difX + difY * difY <= 1;

        if (!isTipDisplayed && isInside && isCursorInBowl && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing && !RG.gm.levelManager.itemsToClean[0].isCleaned)
        {
            washingBowlTimer += Time.deltaTime;

            if (washingBowlTimer > washingBowlTimerMax)
            {
                RG.gm.hudManager.ShowTips(RG.Trns("hint.take.a.look"), 0, 7);
                RG.gm.hudManager.ShowArrowHint(new Vector2(111, 6), -136.4f);

                isTipDisplayed = true;
                washingBowlTimer = 0;
                // Each hint makes the next one need 1.5 s more of hovering: 3, then 4.5, then 6.
                washingBowlTimerMax += 1.5f;
            }
        }

        if (isTipDisplayed)
        {
            // Closes the hint once the item is cleaned, or when the character is back inside the
            // allowed region with the cursor over the ellipse during washing.
            if (RG.gm.levelManager.itemsToClean[0].isCleaned || (!isInside && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing & isCursorInBowl))
            {
                RG.gm.hudManager.HideTips();
                isTipDisplayed = false;
            }
        }
    }

    private void OnLevelCatBowlStart()
    {
        // The handler runs on every level start; this guard limits the reset to when this object
        // is active in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            washingBowlTimer = 0;
            washingBowlTimerMax = 3;
            isTipDisplayed = false;
        }
    }
}
