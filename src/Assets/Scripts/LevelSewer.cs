/*
 * Runs the sewer level's scripted events each frame. Crossing a sloped line hides a wall and locks
 * cleaning on items 0 and 3 until the player goes back. Once item 0 is cleaned, a garbage object
 * slides away with growing speed. Two mushrooms lose hp while the flamethrower aims at them during
 * RoomWashing, switch to a damaged sprite, then vanish, and may spawn fire meanwhile. A
 * level-start handler restores garbage, mushroom hp, sprites and highlights.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSewer : MonoBehaviour
{
    public GameObject wallObject;
    public GameObject movingGarbage;
    public float wallThreshold;

    public SpriteRenderer mushroom1;
    public SpriteRenderer mushroom2;
    public List<Sprite> mushroomSprites;

    public float mushroom1Hp;
    public float mushroom2Hp;
    public Collider2D mushroom1Collider;
    public Collider2D mushroom2Collider;

    public GameObject firePrefab;
    /// <summary>
    /// Hp lost per frame while aimed, so burn time depends on frame rate: from 1 it takes about 295
    /// frames to drop below 0.41 and 500 frames to drop below 0.
    /// </summary>
    public float tempHpMinusSpeed = 0.002f;

    public List<HighlightItem> highlightItems;

    /// <summary>
    /// Units moved per frame along (-1, 0.5); grows by 0.002 each frame item 0 is cleaned, capped
    /// at 1.
    /// </summary>
    private float garbageSpeed;

    void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelSewerStart;
        OnLevelSewerStart();
    }

    void Update()
    {
        Vector3 playerPosition = GameManager.character.transform.position;
        // Tests whether the player is above the line y = wallThreshold + x/2; with threshold 10
        // and x = 20, y must exceed 20.
        bool isPlayerBottomRight = playerPosition.y > wallThreshold + playerPosition.x * 0.5f;
        // Each branch runs only when the wall state disagrees with the player's side, so the locks
        // on items 0 and 3 change once per crossing.
        if (isPlayerBottomRight && wallObject.activeSelf)
        {
            wallObject.SetActive(false);
            RG.gm.levelManager.itemsToClean[0].shaderBuffer.isLocked = true;
            RG.gm.levelManager.itemsToClean[0].shaderBufferAdd.isLocked = true;
            RG.gm.levelManager.itemsToClean[3].shaderBuffer.isLocked = true;
            RG.gm.levelManager.itemsToClean[3].shaderBufferAdd.isLocked = true;
        }
        else if (!isPlayerBottomRight && !wallObject.activeSelf)
        {
            wallObject.SetActive(true);
            RG.gm.levelManager.itemsToClean[0].shaderBuffer.isLocked = false;
            RG.gm.levelManager.itemsToClean[0].shaderBufferAdd.isLocked = false;
            RG.gm.levelManager.itemsToClean[3].shaderBuffer.isLocked = false;
            RG.gm.levelManager.itemsToClean[3].shaderBufferAdd.isLocked = false;
        }

        // The count check guards index 0. The garbage keeps moving every frame while item 0 stays
        // cleaned and is only returned to the origin at level start.
        if (RG.gm.levelManager.itemsToClean.Count > 0 && RG.gm.levelManager.itemsToClean[0].isCleaned)
        {
            garbageSpeed += 0.002f;
            garbageSpeed = Mathf.Clamp(garbageSpeed, 0f, 1f);
            movingGarbage.transform.position += (new Vector3(-1f, 0.5f)) * garbageSpeed;
        }

        if (mushroom1Collider.gameObject.activeInHierarchy &&
            RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing &&
            ToolTypes.tool == ToolTypes.ToolType.Flamethrowers &&
            mushroom1Collider.OverlapPoint(GameManager.aimPosition))
        {
            mushroom1Hp -= tempHpMinusSpeed;
            // Comparing against the undamaged sprite makes the sprite swap and hit sound happen
            // once. mushroomSprites holds mushroom1's stages at 0 and 1 and mushroom2's at 2 and
            // 3.
            if (mushroom1Hp < 0.41f && mushroom1.sprite == mushroomSprites[0])
            {
                mushroom1.sprite = mushroomSprites[1];
                highlightItems[0].sr.sprite = mushroomSprites[1];

                RG.sound.PlaySound(SoundTypes.SoundType.MushroomHit);
            }

            // Frames that do not deactivate the mushroom roll for a fire spawn instead.
            if (mushroom1Hp < 0f && mushroom1.gameObject.activeInHierarchy)
            {
                mushroom1.gameObject.SetActive(false);
                RG.sound.PlaySound(SoundTypes.SoundType.MushroomDead);
            }
            else
            {
                ChanceToSetFire();
            }
        }

        // Same sequence for mushroom2, using sprites 2 and 3 and highlight item 1.
        if (mushroom2Collider.gameObject.activeInHierarchy &&
            RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing &&
            ToolTypes.tool == ToolTypes.ToolType.Flamethrowers &&
            mushroom2Collider.OverlapPoint(GameManager.aimPosition))
        {
            mushroom2Hp -= tempHpMinusSpeed;
            if (mushroom2Hp < 0.41f && mushroom2.sprite == mushroomSprites[2])
            {
                mushroom2.sprite = mushroomSprites[3];
                highlightItems[1].sr.sprite = mushroomSprites[3];

                RG.sound.PlaySound(SoundTypes.SoundType.MushroomHit);
            }

            if (mushroom2Hp < 0f && mushroom2.gameObject.activeInHierarchy)
            {
                mushroom2.gameObject.SetActive(false);
                RG.sound.PlaySound(SoundTypes.SoundType.MushroomDead);
            }
            else
            {
                ChanceToSetFire();
            }
        }
    }

    private void ChanceToSetFire()
    {
        // About a 6% chance per call. The fire spawns at the spray controller's fire position, not
        // at the mushroom, with a fixed size, decrease speed and layer.
        if (Random.Range(0f, 1f) > 0.94f)
        {
            Vector3 pos = RG.gm.levelManager.sprayController.firePsr.gameObject.transform.position;
            GameObject fire = Instantiate(firePrefab, pos, Quaternion.identity);
            FireController fc = fire.GetComponent<FireController>();
            fc.initialSize = 1.1f;
            fc.speedToDecrease = 0.014f;
            fc.SetLayer(925);
        }
    }

    private void OnLevelSewerStart()
    {
        // Runs only when this object is active in the hierarchy, so the shared start event resets
        // sewer state only for an active sewer level.
        if (gameObject.activeInHierarchy)
        {
            movingGarbage.transform.position = Vector3.zero;
            garbageSpeed = 0f;

            mushroom1Hp = 1f;
            mushroom2Hp = 1f;
            mushroom1.sprite = mushroomSprites[0];
            mushroom2.sprite = mushroomSprites[2];
            mushroom1.gameObject.SetActive(true);
            mushroom2.gameObject.SetActive(true);
            highlightItems[0].sr.sprite = mushroomSprites[0];
            highlightItems[1].sr.sprite = mushroomSprites[2];
        }
    }
}
