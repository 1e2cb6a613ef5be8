/*
 * Lets the flamethrower melt ice blocks that cover items. While washing with it, each ice collider
 * under the aim point loses health, its sprite steps through crack stages, and at zero the block
 * hides and the matching item becomes cleanable. The lists are parallel by index, and ice i guards
 * itemsToClean[i + 1]. Melting frames can also spawn a fire at the spray's fire emitter. Level
 * start restores full health, the first sprite and the locks.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelFreezerJuice : MonoBehaviour
{
    public List<SpriteRenderer> iceSrs;
	public List<Sprite> iceSprites;
	public List<float> iceHps;
	public List<Collider2D> iceColliders;
	public GameObject firePrefab;

    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelFreezerJuiceStart;
        OnLevelFreezerJuiceStart();
    }

    private void Update()
    {
        bool isFlameMode = RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing && ToolTypes.tool == ToolTypes.ToolType.Flamethrowers;

        // iceHps and iceColliders need as many entries as iceSrs, and itemsToClean needs one more.
        for (int i = 0; i < iceSrs.Count; i++)
        {
            if (isFlameMode && iceColliders[i].gameObject.activeInHierarchy && iceColliders[i].OverlapPoint(GameManager.aimPosition))
            {
                // 0.0046 per frame at 60 fps scaled by deltaTime is about 0.276 health per second,
                // so a block at 1 lasts about 3.6 s under the flame.
                iceHps[i] -= 0.0046f * 60f * Time.deltaTime;

                if (iceHps[i] < 0)
                {
                    iceSrs[i].gameObject.SetActive(false);
                    RG.gm.levelManager.itemsToClean[i + 1].shaderBuffer.isLocked = false;
                    RG.gm.levelManager.itemsToClean[i + 1].shaderBufferAdd.isLocked = false;
                    RG.sound.PlaySound(SoundTypes.SoundType.IceBreak, 1);
                }
                else  if (iceHps[i] < 0.31f)
                {
                    // The sprite comparison plays the crack sound only on entering the last stage,
                    // not every frame.
                    if (iceSrs[i].sprite != iceSprites[2])
                    {
                        RG.sound.PlaySound(SoundTypes.SoundType.IceCrack, 1f);
                        iceSrs[i].sprite = iceSprites[2];
                    }

                    ChanceToSetFire();
                }
                else if (iceHps[i] < 0.61f)
                {
                    // Below 0.61 the middle crack sprite is assigned each frame, with no sound.
                    iceSrs[i].sprite = iceSprites[1];
                    ChanceToSetFire();
                }
                else
                {
                    ChanceToSetFire();
                }
            }
        }
    }
    
    private void OnLevelFreezerJuiceStart()
    {
        if (gameObject.activeInHierarchy)
        {
            for (int i = 0; i < iceSrs.Count; i++)
            {
                iceHps[i] = 1;
                iceSrs[i].sprite = iceSprites[0];
                iceSrs[i].gameObject.SetActive(true);
                // Items behind the ice start locked and are unlocked only when their ice block
                // breaks.
                RG.gm.levelManager.itemsToClean[i + 1].shaderBuffer.isLocked = true;
                RG.gm.levelManager.itemsToClean[i + 1].shaderBufferAdd.isLocked = true;
            }
        }
    }

    private void ChanceToSetFire()
    {
        // About a 6% chance per call, and it is called on each frame the flame hits ice.
        if (UnityEngine.Random.Range(0f, 1f) > 0.94f)
        {
            Vector3 sprayPos = RG.gm.levelManager.sprayController.firePsr.gameObject.transform.position;
            FireController fire = Instantiate(firePrefab, sprayPos, Quaternion.identity).GetComponent<FireController>();
            fire.initialSize = 1.1f;
            fire.speedToDecrease = 0.014f;
            // Spawned fire starts at size 1.1 and shrinks by 0.014 per step.
            fire.SetLayer(925);
        }
    }
}
