/*
 * On each level start it re-inits the wobbly stalks and, 0.2 s later, hides ten items starting at
 * itemsToClean[2]. Once item 1 is less than half dirty, the stalks appear once. DropMeatballStart
 * flies a new sprite in an arc from a start point to item index + 2 and then shows that item, so
 * each drop reveals one hidden item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelGroundBeef : MonoBehaviour
{

    public List<WobblyStalk> stalks;

    [SerializeField] private int stateOfBeef;
    [SerializeField] private float checkTimer;
    
    private void Start()
    {
        GameManager.lm.onLevelStartAction += OnLevelGroundBeefStart;
        OnLevelGroundBeefStart();
    }

    private void Update()
    {
        // State 0 waits for item 1 to be cleaned below half; state 1 does nothing further.
        if (stateOfBeef == 0)
        {
            checkTimer += Time.deltaTime;

            // checkTimer starts at -1, so checks begin about 2 s after level start, then run every
            // frame until the threshold is met.
            if (checkTimer > 1)
            {
                if (RG.gm.levelManager.itemsToClean[1].UpdateAndGetDirtyPercentage(false) < 0.5f)
                {
                    stateOfBeef = 1; stalks.ForEach(s => s.WobblyAppearing()); checkTimer = 0;
                }
            }
        }
    }

    public void DropMeatballStart(Sprite sprite, int index, Vector3 startPosition)
    {
        StartCoroutine(DropMeatballProcess(sprite, index, startPosition));
    }

    private IEnumerator DropMeatballProcess(Sprite sprite, int index, Vector3 startPosition)
    {
        GameObject newMeatball = new GameObject("Meatball_" + index);
        newMeatball.transform.SetParent(transform);
        SpriteRenderer sr = newMeatball.AddComponent<SpriteRenderer>();
        sr.sprite = sprite;
        // A sorting order of 1000 draws it in front of renderers on the same layer with lower
        // order.
        sr.sortingOrder = 1000;
        sr.transform.position = startPosition;

        // Item index + 2 must exist in itemsToClean.
        Vector3 endPosition = RG.gm.levelManager.itemsToClean[index + 2].gameObject.transform.position;
        float arcHeight = 9f;
        float timerOut = 0;

        while (timerOut < 1)
        {
            // The flight lasts about a third of a second.
            timerOut += Time.deltaTime * 3;

            Vector3 linear = Vector3.Lerp(startPosition, endPosition, timerOut);
            // sin(pi t) * 9 is 0 at both ends and peaks 9 units above the straight path at t =
            // 0.5.
            float arc = Mathf.Sin(timerOut * Mathf.PI) * arcHeight;

            newMeatball.transform.position = new Vector3(linear.x, linear.y + arc, linear.z);
            yield return null;
        }
        RG.gm.levelManager.itemsToClean[index + 2].gameObject.SetActive(true);

        // The temporary sprite is destroyed right after the item it flew to is shown.
        Destroy(newMeatball);
    }

    private void OnLevelGroundBeefStart()
    {
        if (gameObject.activeInHierarchy)
        {
            stalks.ForEach(s => s.InitWobblyStalk());

            StartCoroutine(SetItems());

            stateOfBeef = 0;
            // -1 rather than 0 adds one second before the first dirtiness check.
            checkTimer = -1;
        }
    }

    private IEnumerator SetItems()
    {
        List<ItemToClean> items = RG.gm.levelManager.itemsToClean;

        yield return new WaitForSeconds(0.2f);

        // Needs at least 12 entries in itemsToClean; indexes 2 to 11 are the ones
        // DropMeatballProcess later shows.
        for (int i = 0; i < 10; i++) items[i + 2].gameObject.SetActive(false);
    }
}
