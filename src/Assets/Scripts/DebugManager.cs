/*
 * Developer tools: every Unity log message is stored, and the last ones can be shown on the HUD.
 * Once debug mode is on, hotkeys act on the shop, level and home room managers. Debug mode starts
 * on from GameManager flags, or turns on when typed characters match one of two fixed sequences,
 * kept in a rolling buffer. Update reads the typed input before checking the debug flag, then
 * handles the hotkeys. GoToLevel runs only in the home room: it picks a mission branch and index,
 * then starts a transition to the gameplay scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugManager : MonoBehaviour
{
    /// <summary>
    /// Gates every hotkey and the log overlay; nothing here turns it off again.
    /// </summary>
    public bool isDebugEnabled;
    /// <summary>
    /// A second gate for the overlay, on top of isDebugEnabled.
    /// </summary>
    public bool isDebugTextOnScreenEnabled;

    /// <summary>
    /// Rolling buffer of the last typed characters; its length stays at that of its seed value.
    /// </summary>
    [SerializeField] string cheatValue;
    /// <summary>
    /// Every captured log line, never trimmed; the overlay shows only the last 15.
    /// </summary>
    [SerializeField] List<string> logs;

    /// <summary>
    /// Copy of openedLevelIndexes taken when K unlocks everything, and put back when K is pressed
    /// again.
    /// </summary>
    List<int> savedOpenedLevels;

    void Start()
    {
        if (GameManager.instance.DEBUG_IS_ENABLED_FROM_START) isDebugEnabled = true;

        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.DevDebugOnScreen)
        {
            isDebugTextOnScreenEnabled = true;
            isDebugEnabled = true;
        }

        if (logs == null) logs = new List<string>();

        // Seeded with eight characters, so each append followed by Substring(1) keeps exactly the
        // last eight typed.
        cheatValue = "testchea";

        // Only messages logged after this subscription are captured.
        Application.logMessageReceived += GetLogMessage;
    }

    void Update()
    {

        // Characters typed this frame; control characters such as backspace or return are skipped
        // so they don't enter the buffer.
        var inputString = Input.inputString;
        for (int i = 0; i < inputString.Length; i++)
        {
            var c = inputString[i];
            if (!char.IsControl(c))
            {
                cheatValue += c;
                cheatValue = cheatValue.Substring(1);

                // The comparison ignores case, and a match only turns debug mode on.
                if (cheatValue.ToLower() == "fzvbnkoi" || cheatValue.ToLower() == "аямитлщш") isDebugEnabled = true;
            }
        }

        if (!isDebugEnabled) return;

        // C also triggers the leaf manager below when a level is active, so one press can do both
        // if both objects are active.
        if (Input.GetKeyDown(KeyCode.C) && RG.gm.shopManager.gameObject.activeSelf) RG.gm.shopManager.DebugAddMoney();
        if (Input.GetKeyDown(KeyCode.X) && RG.gm.shopManager.gameObject.activeSelf) RG.gm.shopManager.DebugDecreaseMoney();

        if (Input.GetKeyDown(KeyCode.I))
        {
            RG.gm.hudManager.gameObject.SetActive(!RG.gm.hudManager.gameObject.activeSelf);
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            // N toggles the grandparent object of debugLevelName.
            RG.gm.hudManager.debugLevelName.transform.parent.transform.parent.gameObject.SetActive(!RG.gm.hudManager.debugLevelName.transform.parent.transform.parent.gameObject.activeSelf);
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            // When K unlocks, it first saves a copy of the opened-level indexes. It restores them
            // on the next K press only if that copy has at least six entries.
            RG.gm.allLevelBranchesAreAvailable = !RG.gm.allLevelBranchesAreAvailable;

            if (RG.gm.shopManager.gameObject.activeSelf)
            {
                RG.gm.shopManager.DebugOpenTools();
            }

            if (RG.gm.allLevelBranchesAreAvailable)
            {
                var levelsStacks = RG.gm.levelTypes.GetAllLevelTypes();

                savedOpenedLevels = new List<int>(RG.data.css.openedLevelIndexes);

                // Branch 0 gets its count minus 1 and the others their full count. For example, 15
                // levels in branch 0 gives 14, and 10 in branch 1 gives 10. It expects at least
                // six branches and six stored indexes.
                for (int i = 0; i < 6; i++)
                    RG.data.css.openedLevelIndexes[i] = (i == 0 ? levelsStacks[i].Count - 1 : levelsStacks[i].Count);
            }
            else
            {
                if (savedOpenedLevels != null && savedOpenedLevels.Count >= 6)
                {
                    for (int i = 0; i < 6; i++)
                        RG.data.css.openedLevelIndexes[i] = savedOpenedLevels[i];
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            // V toggles the grandparent object of the version label.
            var parent = RG.gm.gameVersion.gameObject.transform.parent.transform.parent.gameObject;
            parent.SetActive(!parent.activeSelf);
        }

        if (Input.GetKeyDown(KeyCode.C) && RG.gm.levelManager.gameObject.activeSelf) RG.gm.levelManager.leafManager.DebugLeafManager();

        if (Input.GetKeyDown(KeyCode.R) && RG.gm.levelManager.gameObject.activeSelf)
        {
            // R calls Fill on every cleanable item in the level.
            RG.gm.levelManager.itemsToClean.ForEach(itc => itc.Fill());
        }

        // The isBeaten check stops Enter from starting LevelIsBeaten again once the level is won.
        if (RG.gm.levelManager.gameObject.activeSelf && !RG.gm.levelManager.isBeaten)
        {
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                StartCoroutine(RG.gm.levelManager.LevelIsBeaten());
            }
        }

        if (Input.GetKeyDown(KeyCode.T) && GameManager.hrManager.gameObject.activeSelf)
        {
            GameManager.hrManager.tvVhsManager.DebugTvNextTvProgram();
        }

        // L adds or applies four CD disc bonuses in the home room.
        if (Input.GetKeyDown(KeyCode.L) && GameManager.hrManager.gameObject.activeSelf)
        {
            GameManager.hrManager.AddOrApplyClearedBonus(BonusType.CdDiscAmbient1);
            GameManager.hrManager.AddOrApplyClearedBonus(BonusType.CdDiscAmbient2);
            GameManager.hrManager.AddOrApplyClearedBonus(BonusType.CdDiscPiano);
            GameManager.hrManager.AddOrApplyClearedBonus(BonusType.CdDiscPressure);
        }

        // G places the stereo, TV, vending and VHS items with their tables at fixed positions,
        // then activates the lofi and entertainment systems.
        if (Input.GetKeyDown(KeyCode.G) && GameManager.hrManager.gameObject.activeSelf)
        {
            GameManager.hrManager.SetAnItemToCleanIfNeeded("Stereo", new Vector3(-120, -87), isSelectable: true);
            GameManager.hrManager.SetAnItemToCleanIfNeeded("TableForStereo", new Vector3(-125, -120), isSelectable: false);
            GameManager.hrManager.lofiSystem.SetActive(true);

            GameManager.hrManager.SetAnItemToCleanIfNeeded("TvInHomeRoom", new Vector3(-38, -55), isSelectable: true);
            GameManager.hrManager.SetAnItemToCleanIfNeeded("Vending", new Vector3(27, -51), isSelectable: true);

            GameManager.hrManager.SetAnItemToCleanIfNeeded("Vhs", new Vector3(-28, -114), isSelectable: true);
            GameManager.hrManager.SetAnItemToCleanIfNeeded("LilTableVhs", new Vector3(-10, -139), isSelectable: false);
            GameManager.hrManager.entertainmentSystem.SetActive(true);
        }

        // The level-jump keys work only while the home room manager is active.
        if (GameManager.hrManager.gameObject.activeSelf)
        {
            GoToLevel();
        }
    }

    /// <summary>
    /// Only the first matching key in the chain acts each frame. Enter moves to the next index in
    /// the selected branch, S reveals the shop sign, and digit keys jump to branch 0. Shift plus
    /// 0–4 is tested before the plain digits, which is why Shift+1 reaches index 11 rather than 1.
    /// </summary>
    private void GoToLevel()
    {
        bool changeScene = false;

        if ((Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)))
        {
            var bai = RG.gm.missionManager.selectedMissionBranchAndIndex;
            var all = RG.gm.levelTypes.GetAllLevelTypes();

            // Needs a selected branch and a next level in it. At (2, 3) in a branch of 5 it moves
            // to (2, 4); at (2, 4) it does nothing because 5 > 5 is false.
            if (bai.x > -1 && all[bai.x].Count > bai.y + 1)
            {
                RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(bai.x, bai.y + 1);
                changeScene = true;
            }
        }
        else if (Input.GetKeyDown(KeyCode.S) && !GameManager.hrManager.shopSignSr.enabled)
        {
            // Testing enabled first makes S start the sign animation only once.
            GameManager.hrManager.shopSignSr.enabled = true;
            GameManager.hrManager.shopSignAnimator.SetTrigger("init");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha0) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 10);
            // The direct jumps set levelIsNotLoaded; the Enter path does not.
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 11);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 12);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 13);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 14);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 0);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 1);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 2);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 3);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 4);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 5);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 6);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 7);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 8);
            LevelManager.levelIsNotLoaded = true;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            changeScene = true;
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(0, 9);
            LevelManager.levelIsNotLoaded = true;
        }

        if (changeScene)
        {
            // Runs on this component's coroutine, passing magenta as the first colour and black as
            // the second.
            StartCoroutine(GameManager.instance.
            goToSceneWithTransition(GameManager.GameScene.LevelGameplayScene,
              Color.magenta,
              Color.black,
              () =>
              {
                  RG.gm.cameraController.StartChromaticAberration(false);
              }));
        }
    }

    /// <summary>
    /// Handler for every Unity log message. It records the message even while debug mode is off, so
    /// earlier logs appear once the overlay is enabled.
    /// </summary>
    private void GetLogMessage(string logString, string stackTrace, LogType type)
    {
        logs.Add(logString + " (" + type.ToString() + ")");
        UpdateDebugText();
    }

    private void UpdateDebugText()
    {
        // When either flag is off, each new log clears the HUD text.
        if (!isDebugEnabled || logs == null || !isDebugTextOnScreenEnabled)
        {
            RG.gm.hudManager.debugText.text = "";
            return;
        }

        string log = "";

        int start = Mathf.Max(logs.Count - 15, 0);

        for (int i = start; i < logs.Count; i++)
            log += (i == start ? "" : "\n") + logs[i];

        log += "\n";

        RG.gm.hudManager.debugText.text = log;
    }
}
