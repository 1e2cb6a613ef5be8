/*
 * Tracks which random gacha bonuses are still unclaimed, spawns a bonus object for cleaning and
 * hands it to the manager of the current scene. After cleaning it may offer to play a CD. The
 * usual order is DisplayBonusToClean, then CurrentIsCleaned once that bonus is clean.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusManager : MonoBehaviour
{
    /// <summary>
    /// Shared static radius, overwritten by DisplayBonusToClean for each bonus it shows.
    /// </summary>
    public static float bonusRadius = 37f;

    public List<BonusType> randomGachaBonusesLeft;
    public GameObject bonusPrefab;

    public static bool beforePlayCd = false;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.bm = this;
        beforePlayCd = false;
    }
    
    public void SetOrResetBonuses()
    {
        // Works on a fresh copy, so removals never touch the source list. List.Remove drops only
        // the first match, so each save removes one entry.
        randomGachaBonusesLeft = new List<BonusType>(GameManager.bts.randomGachaBonuses);
        Debug.Log(RG.data.css.bonusSaves.Count + " - RG.data.css.bonusSaves.Count");
        RG.data.css.bonusSaves.ForEach(bs => {
            randomGachaBonusesLeft.Remove(bs.bonusType);
        });
    }

    public void DisplayBonusToClean(BonusType? bonusType)
    {
        if (bonusType == null) return;

        var bc = Instantiate(bonusPrefab, Vector3.zero, Quaternion.identity).GetComponent<BonusController>();
        bc.bonusModel = GameManager.bts.bonusModels.Find(bm => bm.bonusType == bonusType);

        // Radius chosen by enum name: a Vhs prefix gives 38, a Cd prefix or Coin5 gives 25, and
        // everything else gives 20.
        if (bonusType.ToString().StartsWith("Vhs"))
            BonusManager.bonusRadius = 38;
        else if (bonusType.ToString().StartsWith("Cd") || bonusType == BonusType.Coin5)
            BonusManager.bonusRadius = 25;
        else
            BonusManager.bonusRadius = 20;

        if (GameManager.instance.currentGameScene == GameManager.GameScene.TheHomeRoomScene)
        {
            GameManager.hrManager.selectedBonusController = bc;
            GameManager.hrManager.SetBonusMode();
        }
        else if (GameManager.instance.currentGameScene == GameManager.GameScene.LevelGameplayScene)
        {
            GameManager.instance.levelManager.selectedBonusController = bc;
            GameManager.instance.levelManager.SetBonusMode();
        }
    }

    public void CurrentIsCleaned(BonusType bonusType)
    {
        if (GameManager.instance.currentGameScene == GameManager.GameScene.TheHomeRoomScene)
        {
            GameManager.hrManager.CurrentBonusIsCleaned();
        }
        else if (GameManager.instance.currentGameScene == GameManager.GameScene.LevelGameplayScene)
        {
            GameManager.instance.levelManager.CurrentBonusIsCleaned();
        }
        if(bonusType.ToString().StartsWith("CdDisc"))
        {
            StartCoroutine(AskToPlayCd(bonusType));
        }
    }
    public IEnumerator AskToPlayCd(BonusType bonusType, float delayInSeconds = 1.5f) // need for movement room sounds to be turned off first, than play cd
    {
        // beforePlayCd covers only the delay and the popup setup and is cleared before the player
        // answers; the callback given to SetYesNoButtons plays the disc.
        beforePlayCd = true;
        yield return new WaitForSeconds(delayInSeconds);
        RG.gm.popupController.DisplayPopup("", RG.Trns("popup.play_cd_question"));
        RG.gm.popupController.SetYesNoButtons(() =>
        {
            RG.gm.musicPlayer.PlayCd(bonusType, true);
        });
        beforePlayCd = false;
    }
}
