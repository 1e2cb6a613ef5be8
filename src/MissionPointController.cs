/*
 * Sets up one mission point's sprites, lock icon and outline material, then fades the outline
 * brightness in or out each frame depending on isSelected. InitMissionPoint must run first,
 * because Update only writes to the outline material once that call has created it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MissionPointController : MonoBehaviour
{
    public bool isSelected;
    public float outlineValue;

    public int levelBranch;
    public int levelIndex;
    
    public Material outlineMaterialExample;
    public Material outlineMaterial;

    public SpriteRenderer mainSr;
    public SpriteRenderer outlineSr;
    
    public GameObject lockGo;

    public List<Sprite> sprites;

    public JellyAnimationController jellyAnimationController;

    public TextMeshProUGUI debugLevelText;

    public enum MissionPointState {
        Base = 0,
        Beaten = 1,
        Locked = 2,
        Hidden = 3,
    }

    public void InitMissionPoint(int branchId, bool isLocked, bool isBeaten)
    {
        // Each point gets its own copy of the template material, so setting its brightness does
        // not change the outline of any other point that shares the template.
        outlineMaterial = new Material(outlineMaterialExample);
        outlineSr.material = outlineMaterial;
        
        if (isBeaten) {
            // Index 6 is used for beaten points whatever the branch, and the outline takes the
            // same sprite.
            mainSr.sprite = sprites[6]; 
            outlineSr.sprite = sprites[6];
            
            jellyAnimationController.enabled = false;
        }
        else {
            // branchId is used directly as an index into sprites, so it must be a valid index.
            mainSr.sprite = sprites[branchId];   
        }
        
        lockGo.SetActive(isLocked);
    }
    
    // Update is called once per frame
    void Update()
    {
        // Brightness rises to full in about 0.29 s (1/3.5) and falls back in about 0.15 s (1/6.5).
        if (isSelected) {
            outlineValue += Time.deltaTime * 3.5f;
        }
        else {
            outlineValue -= Time.deltaTime * 6.5f;
        }

        outlineValue = Mathf.Clamp01(outlineValue);
        
        // The material is null until InitMissionPoint runs, so the write is skipped before that.
        outlineMaterial?.SetFloat("_Brightness", outlineValue);
    }

    public void SetState(MissionPointState state)
    {
  
    }
    
}
