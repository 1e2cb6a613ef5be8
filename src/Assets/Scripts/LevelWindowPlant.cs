/*
 * Runs the window-plant level. While a power-washing tool is used during RoomWashing, each flower
 * near the aim point loses hp and moves through three sprites. Once no flower has hp above 0, an
 * achievement is set and the first child mini bonus is unlocked, once per level start. It also
 * enables the lift only while the player is in its trigger and switches edge objects by lift
 * height.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelWindowPlant : MonoBehaviour
{
    public List<Flower> flowers;
    public List<Sprite> flowerSprites;

    /// <summary>
    /// Squared radius: 25 means within 5 units of the aim point.
    /// </summary>
    public float sqrMagnitudeForAFlower = 25f;
    /// <summary>
    /// Hp lost per frame. From 1, a flower needs about 34, 67 and 100 frames to reach each lower
    /// sprite stage.
    /// </summary>
    public float hpDecreaser = .01f;

    public TriggerDetector liftTriggerDetector;

    [SerializeField]
    bool isLiftInBottomPoint;
    [SerializeField]
    bool isPlayerInLift;

    public LiftController liftController;
    public GameObject roomEdgesGo;
    public GameObject liftEdgesGo;

    public GameObject bindedBonusMini;

    private bool isAllFlowersCleaned;

    void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelWindowPlantStart;
        OnLevelWindowPlantStart();
    }

    void Update()
    {
        ToolTypes.ToolType tool = ToolTypes.tool;
        bool isToolCorrect = RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing &&
            (tool == ToolTypes.ToolType.PowerWashingBaseTool || tool == ToolTypes.ToolType.PowerWashingHardTool);

        for (int i = 0; i < flowers.Count; i++)
        {
            Vector3 testPoint = GameManager.aimPosition;
            if (isToolCorrect && (testPoint - flowers[i].transform.position).sqrMagnitude < sqrMagnitudeForAFlower)
            {
                flowers[i].hp -= hpDecreaser;
                // Checked from the lowest threshold up, so each hp maps to one sprite. Hp at or
                // above 0.667 leaves the sprite unchanged.
                if (flowers[i].hp < 0f)
                {
                    flowers[i].sr.sprite = flowerSprites[2];
                }
                else if (flowers[i].hp < 0.33f)
                {
                    flowers[i].sr.sprite = flowerSprites[1];
                }
                else if (flowers[i].hp < 0.667f)
                {
                    flowers[i].sr.sprite = flowerSprites[0];
                }
            }
        }

        // Here the bottom point is y below 81 + x/2.
        isLiftInBottomPoint = liftController.transform.position.y < 81f + liftController.transform.position.x * 0.5f;

        liftController.isDisabled = !isPlayerInLift;
        roomEdgesGo.SetActive(isLiftInBottomPoint);
        liftEdgesGo.SetActive(!isLiftInBottomPoint);

        if (!isAllFlowersCleaned)
        {
            // Find returns null when no flower has hp above 0, and the result converts to bool
            // through Unity's object check.
            bool isNotCleanedExists = flowers.Find(f => f.hp > 0f);
            if (!isNotCleanedExists)
            {
                // The flag makes the achievement and unlock run once, until
                // OnLevelWindowPlantStart clears it.
                isAllFlowersCleaned = true;

                RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.WATER_ALL_FLOWERS);

                UnlockABonus();
            }
        }
    }

    [ContextMenu("DebugUlock")]
    public void UnlockABonus()
    {
        // Only the first BonusMiniController under this object is unlocked; with none, nothing
        // happens. ContextMenu lets it be run from the Inspector.
        var list = gameObject.GetComponentsInChildren<BonusMiniController>().ToList();
        if (list.Count > 0)
        {
            list[0].Unlock();
        }
    }

    private void OnEnable()
    {
        liftTriggerDetector.OnEntered.AddListener(HandleEntry);
        liftTriggerDetector.OnExited.AddListener(HandleExit);
    }

    private void OnDisable()
    {
        liftTriggerDetector.OnEntered.RemoveListener(HandleEntry);
        liftTriggerDetector.OnExited.RemoveListener(HandleExit);
    }

    void HandleEntry(GameObject obj)
    {
        isPlayerInLift = true;
    }

    void HandleExit(GameObject obj)
    {
        isPlayerInLift = false;
    }

    void OnLevelWindowPlantStart()
    {
        if (gameObject.activeInHierarchy)
        {
            isPlayerInLift = false;
            flowers.ForEach(f =>
            {
                f.ResetFlower();
            });

            isAllFlowersCleaned = false;
        }
    }
}
