/*
 * Runs the vent level. Once item 0 is cleaned, aiming a pickaxe or axe near each of two bolts
 * knocks it out. With both bolts gone, the vent cover falls, cleaning unlocks on items 2 to 4, and
 * a wall can hide when the player crosses a sloped line. The lift is enabled only while a trigger
 * reports the player inside it, and room or lift edge objects switch by the lift's height. The
 * level-start handler restores the cover, bolts, speed and lift flag.
 */
using UnityEngine;

public class LevelVent : MonoBehaviour
{
    public float wallThreshold1;
    public GameObject wallObject;
    public GameObject ventCover;
    public GameObject boltLeft;
    public GameObject boltRight;

    public LiftController liftController;
    public GameObject roomEdgesGo;
    public GameObject liftEdgesGo;
    public GameObject boltOutPrefab;

    public TriggerDetector liftTriggerDetector;

    /// <summary>
    /// The cover's fall speed, reset to 60 and increased by 5 every falling frame, so it
    /// accelerates per frame rather than per second.
    /// </summary>
    float speed;

    [SerializeField]
    bool isPlayerInLift;

    void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelVentStart;
        OnLevelVentStart();
    }

    void Update()
    {
        Vector3 playerPosition = GameManager.character.transform.position;
        // True above the line y = wallThreshold1 + x/2, or left of x = -107 while the player is
        // not in the lift.
        bool isPlayerBottomRight = playerPosition.y > wallThreshold1 + playerPosition.x * 0.5f || (!isPlayerInLift && playerPosition.x < -107f);

        // The wall stays up while either bolt remains, whatever the player's position.
        if (isPlayerBottomRight && !boltLeft.activeSelf && !boltRight.activeSelf)
        {
            if (wallObject.activeSelf)
            {
                wallObject.SetActive(false);
            }
        }
        else if (!isPlayerBottomRight || boltLeft.activeSelf || boltRight.activeSelf)
        {
            if (!wallObject.activeSelf)
            {
                wallObject.SetActive(true);
            }
        }

        // The cover falls until its y passes -500 and then stays there until level start.
        if (!boltLeft.activeSelf && !boltRight.activeSelf && ventCover.transform.position.y > -500f)
        {
            speed += 5f;
            ventCover.transform.position += Vector3.down * speed * Time.deltaTime;
        }

        // Items 2, 3 and 4 stay locked until both bolts are gone; the flags are rewritten every
        // frame.
        if (!boltLeft.activeSelf && !boltRight.activeSelf)
        {
            RG.gm.levelManager.itemsToClean[2].shaderBuffer.isLocked = false;
            RG.gm.levelManager.itemsToClean[2].shaderBufferAdd.isLocked = false;
            RG.gm.levelManager.itemsToClean[3].shaderBuffer.isLocked = false;
            RG.gm.levelManager.itemsToClean[3].shaderBufferAdd.isLocked = false;
            RG.gm.levelManager.itemsToClean[4].shaderBuffer.isLocked = false;
            RG.gm.levelManager.itemsToClean[4].shaderBufferAdd.isLocked = false;
        }
        else
        {
            RG.gm.levelManager.itemsToClean[2].shaderBuffer.isLocked = true;
            RG.gm.levelManager.itemsToClean[2].shaderBufferAdd.isLocked = true;
            RG.gm.levelManager.itemsToClean[3].shaderBuffer.isLocked = true;
            RG.gm.levelManager.itemsToClean[3].shaderBufferAdd.isLocked = true;
            RG.gm.levelManager.itemsToClean[4].shaderBuffer.isLocked = true;
            RG.gm.levelManager.itemsToClean[4].shaderBufferAdd.isLocked = true;
        }


        if (RG.gm.levelManager.itemsToClean[0].isCleaned &&
            RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing &&
            (ToolTypes.tool == ToolTypes.ToolType.Pickaxe || ToolTypes.tool == ToolTypes.ToolType.Axe))
        {
            // A bolt is removed when the aim is within 10 units. Only the left bolt's spawned
            // prefab gets a linear update of (-35, 0).
            if (boltLeft.activeSelf && Vector3.Distance(GameManager.aimPosition, boltLeft.transform.position) < 10f)
            {
                boltLeft.SetActive(false);
                GameObject bolt = Instantiate(boltOutPrefab, boltLeft.transform.position, Quaternion.identity);
                bolt.GetComponent<Bolt>().linearUpdates = new Vector3(-35f, 0f);

                // Both checks run after each removal, so the sound plays once, on whichever bolt
                // goes second.
                if (!boltRight.activeSelf && !boltLeft.activeSelf)
                {
                    RG.sound.PlaySound(SoundTypes.SoundType.VentCoverOut);
                }
            }

            if (boltRight.activeSelf && Vector3.Distance(GameManager.aimPosition, boltRight.transform.position) < 10f)
            {
                boltRight.SetActive(false);
                GameObject bolt = Instantiate(boltOutPrefab, boltRight.transform.position, Quaternion.identity);

                if (!boltRight.activeSelf && !boltLeft.activeSelf)
                {
                    RG.sound.PlaySound(SoundTypes.SoundType.VentCoverOut);
                }
            }
        }


        // The lift is at its bottom point when y is above 133 + x/2, and only after both bolts are
        // gone.
        bool isLiftInBottomPoint = liftController.transform.position.y > 133f + liftController.transform.position.x * 0.5f && !boltLeft.activeSelf && !boltRight.activeSelf;

        // The lift responds only while the player is in its trigger. Room edges are active at the
        // bottom point and lift edges elsewhere.
        liftController.isDisabled = !isPlayerInLift;
        roomEdgesGo.SetActive(isLiftInBottomPoint);
        liftEdgesGo.SetActive(!isLiftInBottomPoint);
    }

    private void OnLevelVentStart()
    {
        if (gameObject.activeInHierarchy)
        {
            ventCover.transform.position = new Vector3(-43f, 50f);
            boltLeft.transform.position = new Vector3(-101f, 6f);
            boltRight.transform.position = new Vector3(-25f, 44f);
            boltLeft.SetActive(true);
            boltRight.SetActive(true);

            speed = 60f;

            isPlayerInLift = false;
        }
    }

    private void OnDestroy()
    {
        RG.gm.levelManager.onLevelStartAction -= OnLevelVentStart;
    }

    /// <summary>
    /// Listeners exist only while enabled, so a disabled level ignores lift triggers. The handlers
    /// set the flag for any entering object.
    /// </summary>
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
}
