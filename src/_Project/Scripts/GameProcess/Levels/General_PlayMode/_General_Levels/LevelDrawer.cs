/*
 * Toggles wallObject with the same two diagonal line tests used elsewhere. During room washing it
 * plays the fire particle systems within 4 units of the aim point while the flamethrower is
 * selected, and stops nearby ones otherwise. Each level start stops every fire place.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDrawer : MonoBehaviour
{

    public float wallThreshold1;
    public float wallThreshold2;
    public GameObject wallObject;

    public List<ParticleSystem> firePlaces;

    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelDrawerStart;
        OnLevelDrawerStart();
    }

    private void Update()
    {
        Vector3 p = GameManager.character.transform.position;
        bool isInTop = p.y > wallThreshold1 + p.x * 0.5f;
        bool isInLeft = p.y > wallThreshold2 - p.x * 0.5f;

        if (isInTop & isInLeft && !wallObject.activeSelf)
        {
            wallObject.SetActive(true);
        }
        else if (!isInTop || !isInLeft)
        {
            if (wallObject.activeSelf) wallObject.SetActive(false);
        }

        // Only fire places within 4 units of the aim point change state; farther ones keep playing
        // or stay stopped.
        if (firePlaces.Count > 0 && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing)
        {
            if (ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
            {
                firePlaces.ForEach(fp => 
                { if (Vector3.Distance(fp.transform.position, GameManager.aimPosition) < 4) fp.Play(); });
            }
            else
            {
                firePlaces.ForEach(fp =>
                { if (Vector3.Distance(fp.transform.position, GameManager.aimPosition) < 4) fp.Stop(); });
            }
        }
    }

    private void OnLevelDrawerStart()
    {
        if (gameObject.activeInHierarchy)
        {
            // Stopping all of them at level start keeps flames from a previous run from carrying
            // over.
            firePlaces.ForEach(p => p.Stop());
        }
    }
}
