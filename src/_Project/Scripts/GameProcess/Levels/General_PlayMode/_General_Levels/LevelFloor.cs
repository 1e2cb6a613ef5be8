/*
 * Runs a two-step hint sequence driven by countOfRiceInGarbageBag. Once the count has stayed at
 * 100 or more long enough, an arrow points at one spot. When the count reads -1, the first hint
 * closes and, after a delay, a second arrow points elsewhere. Any other count closes the second
 * hint, and once that has happened, both delays become 12.5 seconds.
 */
using UnityEngine;

public class LevelFloor : MonoBehaviour
{

    private LeafManager leafManager => RG.gm.levelManager.leafManager;

    private float fullBagTimer;
    private float bagToBinTimer;
    private bool isTipDisplayed;
    private bool isTip2Displayed;
    private bool secondDisplaying;

    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelFloorStart;
        OnLevelFloorStart();
    }

    private void Update()
    {
        if (leafManager.countOfRiceInGarbageBag >= 100)
        {
            fullBagTimer += Time.deltaTime;

            // The first delay is 7.5 s, or 12.5 s once secondDisplaying is set.
            if (fullBagTimer > (secondDisplaying ? 12.5f : 7.5f) && !isTipDisplayed)
            {
                isTipDisplayed = true;
                RG.gm.hudManager.ShowTips(RG.Trns("hint.take.a.look"), 2, 4);
                RG.gm.hudManager.ShowArrowHint(new Vector2(-187, 267), 0);
            }
        }
        else if (leafManager.countOfRiceInGarbageBag == -1)
        {
            // Closing the first hint resets its timer so it can fire again if the count rises to
            // 100 later.
            if (isTipDisplayed)
            {
                RG.gm.hudManager.HideTips();
                fullBagTimer = 0;
                isTipDisplayed = false;
            }
            // bagToBinTimer is not reset when the count leaves -1 without the second hint having
            // shown, so time spent at -1 adds up across visits.
            bagToBinTimer += Time.deltaTime;

            if (bagToBinTimer > (secondDisplaying ? 12.5f : 5f) && !isTip2Displayed)
            {
                isTip2Displayed = true;
                RG.gm.hudManager.ShowTips(RG.Trns("hint.take.a.look"), 2, 4);
                RG.gm.hudManager.ShowArrowHint(new Vector2(-352, 207), -90);
            }
        }
        else
        {
            if (isTip2Displayed)
            {
                RG.gm.hudManager.HideTips();
                bagToBinTimer = 0;
                isTip2Displayed = false;
                // Marks that the second hint has run its course, which lengthens both later
                // delays.
                secondDisplaying = true;
            }
        }
    }

    private void OnLevelFloorStart()
    {
        if (gameObject.activeInHierarchy)
        {
            // Clears all timers and flags so a restarted level repeats the sequence from the short
            // delays.
            fullBagTimer = 0;
            bagToBinTimer = 0f;
            secondDisplaying = false;
            isTipDisplayed = false;
            isTip2Displayed = false;
        }
    }
}
