/*
 * Simulates a pile of rice sprites (the LeafController objects) and counts them as they are
 * cleared, running everything from Update. Each frame tints every leaf's highlight by the level's
 * mold value. Every 0.1 s, leaves in the same cell of an 8x8 grid over their bounding box push
 * apart. On the other frames, leaves that left the floor borders, or landed on the garbage bag on
 * garbage levels, are removed. On garbage levels, countOfRiceInGarbageBag also drives the bag
 * cycle: it fills from 0 to 100, is picked up (-1), and is thrown into the drop zone, which
 * restarts the count. OnStartNewLevel must run first, since it builds the list and borders that
 * Update reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class LeafManager : MonoBehaviour
{
    [SerializeField]
    private bool isGarbageCollectLevel;

    public List<Sprite> leafRiceSprites;

    public List<LeafController> leafControllers;

    public float leafGravity = 9.81f;
    
    /// <summary>
    /// Each border is a segment stored as (x1, y1, x2, y2); Update tests which side of it a leaf
    /// lies on.
    /// </summary>
    public Vector4 borderUpRight;
    public Vector4 borderUpLeft;
    public Vector4 borderDownRight;
    public Vector4 borderDownLeft;

    public ObjectPool leafObjectPool;

    /// <summary>
    /// 0 to 99 means the bag is filling, 100 means it is full and waiting to be picked up, and -1
    /// means the character is carrying it.
    /// </summary>
    public int countOfRiceInGarbageBag = 0;

    public SpriteRenderer garbageBagSr;

    public List<Sprite> garbageBagSprites;
    
    public SpriteRenderer flyingGarbageBag;

    public Vector3 startFlyingBagOffset;
    public float flyingBagSpeed;

    /// <summary>
    /// Update adds 1 to y when a bag fills and 1 to x when a carried bag is thrown into the drop
    /// zone.
    /// </summary>
    public Vector2 countOfBagsOnLevelAndDone;
    
    public Vector3 highlightTestValues;
    
    /// <summary>
    /// The grid has countOfSectors squared cells, 64 by default.
    /// </summary>
    private int countOfSectors = 8;
    
    public int leafClearedCount = 0;
    
    private float timerToCheckSectors;

    /// <summary>
    /// -1 means no bag is flying; values from 0 up to 1 are the flight progress. Update compares it
    /// with -1 exactly, so it must be reset to exactly -1.
    /// </summary>
    private float isBagFlyingTimer = -1;
    private Vector3 startBagPosition;
    private Vector3 endBagPosition;



    private Color levelLeafColor;
    
    private void Update()
    {
        if (isGarbageCollectLevel)
        {
            if (isBagFlyingTimer != -1)
            {
                // flyingBagSpeed scales progress, so one flight takes 1 / flyingBagSpeed seconds.
                // The bag turns 180 degrees over the flight. It rises 15 * t^0.45 above the
                // straight line, for example about 11 at t = 0.5, and is 15 above endBagPosition
                // when it ends.
                isBagFlyingTimer += Time.deltaTime * flyingBagSpeed;
                Transform bagTransform = flyingGarbageBag.gameObject.transform;
                bagTransform.eulerAngles = new Vector3(0, 0, isBagFlyingTimer * 180);
                bagTransform.position = Vector3.Lerp(startBagPosition, endBagPosition, isBagFlyingTimer);
                bagTransform.position += Vector3.up * 15f * Mathf.Pow(isBagFlyingTimer, 0.45f);
                
                if (isBagFlyingTimer >= 1f)
                {
                    isBagFlyingTimer = -1;
                    flyingGarbageBag.gameObject.SetActive(false);
                }
            }

            // A full bag can be picked up only when the cursor is inside the 18-by-18 box around
            // the bag and the character is within 45 units of it.
            if (countOfRiceInGarbageBag == 100)
            {
                Vector2 cursorPos = GameManager.instance.cursor.transform.position;
                Vector2 bagPos = garbageBagSr.gameObject.transform.position;
                Vector2 charPos = GameManager.character.transform.position;
                if (cursorPos.x > bagPos.x - 9f && cursorPos.x < bagPos.x + 9f && cursorPos.y > bagPos.y - 9f && cursorPos.y < bagPos.y + 9f)
                {
                    GameManager.lm.cursorController.cursorView.SetPointSprite();
                    bool canTake = (charPos - bagPos).magnitude < 45f;
                    // A fully transparent cursor keeps its color; otherwise it turns white when
                    // the action is possible and gray when it is not.
                    if (GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color != Color.clear)
                    {
                        GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color = canTake ? Color.white : Color.gray;
                    }
                    if (canTake && RG.input.GetButtonDown(RgInputManager.GameButtonType.Action))
                    {
                        GameManager.character.GetGarbageBag();
                        // Moves the bag into the carried state, so it stops collecting rice until
                        // it is thrown.
                        countOfRiceInGarbageBag = -1;
                        garbageBagSr.sprite = garbageBagSprites[0];
                        RG.sound.PlaySound(SoundTypes.SoundType.GetBag, 1);
                        GameManager.lm.cursorController.cursorView.SetDefaultSprite();
                    }
                }
                else
                {
                    if (!GameManager.lm.cursorController.cursorView.IsTakeSprite())
                    {
                        GameManager.lm.cursorController.cursorView.SetDefaultSprite();
                    }
                }
            }
            else if (countOfRiceInGarbageBag == -1)
            {
                Vector2 cursorPos = GameManager.instance.cursor.transform.position;
                Vector2 charPos = GameManager.character.transform.position;
                // The drop zone is above the line y = 370 + 0.5x and left of x = -358. For
                // example, at x = -400 the cursor must be above y = 170. The character must also
                // stand within 45 units of (-376, 200).
                if (cursorPos.y > 370f + cursorPos.x * 0.5f && cursorPos.x < -358)
                {
                    GameManager.lm.cursorController.cursorView.SetPointSprite();
                    bool canTake = (charPos - new Vector2(-376f, 200)).magnitude < 45f;
                    if (GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color != Color.clear)
                    {
                        GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color = canTake ? Color.white : Color.gray;
                    }
                    if (canTake && RG.input.GetButtonDown(RgInputManager.GameButtonType.Action))
                    {
                        GameManager.character.RemoveGarbageBag();
                        GameManager.lm.isSprayLockedForTheUpdates = 1;
                        // Resetting the count to 0 lets the bag collect rice again, and the sprite
                        // goes back to the empty one set at pickup.
                        countOfRiceInGarbageBag = 0;
                        countOfBagsOnLevelAndDone.x++;
                        RG.gm.hudManager.UpdateHudInfo();
                        RunFlyingBag();
                        RG.sound.PlaySound(SoundTypes.SoundType.ThrowBag, 1);
                        GameManager.lm.cursorController.cursorView.SetDefaultSprite();
                    }
                }
                else
                {
                    if (!GameManager.lm.cursorController.cursorView.IsTakeSprite())
                    {
                        GameManager.lm.cursorController.cursorView.SetDefaultSprite();
                    }
                }
            }
        }
        


        if (leafControllers.Count > 0)
        {
            float mold = RG.gm.levelManager.highlightMoldValue;
            // The color keeps red and blue at 1. Green is highlightTestValues.y minus (1 - mold) *
            // z, and alpha is mold raised to the power x. For example, mold = 1 gives green = y
            // and alpha = 1.
            Color highlightColor = new Color(1, highlightTestValues.y - (1 - mold) * highlightTestValues.z, 1, Mathf.Pow(mold, highlightTestValues.x));
            
            leafControllers.ForEach(delegate(LeafController leaf)
            {
                leaf.srHighlight.color = highlightColor;
            });


            timerToCheckSectors += Time.deltaTime;
            // The separation pass and the removal pass never run in the same frame. Removal runs
            // on every frame without a separation pass, including every frame when only one leaf
            // is left.
            if (leafControllers.Count > 1 && timerToCheckSectors > 0.1f)
            {
                timerToCheckSectors = 0;
                float xMin = float.MaxValue;
                float yMin = float.MaxValue;
                float xMax = float.MinValue;
                float yMax = float.MinValue;
                
                leafControllers.ForEach(delegate(LeafController leaf)
                {
                    // This flag is cleared for every leaf before the pairs are checked, so each
                    // leaf can be pushed as the second member of a pair again in this pass.
                    leaf.isVelocityApplied = false;
                    xMin = Mathf.Min(leaf.pos.x, xMin);
                    yMin = Mathf.Min(leaf.pos.y, yMin);
                    xMax = Mathf.Max(leaf.pos.x, xMax);
                    yMax = Mathf.Max(leaf.pos.y, yMax);
                    // A leaf moving faster than about 2.83 units per second (sqrMagnitude > 8) has
                    // an 80% chance per pass to get a new random sprite.
                    if (leaf.velocity.sqrMagnitude > 8f && Random.Range(0f, 1f) < 0.8f)
                    {
                        leaf.sr.sprite = Helper.GetRandomElementFromList(leafRiceSprites);
                    }
                    
                });
                // If all leaves share an x or a y, the cell size would divide by zero, so the pass
                // skips the push step.
                if (xMax != xMin && yMax != yMin)
                {
                    List<List<LeafController>> listsBySectors = new List<List<LeafController>>();
                    for (int i = 0 ; i < countOfSectors * countOfSectors; i++)
                    {
                        listsBySectors.Add(new List<LeafController>());
                    }

                    leafControllers.ForEach(delegate(LeafController leaf)
                    {
                        // The cell index is the offset scaled to 0 to 8 and floored. For example,
                        // with xMin = 0 and xMax = 16, x = 5 gives column 2. A leaf exactly at
                        // xMax would get column 8, so it is clamped to 7.
                        int column = Mathf.FloorToInt((leaf.pos.x - xMin) / (xMax - xMin) * countOfSectors);
                        column = Mathf.Min(countOfSectors - 1, column);
                        int row = Mathf.FloorToInt((leaf.pos.y - yMin) / (yMax - yMin) * countOfSectors);
                        row = Mathf.Min(countOfSectors - 1, row);
                        listsBySectors[column + row * countOfSectors].Add(leaf);
                    });

                    // Only leaves in the same cell are compared, so two leaves on either side of a
                    // cell edge never push each other.
                    listsBySectors.ForEach(delegate(List<LeafController> sector)
                    {
                        for (int i = 0; i < sector.Count; i++)
                        {
                            LeafController leaf1 = sector[i];
                            for (int j = i + 1; j < sector.Count; j++)
                            {
                                LeafController leaf2 = sector[j];
                                // The second leaf is skipped if it was already pushed in this
                                // pass, or if more than 2 seconds have passed since its last
                                // impulse.
                                if (!leaf2.isVelocityApplied && leaf2.timerAfterImpulse <= 2f)
                                {
                                    // The per-axis check rejects far pairs cheaply; the exact test
                                    // below keeps only pairs closer than 1 unit.
                                    if(Mathf.Abs(leaf1.pos.x - leaf2.pos.x) > 1f || Mathf.Abs(leaf1.pos.y - leaf2.pos.y) > 1f)
                                        continue;
                                    Vector2 offsetBetweenLeafs = leaf1.pos - leaf2.pos;
                                    if (offsetBetweenLeafs.sqrMagnitude < 1)
                                    {
                                        // Leaf1 gets half a unit of velocity away from leaf2, plus
                                        // a shared random jitter of up to 0.35, and leaf2 gets the
                                        // exact opposite.
                                        Vector2 deltaVelocity = offsetBetweenLeafs.normalized * 0.5f;
                                        Vector2 randomOffset = Random.insideUnitCircle * 0.35f;
                                        leaf1.velocity += deltaVelocity + randomOffset;
                                        leaf2.velocity -= deltaVelocity + randomOffset;
                                        leaf2.isVelocityApplied = true;
                                    }
                                }
                            }
                        }
                    });
                }
            }
            else
            {
                List<LeafController> leafsToDelete = new List<LeafController>();
                leafControllers.ForEach(delegate(LeafController leaf)
                {
                    Vector2 leafPos = leaf.transform.position;
                    if (isGarbageCollectLevel)
                    {
                        // Rice counts as collected only while the bag is on the floor and not yet
                        // full, when the leaf's transform lies within 9 units of the bag on both
                        // axes.
                        if (countOfRiceInGarbageBag != -1 && countOfRiceInGarbageBag < 100)
                        {
                            Vector2 bagPos = garbageBagSr.gameObject.transform.position;
                            if (leafPos.x > bagPos.x - 9f && leafPos.x < bagPos.x + 9f && leafPos.y > bagPos.y - 9f && leafPos.y < bagPos.y + 9f)
                            {
                                
                                leafsToDelete.Add(leaf);
                            }
                        }
                    }
                    else
                    {
                        // The test uses the 2D cross product (B - A) x (P - A) for each segment. A
                        // positive value for either upper segment puts the point on one side and
                        // marks rightFail; a negative value for either lower segment marks
                        // leftFail.
                        bool rightFail = (borderUpRight.z - borderUpRight.x) * (leafPos.y - borderUpRight.y) - (borderUpRight.w - borderUpRight.y) * (leafPos.x - borderUpRight.x) > 0 || (borderUpLeft.z - borderUpLeft.x) * (leafPos.y - borderUpLeft.y) - (borderUpLeft.w - borderUpLeft.y) * (leafPos.x - borderUpLeft.x) > 0;
                        bool leftFail = (borderDownRight.z - borderDownRight.x) * (leafPos.y - borderDownRight.y) - (borderDownRight.w - borderDownRight.y) * (leafPos.x - borderDownRight.x) < 0 || (borderDownLeft.z - borderDownLeft.x) * (leafPos.y - borderDownLeft.y) - (borderDownLeft.w - borderDownLeft.y) * (leafPos.x - borderDownLeft.x) < 0;
                        
                        if (rightFail || leftFail)
                        {
                            leaf.OutOfFloor(rightFail ? -45 : (int?)null);
                            leafsToDelete.Add(leaf);
                        }
                    }
                });
                leafsToDelete.ForEach(delegate(LeafController leaf)
                {
                    if (isGarbageCollectLevel)
                    {
                        // When the bag reaches 100 partway through this list, the remaining leaves
                        // in it stay in leafControllers and are checked again on a later frame.
                        if (countOfRiceInGarbageBag < 100)
                        {
                            countOfRiceInGarbageBag++;
                            leaf.OutOfFloor(-450);
                            leafControllers.Remove(leaf);
                            leafClearedCount++;
                            RG.sound.PlaySound(SoundTypes.SoundType.RiceToBag, 1);
                            // The bag sprite changes at 7, 50 and 100 grains, using indices 1 to
                            // 3, so garbageBagSprites needs at least four entries.
                            if (countOfRiceInGarbageBag == 7)
                            {
                                garbageBagSr.sprite = garbageBagSprites[1];
                            }
                            if (countOfRiceInGarbageBag == 50)
                            {
                                garbageBagSr.sprite = garbageBagSprites[2];
                            }
                            if (countOfRiceInGarbageBag == 100)
                            {
                                garbageBagSr.sprite = garbageBagSprites[3];
                                countOfBagsOnLevelAndDone.y++;
                                RG.gm.hudManager.UpdateHudInfo();
                                RG.sound.PlaySound(SoundTypes.SoundType.GarageDoorEnd1, 1);
                            }
                        }
                    }
                    else
                    {
                        leafControllers.Remove(leaf);
                        leafClearedCount++;
                    }
                });

                if (leafsToDelete.Count > 0)
                {
                    GameManager.instance.hudManager.UpdateHudInfo();
                }
            }
        }
    }

    /// <summary>
    /// Skips filling by handing the character a bag straight away and putting it in the carried
    /// state.
    /// </summary>
    public void DebugLeafManager()
    {
        
        if (isGarbageCollectLevel)
        {
            GameManager.character.GetGarbageBag();
            countOfRiceInGarbageBag = -1;
        }
    }

    public void OnStartNewLevel()
    {
        // Previous leaves are deactivated rather than destroyed, and the list is then replaced
        // with a new empty one.
        leafControllers?.ForEach(delegate(LeafController leaf)
        {
            leaf.gameObject.SetActive(false);
        });
        leafControllers = new List<LeafController>();
        countOfBagsOnLevelAndDone = Vector2.zero;
        isGarbageCollectLevel = false;
        leafClearedCount = 0;
        LevelType currentLevelType = GameManager.instance.currentLevelType;
        // Every setting whose levelType matches is applied. If several match, the last one's
        // borders and color win, and the leaves of all of them are spawned.
        GameManager.instance.levelTypes.leafLevelSettings.ForEach(delegate(LevelWithLeafs level)
        {
            if (level.levelType == currentLevelType)
            {
                borderDownLeft = level.leafBorderDownLeft;
                borderUpLeft = level.leafBorderUpLeft;
                borderDownRight = level.leafBorderDownRight;
                borderUpRight = level.leafBorderUpRight;
                // The color is set before the bunches below are spawned, because SetLeaf reads it
                // for each new leaf.
                levelLeafColor = level.riceColor;
                isGarbageCollectLevel = level.isGarbageCollectLevel;
                if (isGarbageCollectLevel)
                {
                    garbageBagSr.sprite = garbageBagSprites[0];
                    countOfRiceInGarbageBag = 0;
                    isBagFlyingTimer = -1;
                }
                level.levelLeafBunches.ForEach(delegate(LevelLeafBunch bunch)
                {
                    for (int i = 0; i < bunch.leafCount; i++)
                    {
                        SetLeaf(bunch.leafBunchPosition, bunch.leafBunchRadiusMinMaxPow);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Places one pooled leaf at a random point in an ellipse around pos, squashed to 0.65 height.
    /// The distance from the center is lerped from min (x) to max (y) by Random.value raised to the
    /// power z. A power above 1 favors the inner edge; for example, z = 2 and a random value of 0.5
    /// give t = 0.25.
    /// </summary>
    public void SetLeaf(Vector2 pos, Vector3 leafBunchRadiusMinMaxPow, float initSpeed = 0)
    {
        Vector2 randomPos = Random.insideUnitCircle;
        randomPos.y *= 0.65f;
        LeafController leaf = leafObjectPool.GetAvailableObject() as LeafController;
        float radius = Mathf.Lerp(leafBunchRadiusMinMaxPow.x, leafBunchRadiusMinMaxPow.y, Mathf.Pow(Random.value, leafBunchRadiusMinMaxPow.z));
        leaf.Init(pos + randomPos * radius);
        leaf.sr.sprite = Helper.GetRandomElementFromList(leafRiceSprites);
        leaf.sr.color = levelLeafColor;
        leafControllers.Add(leaf);
        if (initSpeed != 0)
        {
            // Vector2 times Vector2 multiplies each component, so the x part is zeroed and the
            // leaf starts moving only vertically, at up to initSpeed in either direction.
            leaf.velocity = Vector2.up * Random.insideUnitCircle * initSpeed;
            leaf.isDirty = true;
        }
    }

    /// <summary>
    /// Draws each border segment in the editor from (x, y) to (z, w) when the object is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(new Vector3(borderUpRight.x, borderUpRight.y), new Vector3(borderUpRight.z, borderUpRight.w));
        Gizmos.DrawLine(new Vector3(borderUpLeft.x, borderUpLeft.y), new Vector3(borderUpLeft.z, borderUpLeft.w));
        Gizmos.DrawLine(new Vector3(borderDownRight.x, borderDownRight.y), new Vector3(borderDownRight.z, borderDownRight.w));
        Gizmos.DrawLine(new Vector3(borderDownLeft.x, borderDownLeft.y), new Vector3(borderDownLeft.z, borderDownLeft.w));
    }

    /// <summary>
    /// Starting the timer at 0 makes Update animate the bag. The flight goes from the character
    /// plus startFlyingBagOffset to the fixed point (-430, 210), with rotation reset so that
    /// Update's angle starts from zero.
    /// </summary>
    private void RunFlyingBag()
    {
        isBagFlyingTimer = 0;
        startBagPosition = GameManager.character.transform.position + startFlyingBagOffset;
        endBagPosition = new Vector3(-430, 210);
        flyingGarbageBag.gameObject.SetActive(true);
        flyingGarbageBag.gameObject.transform.rotation = Quaternion.identity;
    }
}
