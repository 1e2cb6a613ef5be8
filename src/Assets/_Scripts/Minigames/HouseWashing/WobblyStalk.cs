/*
 * Builds a stalk of seven sprite nodes that sway every frame and can be burnt away or restored
 * with the player's current tool. InitWobblyStalk creates the nodes hidden and stacked at the
 * root. WobblyAppearing then reveals them from the tip back to the root while their spacing
 * stretches from zero to nodeDistanceMax. Each Update first lays the nodes out along a sine-driven
 * curve, then changes the health of the nodes near the aim. When a node's health falls below zero,
 * that node and every node after it are removed, and the lower ones are handed to levelGroundBeef
 * as meatballs. The renderer, highlight and hp lists stay index-aligned and always shrink together
 * from the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class WobblyStalk : MonoBehaviour
{
    [FormerlySerializedAs("nodeDistance")] public float nodeDistanceMax = 0.8f;
    public GameObject nodePrefab;
    public Sprite[] nodeSprites;
    public float baseDirectionAngle = 90f;
    public float waveSpeed = 3f;
    public float waveFrequency = 0.8f;
    public float maxWobbleAngleLeft = 15f;
    public float maxWobbleAngleRight = 30f;
    public float hpDecrease = 0.24f;
    public LevelGroundBeef levelGroundBeef;

    /// <summary>
    /// Offset added to a node's index when that node is passed to DropMeatballStart.
    /// </summary>
    public int increaseIndexOfMeatball;

    /// <summary>
    /// Health of each node, starting at 1. It also sets the node's grey level, and a value below
    /// zero marks the node as broken.
    /// </summary>
    public List<float> hps;

    /// <summary>
    /// Spacing between consecutive nodes. It is zero after init, so every node sits on the root
    /// until the stretching coroutine runs.
    /// </summary>
    [SerializeField] private float currentNodeDistance;
    private List<SpriteRenderer> nodeSpriteRenderers;
    private List<HighlightItem> highlightItems;

    public bool runTest;

    public void InitWobblyStalk()
    {
        currentNodeDistance = 0;
        GenerateNodes();
    }

    public void WobblyAppearing()
    {
        StartCoroutine(WobblyAppearingProcess());
        StartCoroutine(WobblyStretchingProcess());
    }

    private System.Collections.IEnumerator WobblyAppearingProcess()
    {
        // Reveals the nodes from the tip toward the root, one every 0.1 s, so seven nodes take 0.7
        // s.
        for (int i = nodeSpriteRenderers.Count - 1; i >= 0; i--)
        {
            nodeSpriteRenderers[i].enabled = true;
            yield return new WaitForSeconds(0.1f);
        }
    }


    private System.Collections.IEnumerator WobblyStretchingProcess()
    {
        yield return new WaitForSeconds(0.1f);

        float timerOut = 0;
        while (timerOut < 1)
        {
            // timerOut grows by 0.4 per second, so the stretch takes about 2.5 s. Lerp clamps t,
            // so the last step lands exactly on nodeDistanceMax.
            timerOut += Time.deltaTime * 0.4f;
            currentNodeDistance = Mathf.Lerp(0, nodeDistanceMax, timerOut);
            yield return null;
        }
    }

    private void GenerateNodes()
    {
        // Destroys any previous nodes, so calling InitWobblyStalk again replaces the stalk.
        // nodeSprites needs at least seven entries.
        if (nodeSpriteRenderers != null)
        {
            nodeSpriteRenderers.ForEach(x => Destroy(x.gameObject));
        }

        nodeSpriteRenderers = new List<SpriteRenderer>();
        highlightItems = new List<HighlightItem>();

        hps = new List<float>();
        for (int i = 0; i < 7; i++)
        {
            GameObject node = Instantiate(nodePrefab, transform);
            SpriteRenderer spriteRenderer = node.GetComponent<SpriteRenderer>();
            var highlightItem = node.GetComponentInChildren<HighlightItem>();
            nodeSpriteRenderers.Add(spriteRenderer);
            highlightItems.Add(highlightItem);

            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = nodeSprites[i];
                // Each later node gets a higher sorting order, so nodes toward the tip draw over
                // the earlier ones.
                spriteRenderer.sortingOrder = 150 + i;
                spriteRenderer.enabled = false;
            }

            if (highlightItem != null)
            {
                highlightItem.sr.sprite = nodeSprites[i];
            }

            hps.Add(1);
        }
    }

    private void Update()
    {
        // Skips the update before init and after every node has been removed.
        if (nodeSpriteRenderers == null || nodeSpriteRenderers.Count == 0)
        { 
            return;
        }
       
        if (runTest)
        {
            this.WobblyAppearing();
            runTest = false;
        }
        
        UpdateWavePhysics();
        var aimPosition = GameManager.aimPosition;

        int brokenNodeIndex = -1;
        for (var i = 0; i < nodeSpriteRenderers.Count; i++)
        {
            if (highlightItems[i])
            {
                // Only the last two nodes stay highlightable. All the others are disabled.
                highlightItems[i].isDisabled = i != nodeSpriteRenderers.Count - 1;
                if (i == nodeSpriteRenderers.Count - 2) highlightItems[i].isDisabled = false;
            }
            
            // visibleIndex is 1 for the tip and equals Count at the root. With seven nodes,
            // flamethrower damage at the root is divided by 49, so the tip burns 49 times faster.
            var visibleIndex = nodeSpriteRenderers.Count - i;
            if (RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing &&
                Vector3.Distance(nodeSpriteRenderers[i].gameObject.transform.position,
                    aimPosition) <
                4)
            {
                if (ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
                {
                    // Damage is not clamped, so hp can go negative, which is the break condition
                    // checked below.
                    hps[i] -= hpDecrease * Time.deltaTime / (visibleIndex * visibleIndex);
                }
                else if (ToolTypes.tool == ToolTypes.ToolType.PowerWashingBaseTool
                         || ToolTypes.tool == ToolTypes.ToolType.PowerWashingHardTool)
                {
                    hps[i] += hpDecrease * Time.deltaTime / visibleIndex;
                    hps[i] = Mathf.Clamp(hps[i], 0, 1);
                }

                nodeSpriteRenderers[i].color = new Color(hps[i], hps[i], hps[i], 1);
                if (hps[i] < 0)
                {
                    // The loop runs upward, so only the highest broken index seen this frame is
                    // kept.
                    brokenNodeIndex = i;
                }
            }
        }

        if (brokenNodeIndex != -1)
        {
            // Example: with seven nodes and a break at index 4, three nodes (6, 5, 4) are removed.
            var nodesToRemove = nodeSpriteRenderers.Count - brokenNodeIndex;
            for (var i = 0; i < nodesToRemove; i++)
            {
                Destroy(nodeSpriteRenderers[nodeSpriteRenderers.Count - 1].gameObject);
                // Removed nodes at indices 5 and 6 drop nothing. Destroy takes effect only at the
                // end of the frame, so the sprite and position read next are still valid.
                if (nodeSpriteRenderers.Count-1 < 5)
                {
                    levelGroundBeef.DropMeatballStart(nodeSpriteRenderers[nodeSpriteRenderers.Count-1].sprite, increaseIndexOfMeatball + nodeSpriteRenderers.Count-1, nodeSpriteRenderers[nodeSpriteRenderers.Count-1].gameObject.transform.position);
                }
                nodeSpriteRenderers.RemoveAt(nodeSpriteRenderers.Count - 1);
                hps.RemoveAt(hps.Count - 1);
                highlightItems.RemoveAt(highlightItems.Count - 1);
            }
        }
    }

    private void UpdateWavePhysics()
    {
        Vector2 currentPos = transform.position;
        float currentAngle = baseDirectionAngle;

        // With the defaults (15, 30), angleRange is -7.5 and angleCenter is 22.5, so each bend
        // swings between -30 and +15 degrees before scaling.
        float angleRange = (maxWobbleAngleLeft - maxWobbleAngleRight) / 2f;
        float angleCenter = (maxWobbleAngleLeft + maxWobbleAngleRight) / 2f;

        for (var i = 0; i < nodeSpriteRenderers.Count; i++)
        {
            if (i > 0)
            {
                // stalkInfluence grows from 0 at the root to 1 at the tip. With a single node this
                // branch never runs, so there is no division by zero.
                var stalkInfluence = (float)i / (nodeSpriteRenderers.Count - 1);
                var wave = Mathf.Sin(Time.time * waveSpeed + i * waveFrequency);
                var angleDelta = (angleRange + wave * angleCenter) * stalkInfluence;
                // Angles accumulate from node to node, so bends compound toward the tip, and i *
                // waveFrequency makes the wave travel along the stalk.
                currentAngle += angleDelta;

                var rad = currentAngle * Mathf.Deg2Rad;
                Vector2 direction = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
                currentPos += direction * currentNodeDistance;
            }

            nodeSpriteRenderers[i].gameObject.transform.position = currentPos;
        }
    }
}
