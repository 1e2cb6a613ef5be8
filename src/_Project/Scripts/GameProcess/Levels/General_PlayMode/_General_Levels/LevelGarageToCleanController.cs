/*
 * Runs a garage door that the player opens with the Action button. The door unlocks once more than
 * one second has passed and the first item is cleaned. Over the door collider the cursor becomes a
 * pointer, and pressing Action with the character past the reach line animates the door 70 units
 * up. A diagonal test on the character hides wallObjects, and items 1 and 2 stay locked while the
 * door is locked or the walls show. Level start resets this only in GarageClean levels.
 */
using System.Collections;
using UnityEngine;

public class LevelGarageToCleanController : MonoBehaviour
{

    public Collider2D doorCollider;
    public GameObject door;
    public GameObject wallObjects;

    public bool testIn;

    /// <summary>
    /// Offset of the diagonal line y = doorPosition - 0.5x used for the wall test and, shifted by
    /// 45, for the reach test.
    /// </summary>
    public float doorPosition = -45f;
    /// <summary>
    /// -1 means no door animation is running; from 0 to 1 it holds the seconds elapsed in the
    /// current move.
    /// </summary>
    private float doorTimer = -1;
    [SerializeField] private bool isDoorOpened;
    [SerializeField] private bool isDoorLocked;
    private Vector3 startDoorPosition;
    private Vector3 endDoorPosition;

    private float levelTimer;

    private void Start()
    {
        GameManager.lm.onLevelStartAction += OnLevelGarageToCleanStart;
        OnLevelGarageToCleanStart();
    }

    private void Update()
    {
        levelTimer += Time.deltaTime;
        // Unlocking waits more than a second after level start and for the first item to be
        // cleaned; it never relocks here.
        if (levelTimer > 1 && GameManager.lm.itemsToClean[0].isCleaned && isDoorLocked) isDoorLocked = false;
        
        Vector3 p = GameManager.character.transform.position;
        testIn = p.y > doorPosition - p.x * 0.5f;
        if (testIn && wallObjects.activeSelf) wallObjects.SetActive(false);
        else if (!testIn && !wallObjects.activeSelf) wallObjects.SetActive(true);

        if (doorTimer > -1)
        {
            doorTimer += Time.deltaTime;

            // isDoorOpened has already flipped, so opening eases in with t^3 and closing starts
            // fast with t^0.3; at t = 0.5 opening has covered 12.5% and closing about 81%.
            door.transform.position = Vector3.Lerp(startDoorPosition, endDoorPosition, Mathf.Pow(doorTimer, (isDoorOpened ? 3 : 0.3f)));

            if (doorTimer > 1)
            {
                doorTimer = -1;
                // Snaps to the end position and ends the moving sound when the second is up.
                door.transform.position = endDoorPosition;
                RG.sound.StopSound(SoundTypes.SoundType.GarageDoorMoving);
                RG.sound.PlaySound(isDoorOpened ? SoundTypes.SoundType.GarageDoorEnd1 : SoundTypes.SoundType.GarageDoorEnd2, 1);
            }
        }

        if (!isDoorLocked && !isDoorOpened && doorCollider.OverlapPoint(GameManager.instance.cursor.transform.position))
        {
            GameManager.lm.cursorController.cursorView.SetPointSprite();

            // The reach line sits 45 units below the wall line, so the door can be used from a
            // wider area.
            bool isUnderTheDoor = p.y > doorPosition - 45f - p.x * 0.5f;

            // A clear (hidden) cursor is left alone; otherwise it is white when the door can be
            // used and gray when not.
            if (GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color != Color.clear)
                GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color = (isUnderTheDoor && !isDoorLocked) ? Color.white : Color.gray;

            if (isUnderTheDoor && RG.input.GetButtonDown(RgInputManager.GameButtonType.Action, false))
            {
                StartCoroutine(ToggleDoor());
            }
        }
        else
        {
            // Restores the default cursor unless it is showing the take sprite.
            if (!GameManager.lm.cursorController.cursorView.IsTakeSprite()) GameManager.lm.cursorController.cursorView.SetDefaultSprite();
        }

        // Items 1 and 2 stay unpaintable while the door is locked or the walls are shown.
        if (isDoorLocked || wallObjects.activeSelf)
        {
            RG.gm.levelManager.itemsToClean[1].shaderBuffer.isLocked = true;
            RG.gm.levelManager.itemsToClean[1].shaderBufferAdd.isLocked = true;
            RG.gm.levelManager.itemsToClean[2].shaderBuffer.isLocked = true;
            RG.gm.levelManager.itemsToClean[2].shaderBufferAdd.isLocked = true;
        }
        else
        {
            RG.gm.levelManager.itemsToClean[1].shaderBuffer.isLocked = false;
            RG.gm.levelManager.itemsToClean[1].shaderBufferAdd.isLocked = false;
            RG.gm.levelManager.itemsToClean[2].shaderBuffer.isLocked = false;
            RG.gm.levelManager.itemsToClean[2].shaderBufferAdd.isLocked = false;
        }
    }

    private void OnLevelGarageToCleanStart()
    {
        if (RG.gm.currentLevelType == LevelType.GarageClean)
        {
            isDoorOpened = false;
            isDoorLocked = true;
            doorTimer = -1;
            // The closed door sits at the world origin.
            door.transform.position = Vector3.zero;
            levelTimer = 0;
            doorCollider.gameObject.SetActive(true);
        }
    }

    private IEnumerator ToggleDoor()
    {
        // Hides the first item to clean as soon as the door starts moving.
        GameManager.lm.itemsToClean[0].gameObject.SetActive(false);
        RG.sound.PlaySound(SoundTypes.SoundType.GarageDoorMoving, 1f);
        doorTimer = 0;
        startDoorPosition = door.transform.position;
        // The target is chosen before the flag flips: the origin when closing, 70 units up when
        // opening.
        endDoorPosition = isDoorOpened ? Vector3.zero : Vector3.zero + Vector3.up * 70f;
        isDoorOpened = !isDoorOpened;
        GameManager.lm.cursorController.cursorView.SetDefaultSprite();

        yield return new WaitForSeconds(0.5f);

        // Half a second into the move, the collider is disabled if the door is now open and
        // re-enabled if it is closed.
        doorCollider.gameObject.SetActive(!isDoorOpened);
    }
}
