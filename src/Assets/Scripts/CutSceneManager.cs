/*
 * Plays a cut scene as a timed run of segment GameObjects, with one segment shown at a time.
 * StartCutScene hides every segment and calls NextScene without advancing. NextScene shows segment
 * 0, loads its duration from the matching TimerGroup and sets that segment's fade and prop state.
 * Each frame Update counts the shared timer down, advances when it expires, drives the black
 * overlay, runs per-segment animations keyed to the time left, and handles a two-press skip. When
 * the segments run out or a skip is confirmed, CloseScene stops updates and starts a transition to
 * another scene.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Serialization;

public class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// Seconds left in the current segment. Update counts it down and NextScene reloads it, so
    /// every per-segment animation is keyed to time remaining, not time elapsed.
    /// </summary>
    public float timer = 0;

    /// <summary>
    /// Cast to int, it picks the entry in both scenes and timers, so both lists must follow the
    /// enum's order.
    /// </summary>
    public CutSceneType currentCutScene;

    [SerializeField]
    public List<SceneGroup> scenes;

    [FormerlySerializedAs("timersIntro")]
    public List<TimerGroup> timers;

    /// <summary>
    /// These lists are addressed by fixed indexes in NextScene and Update, so reordering them in
    /// the inspector changes which object each step touches.
    /// </summary>
    public List<GameObject> customObjects;
    public List<SpriteRenderer> customSpriteRenderers;
    public List<Animator> customAnimators;
    public List<RuntimeAnimatorController> customAnimationControllers;
    public List<Sprite> customSprites;
    public List<TextMeshProUGUI> customTexts;
    public List<Vector3> customVectors;

    /// <summary>
    /// Full-screen black overlay whose alpha Update rewrites every frame.
    /// </summary>
    public SpriteRenderer blackForegroundSr;
    public TextMeshProUGUI textSkipTheScene;

    /// <summary>
    /// Index into the current SceneGroup's sceneSegments; it passes the last index only on the way
    /// to CloseScene.
    /// </summary>
    private int currentSceneSegmentId = 0;

    /// <summary>
    /// Seconds before a segment ends when the fade to black starts; 0 turns that fade off.
    /// </summary>
    private float blackForegroundInThreshold = 0;
    /// <summary>
    /// Current alpha of the fade out of black at a segment's start; while it is above 0 it takes
    /// priority over the fade to black.
    /// </summary>
    private float blackForegroundOutAlpha = 0;
    /// <summary>
    /// Only tested for being above 0, as the switch that allows the fade to black.
    /// </summary>
    private float blackForegroundInAlpha = 0;

    /// <summary>
    /// -1 means no skip prompt is showing; a positive value is the seconds left to confirm the skip
    /// with a second press.
    /// </summary>
    private float timerPressAgain = -1;

    /// <summary>
    /// With doNotIncrease set (as StartCutScene calls it), segment 0 is shown without hiding or
    /// advancing anything. Otherwise the current segment is hidden, the index grows, and once it
    /// passes the last segment the scene closes instead. A shown segment gets its duration and its
    /// per-type setup.
    /// </summary>
    private void NextScene(bool doNotIncrease = false)
    {
        Debug.Log("NextScene");

        if (!doNotIncrease)
        {
            scenes[(int)currentCutScene].sceneSegments[currentSceneSegmentId].SetActive(false);
            currentSceneSegmentId += 1;
        }

        // Example: with three segments the index reaches 3 after the last one, so CloseScene runs
        // and no timer is read.
        if (currentSceneSegmentId >= scenes[(int)currentCutScene].sceneSegments.Count)
        {
            CloseScene();
            return;
        }

        // Assigning rather than adding drops any overshoot below zero left from the previous
        // segment.
        timer = timers[(int)currentCutScene].segmentTimers[currentSceneSegmentId];
        scenes[(int)currentCutScene].sceneSegments[currentSceneSegmentId].SetActive(true);

        if (currentCutScene == CutSceneType.Intro)
        {
            if (currentSceneSegmentId == 0)
            {
                RG.sound.PlayMusic(MusicTrackTypes.MusicTrackType.MusicSceneIntro, false);

                // Hides sprite renderer 0 and puts objects 0 and 1 off to the sides at x = ±150,
                // the start points for Update's fade-in and slide between 2.5 and 1.5 seconds
                // left.
                var color = customSpriteRenderers[0].color;
                customSpriteRenderers[0].color = new Color(color.r, color.g, color.b, 0);

                customObjects[0].transform.position = new Vector3(150, 0);
                customObjects[1].transform.position = new Vector3(-150, 0);

                // At speed 0.85 the overlay goes from black to clear in about 1 / 0.85 ≈ 1.18 s;
                // the later segments use 1.45, about 0.69 s.
                blackForegroundOutAlpha = 1;
                blackForegroundOutSpeed = 0.85f;

                blackForegroundInThreshold = 0.25f;
                blackForegroundInAlpha = 1;
            }
            else if (currentSceneSegmentId == 1)
            {
                blackForegroundOutAlpha = 1;
                blackForegroundOutSpeed = 1.45f;

                blackForegroundInThreshold = 0.15f;
                blackForegroundInAlpha = 1;

                // Sets the start state that Update changes later in this segment: at 1.8 s left
                // object 5 appears, and at 1.5 s object 4 replaces object 3.
                customObjects[3].SetActive(true);
                customObjects[4].SetActive(false);
                customObjects[5].SetActive(false);
            }
            else if (currentSceneSegmentId == 2)
            {
                customSpriteRenderers[1].sprite = customSprites[0];

                blackForegroundOutAlpha = 1;
                blackForegroundOutSpeed = 1.45f;

                blackForegroundInThreshold = 0.15f;
                blackForegroundInAlpha = 1;
            }
            else if (currentSceneSegmentId == 3)
            {
                customSpriteRenderers[2].sprite = customSprites[4];

                blackForegroundOutAlpha = 1;
                blackForegroundOutSpeed = 1.45f;

                blackForegroundInThreshold = 0.15f;
                blackForegroundInAlpha = 1;
            }
            else if (currentSceneSegmentId == 4)
            {
                // An x of 1 arms the one-shot "run" trigger in Update's segment 4 branch.
                customVectors[0] = new Vector3(1, 0);

                blackForegroundOutAlpha = 1;
                blackForegroundOutSpeed = 1.45f;
                // A threshold of 1 makes this segment fade to black over its whole last second.
                blackForegroundInThreshold = 1;
                blackForegroundInAlpha = 1;

                // 6.33 equals 1 + 5.33, the value Update's zoom begins from, so there is no jump
                // when the zoom starts.
                customObjects[6].transform.localScale = new Vector3(6.33f, 6.33f, 6.33f);
                customSpriteRenderers[3].color = new Color(1, 1, 1, 1);
            }
        }
        else if (currentCutScene == CutSceneType.Ending)
        {
            if (currentSceneSegmentId == 0)
            {
                RG.sound.PlayMusic(MusicTrackTypes.MusicTrackType.MusicSceneEnding, false);

                customSpriteRenderers[4].sprite = customSprites[3];

                blackForegroundOutAlpha = 1;
                blackForegroundOutSpeed = 1.45f;
                blackForegroundInThreshold = 0.15f;
                blackForegroundInAlpha = 1;
            }
            else if (currentSceneSegmentId == 1)
            {
                blackForegroundInAlpha = 1;
                blackForegroundOutAlpha = 1;
                blackForegroundInThreshold = 0.15f;
                blackForegroundOutSpeed = 1.45f;
            }
            else if (currentSceneSegmentId == 2)
            {
                // Copies text 0 into text 1 and puts object 7 at y = -180, from which Update
                // scrolls it upward.
                customTexts[1].text = customTexts[0].text;
                customObjects[7].transform.localPosition = new Vector3(0, -180, 0);

                blackForegroundInAlpha = 1;
                blackForegroundOutAlpha = 1;
                blackForegroundInThreshold = 0.15f;
                blackForegroundOutSpeed = 1.45f;
            }
        }
    }

    /// <summary>
    /// Alpha lost per second while fading out of black; NextScene sets it per segment.
    /// </summary>
    private float blackForegroundOutSpeed = 1;

    /// <summary>
    /// The countdown and any advance come first, so the fade and animation code in the same frame
    /// already see the new segment's timer. Animations keep running during a transaction block;
    /// only skip input stops.
    /// </summary>
    private void Update()
    {
        if (isClosing) return;

        timer -= Time.deltaTime;

        // At most one segment advances per frame.
        if (timer < 0) NextScene();

        if (blackForegroundOutAlpha > 0)
        {
            blackForegroundSr.color = new Color(0, 0, 0, blackForegroundOutAlpha);
            blackForegroundOutAlpha -= Time.deltaTime * blackForegroundOutSpeed;
        }
        else if (blackForegroundInAlpha > 0 && timer < blackForegroundInThreshold && blackForegroundInThreshold != 0)
        {
            // Alpha rises from 0 to 1 as the timer runs from the threshold to 0. Example:
            // threshold 0.15 and timer 0.075 give 1 - 0.5 = 0.5, so alpha is 0.5.
            float curveTimer = 1 - timer / blackForegroundInThreshold;
            blackForegroundSr.color = new Color(0, 0, 0, Mathf.Lerp(0, 1, curveTimer));
        }
        else blackForegroundSr.color = new Color(0, 0, 0, 0);

        if (currentCutScene == CutSceneType.Intro)
        {
            if (currentSceneSegmentId == 0)
            {
                var color = customSpriteRenderers[0].color;

                // Between 2.5 and 1.5 s left curveTimer goes from 0 to 1, and alpha is curveTimer²
                // × 0.35; at 2.0 s that is 0.25 × 0.35 = 0.0875. After that it holds at 0.35.
                if (timer < 2.5f && timer > 1.5f)
                {
                    var curveTimer = 1 - (timer - 1.5f);
                    customSpriteRenderers[0].color = new Color(color.r, color.g, color.b, curveTimer * curveTimer * 0.35f);
                }
                else if (timer < 1.5f)
                {
                    customSpriteRenderers[0].color = new Color(color.r, color.g, color.b, 0.35f);
                }

                if (timer < 2.5f && timer > 1.5f)
                {
                    var curveTimer = 1 - (timer - 1.5f);

                    // The fourth power puts most of the slide near the end. At 2.0 s left the
                    // curve is 0.5, giving 0.0625, so x ≈ 150 - 102 × 0.0625 ≈ 143.6.
                    customObjects[0].transform.position = Vector3.Lerp(new Vector3(150, 0), new Vector3(48, 2), Mathf.Pow(curveTimer, 4));
                    customObjects[1].transform.position = Vector3.Lerp(new Vector3(-150, 0), new Vector3(-48, 2), Mathf.Pow(curveTimer, 4));
                }
                else if (timer < 1.5f)
                {
                    customObjects[0].transform.position = new Vector3(48, 2);
                    customObjects[1].transform.position = new Vector3(-48, 2);
                }
            }
            else if (currentSceneSegmentId == 1)
            {
                // The activeSelf checks make each swap happen only once instead of every frame.
                if (timer < 1.5f && customObjects[3].activeSelf)
                {
                    customObjects[3].SetActive(false);
                    customObjects[4].SetActive(true);
                }

                if (timer < 1.8f && !customObjects[5].activeSelf)
                {
                    customObjects[5].SetActive(true);
                }
            }
            else if (currentSceneSegmentId == 2)
            {
                // Steps the sprite through frames 0 to 3 as time runs out. Above 1.85 s it shows
                // frame 0, and below 1.65 s frame 3, with each middle frame lasting 0.1 s.
                if (timer < 1.65f) customSpriteRenderers[1].sprite = customSprites[3]; else
                    if (timer < 1.75f) customSpriteRenderers[1].sprite = customSprites[2]; else
                            if (timer < 1.85f) customSpriteRenderers[1].sprite = customSprites[1]; else
                                customSpriteRenderers[1].sprite = customSprites[0];
            }
            else if (currentSceneSegmentId == 3)
            {
                if (timer < 2.4f) customSpriteRenderers[2].sprite = customSprites[7]; else
                    if (timer < 2.5f) customSpriteRenderers[2].sprite = customSprites[6]; else
                            if (timer < 2.6000001f) customSpriteRenderers[2].sprite = customSprites[5]; else
                                customSpriteRenderers[2].sprite = customSprites[4];
            }
            else if (currentSceneSegmentId == 4)
            {
                // Testing x == 1 and then zeroing it fires the trigger once per run of this
                // segment; NextScene re-arms it.
                if (timer < 3f && customVectors[0].x == 1)
                {
                    customVectors[0] = Vector3.zero;
                    customAnimators[0].SetTrigger("run");
                }

                if (timer < 5f && timer > 4f)
                {
                    // Between 5 and 4 s left, n = (1 - (timer - 4))² and scale = 1 + 5.33 × (1 -
                    // n). At 5 s that gives 6.33, at 4.5 s n = 0.25 and scale ≈ 5.0, and at 4 s it
                    // gives 1.
                    float normalizedTimer = 1 - (timer - 4f);
                    normalizedTimer *= normalizedTimer;

                    float scale = 1 + 5.33f * (1 - (normalizedTimer));
                    customObjects[6].transform.localScale = new Vector3(scale, scale, scale);
                }
                else if (timer < 4f)
                {
                    customObjects[6].transform.localScale = new Vector3(1, 1, 1);
                }

                if (timer < 5f && timer > 4f)
                {
                    float normalizedTimer = 1 - (timer - 4f);
                    // Alpha is 1 - t³ over the same second; at 4.5 s left t = 0.5, so alpha is
                    // 0.875.
                    customSpriteRenderers[3].color = new Color(1, 1, 1, 1 - normalizedTimer * normalizedTimer * normalizedTimer);
                }
                else if (timer < 4f)
                {
                    customSpriteRenderers[3].color = new Color(1, 1, 1, 0);
                }
            }
        }
        else if (currentCutScene == CutSceneType.Ending)
        {
            if (currentSceneSegmentId == 0)
            {
                // Steps backward from frame 3 (above 1.39 s) to frame 0 (below 1.09 s), 0.15 s per
                // frame.
                if (timer < 1.09f) customSpriteRenderers[4].sprite = customSprites[0]; else
                    if (timer < 1.24f) customSpriteRenderers[4].sprite = customSprites[1]; else
                            if (timer < 1.3900001f) customSpriteRenderers[4].sprite = customSprites[2]; else
                                customSpriteRenderers[4].sprite = customSprites[3];
            }
            else if (currentSceneSegmentId == 2)
            {
                // Scrolls up at 60 × 0.23 = 13.8 units per second, whatever the frame rate.
                customObjects[7].transform.localPosition += new Vector3(0, Time.deltaTime * 60 * 0.23f, 0);
            }
        }

        if (GameManager.isTransactionBlock) return;

        if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Action))
        {
            // The first press only shows the hint and opens a 2.5 s window; a second press inside
            // that window closes the scene.
            if (timerPressAgain > 0) CloseScene();
            else
            {
                timerPressAgain = 2.5f;

                string psButton = "<sprite=2>";
                string xboxButton = "<sprite=4>";

                // In gamepad mode the localized hint is given a sprite tag for either the PS or
                // the other pad layout; otherwise the mouse hint is used.
                textSkipTheScene.text =
                  RG.input.IsGamepadMode() ?
                  LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.skip_hint_gamepad", null, UnityEngine.Localization.Settings.FallbackBehavior.UseProjectSettings, new object[] { RG.input.IsGamepadPS() ? psButton : xboxButton }) :
                  LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.skip_hint_mouse");
            }
        }

        if (timerPressAgain > 0)
        {
            timerPressAgain -= Time.deltaTime;
        }
        else
        {
            // The > -1 guard clears the hint only once, on the frame the window runs out.
            if (timerPressAgain > -1)
            {
                timerPressAgain = -1;
                textSkipTheScene.text = "";
            }
        }
    }

    /// <summary>
    /// Resets skip and closing state and hides the segments, then shows segment 0. It sets a
    /// chromatic offset that CloseScene puts back to 0. Starting the ending also reports the
    /// story-finished achievement.
    /// </summary>
    public void StartCutScene(CutSceneType cutSceneType)
    {
        Debug.Log("run cutscene: " + cutSceneType.ToString());
        if (cutSceneType == CutSceneType.Ending)
        {
            RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.FINISH_STORY);
        }

        currentCutScene = cutSceneType;

        RG.gm.cameraController.cameraMaterial.SetFloat("_ChromaticOffset", 0.002f);
        textSkipTheScene.text = "";
        isClosing = false;
        timerPressAgain = -1;

        // Hides the segments of every group, not just the chosen one, so objects left active by
        // another cut scene don't show.
        scenes.ForEach((so) => so.sceneSegments.ForEach((sceneSegmentObject) => sceneSegmentObject.SetActive(false)));

        currentSceneSegmentId = 0;
        NextScene(true);
    }

    /// <summary>
    /// Editor context-menu entries; they go through RG.gm.RunCutScene rather than calling
    /// StartCutScene directly.
    /// </summary>
    [ContextMenu("DebugRunEndingAnimation")]
    public void DebugRunEndingAnimation()
    {
        RG.gm.RunCutScene(CutSceneType.Ending);
    }

    [ContextMenu("DebugRunIntroAnimation")]
    public void DebugRunIntroAnimation()
    {
        RG.gm.RunCutScene(CutSceneType.Intro);
    }

    /// <summary>
    /// Set by CloseScene and cleared by StartCutScene; while it is true, Update returns at once.
    /// </summary>
    bool isClosing = false;

    /// <summary>
    /// Setting the timer to 9999 keeps it from reaching zero again. The intro then selects a
    /// mission and loads the gameplay scene; the ending loads the home room with its colour. Both
    /// restart chromatic aberration after the transition.
    /// </summary>
    private void CloseScene()
    {
        isClosing = true;
        timer = 9999;
        RG.gm.cameraController.cameraMaterial.SetFloat("_ChromaticOffset", 0);

        if (currentCutScene == CutSceneType.Intro)
        {
            // Selects index 0 of the last branch: with 7 level-type lists that is (6, 0).
            RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(GameManager.instance.levelTypes.GetAllLevelTypes().Count - 1, 0);
            GameManager.instance.StartCoroutine(GameManager.instance.goToSceneWithTransition(GameManager.GameScene.LevelGameplayScene, Color.black, Color.black, () =>
            {
                RG.gm.cameraController.StartChromaticAberration(false);
            }));
        }
        else if (currentCutScene == CutSceneType.Ending)
        {
            GameManager.instance.StartCoroutine(GameManager.instance.goToSceneWithTransition(GameManager.GameScene.TheHomeRoomScene, Color.black, GameManager.instance.screenTransitionController.homeRoomColor, () =>
            {
                RG.gm.cameraController.StartChromaticAberration(false);
            }));
        }
    }
}
