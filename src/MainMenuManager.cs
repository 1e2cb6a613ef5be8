/*
 * Runs the main menu: on enable it performs a pending progress reset once, then labels the first
 * main-menu button from the tutorial flag. Every frame it copies errorMessage into errorText, and
 * RunNewGameOrContinue either plays the intro or fades into the home room.
 */
using TMPro;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    public string errorMessage = "";
    public bool doResetProgress;
    public TMP_Text errorText;

    private void OnEnable()
    {
        if (doResetProgress)
        {
            // Cleared before resetting, so later enables skip the reset until the flag is set
            // again.
            doResetProgress = false;
            ResetProgress();
        }

        UpdateMainMenuButtonsTexts();
    }

    private void Update()
    {
        errorText.text = errorMessage;
    }

    public void UpdateMainMenuButtonsTexts()
    {
        // Without loaded save data the labels stay as they are.
        if (RG.data == null || RG.data.css == null)
        {
            return;
        }

        // Passing true includes inactive button managers too.
        foreach (ButtonManager buttonManager in FindObjectsOfType<ButtonManager>(true))
        {
            if (buttonManager.buttonManagerType == ButtonManagerType.MainMenu && buttonManager.buttons != null && buttonManager.buttons.Count > 0 && buttonManager.buttons[0].Count > 0)
            {
                // Only the first button of the first row is relabelled.
                buttonManager.buttons[0][0].UpdateTextByKey(RG.data.css.isFirstTutorialFinished ? "button.continue" : "button.new_game");
            }
        }
    }

    public void RunNewGameOrContinue()
    {
        if (!RG.data.css.isFirstTutorialFinished)
        {
            RG.gm.RunCutScene(CutSceneType.Intro);
        }
        else
        {
            RG.gm.StartCoroutine(RG.gm.goToSceneWithTransition(GameManager.GameScene.TheHomeRoomScene, RG.gm.screenTransitionController.mainMenuScreenColor, RG.gm.screenTransitionController.homeRoomColor, delegate
            {
                RG.gm.cameraController.StartChromaticAberration(false);
            }));
        }
    }

    public void ResetProgress()
    {
        LevelManager.levelIsNotLoaded = true;
        GameManager.bm.SetOrResetBonuses();
        RG.gm.garageController.ResetGarage();
        GameManager.hrManager.ResetHomeRoom();
    }
}
