/*
 * Two mushrooms that the flamethrower burns down. While washing with it and aiming inside a
 * mushroom's collider, that mushroom loses tempHpMinusSpeed health per frame; below 0.41 its
 * sprite and highlight sprite switch to a damaged look, and below 0 it is hidden. Each frame both
 * mushroom materials get a hue that jitters with time and shifts with damage. Burning frames that
 * do not hide a mushroom may spawn a fire. Level start restores health, sprites, visibility and
 * neutral hue.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelInWall : MonoBehaviour
{

    public SpriteRenderer mushroom1;
    public SpriteRenderer mushroom2;
    public List<Sprite> mushroomSprites;
    /// <summary>
    /// Index 0 belongs to mushroom1 and 1 to mushroom2; sprites 0 and 1 are mushroom1's intact and
    /// damaged looks, 2 and 3 mushroom2's.
    /// </summary>
    public List<Material> mushroomMaterials;
    public Vector3 mushroomHuePower;
    public Vector3 mushroomHueVibration;
    public List<HighlightItem> highlightItems;

    public float mushroom1Hp;
    public float mushroom2Hp;
    public Collider2D mushroom1Collider;
    public Collider2D mushroom2Collider;
    public GameObject firePrefab;

    /// <summary>
    /// Subtracted once per frame without deltaTime; at 60 fps the default 0.002 takes about 8.3 s
    /// to go from 1 to 0.
    /// </summary>
    public float tempHpMinusSpeed = 0.002f;

    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelInWallStart;
        OnLevelInWallStart();
    }

    private void Update()
    {
        if (mushroom1Collider.gameObject.activeInHierarchy &&  RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing && ToolTypes.tool == ToolTypes.ToolType.Flamethrowers
               && mushroom1Collider.OverlapPoint(GameManager.aimPosition))
        {
            mushroom1Hp -= tempHpMinusSpeed;

            if (mushroom1Hp < 0.41f)
            {
                // The sprite comparison makes the swap and hit sound happen only once.
                if (mushroom1.sprite == mushroomSprites[0])
                {
                    mushroom1.sprite = mushroomSprites[1];
                    highlightItems[0].sr.sprite = mushroomSprites[1];
					RG.sound.PlaySound(SoundTypes.SoundType.MushroomHit, 1);
                }
            }

            // The activeInHierarchy check keeps the hide and death sound from repeating on later
            // frames.
            if (mushroom1Hp < 0 && mushroom1.gameObject.activeInHierarchy)
            {
                mushroom1.gameObject.SetActive(false);
				RG.sound.PlaySound(SoundTypes.SoundType.MushroomDead, 1);
            }
            else
            {
                ChanceToSetFire();
            }
        }

        // Damage is 1 minus health; e.g. health 0.4 gives 0.6, so x becomes the sine jitter plus
        // 0.6 times mushroomHuePower.x.
        float mushroom1Damage = 1f - mushroom1Hp;
        // y and z move opposite to x by the damage scaled by mushroomHuePower.y and .z; w stays 1.
        mushroomMaterials[0].SetVector("_Hue", new Vector4(Mathf.Sin(Time.time * mushroomHueVibration.x) * mushroomHueVibration.y + mushroom1Damage * mushroomHuePower.x, -mushroom1Damage * mushroomHuePower.y,
            -mushroom1Damage * mushroomHuePower.z, 1));

        // The same steps for the second mushroom, using sprites 2 and 3 and highlight item 1.
        if (mushroom2Collider.gameObject.activeInHierarchy && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing && ToolTypes.tool == ToolTypes.ToolType.Flamethrowers
               && mushroom2Collider.OverlapPoint(GameManager.aimPosition))
        {
            mushroom2Hp -= tempHpMinusSpeed;

            if (mushroom2Hp < 0.41f)
            {
                if (mushroom2.sprite == mushroomSprites[2])
                {
                    mushroom2.sprite = mushroomSprites[3];
					highlightItems[1].sr.sprite = mushroomSprites[3];
					RG.sound.PlaySound(SoundTypes.SoundType.MushroomHit, 1);
				}
            }

            if (mushroom2Hp < 0 && mushroom2.gameObject.activeInHierarchy)
            {
                mushroom2.gameObject.SetActive(false);
				RG.sound.PlaySound(SoundTypes.SoundType.MushroomDead, 1);
            }
            else
            {
                ChanceToSetFire();
            }
        }

        float mushroom2Damage = 1f - mushroom2Hp;
        // Uses the same time-based jitter as the first mushroom, so both flicker in step.
        mushroomMaterials[1].SetVector("_Hue", new Vector4(Mathf.Sin(Time.time * mushroomHueVibration.x) * mushroomHueVibration.y + mushroom2Damage * mushroomHuePower.x, -mushroom2Damage * mushroomHuePower.y,
            -mushroom2Damage * mushroomHuePower.z, 1));
    }

    private void ChanceToSetFire()
    {
        // About a 6% chance per call.
        if (UnityEngine.Random.Range(0f, 1f) > 0.94f)
        {
            Vector3 sprayPos = RG.gm.levelManager.sprayController.firePsr.gameObject.transform.position;
            FireController fire = Instantiate(firePrefab, sprayPos, Quaternion.identity).GetComponent<FireController>();
            fire.initialSize = 1.1f;
            fire.speedToDecrease = 0.014f;
            fire.SetLayer(925);
        }
    }

    private void OnLevelInWallStart()
    {
        if (gameObject.activeInHierarchy)
        {
            mushroom1Hp = 1;
            mushroom2Hp = 1;
            mushroom1.sprite = mushroomSprites[0];
            mushroom2.sprite = mushroomSprites[2];
            mushroom1.gameObject.SetActive(true);
            mushroom2.gameObject.SetActive(true);

            // Resets the hue so no damage tint carries over into a new attempt.
            mushroomMaterials[0].SetVector("_Hue", new Vector4(0, 0, 0, 1));
            mushroomMaterials[1].SetVector("_Hue", new Vector4(0, 0, 0, 1));

            highlightItems[0].sr.sprite = mushroomSprites[0];
            highlightItems[1].sr.sprite = mushroomSprites[2];
        }
    }
}
