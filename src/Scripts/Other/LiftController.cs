/*
 * Moves a platform while the aim point rests on one of four arrow colliders during room washing.
 * It speeds up toward movingSpeedMax and slows three times faster on release, and it stays inside
 * one of three hard-coded areas chosen by boundsIndex. Each frame's displacement is passed to the
 * character controller so the player rides along. It also starts, stops and modulates the elevator
 * sound by speed, and returns to its start position when a level starts.
 */
using System.Collections.Generic;
using System.Runtime;
using UnityEngine;
using UnityEngine.Serialization;

public class LiftController : MonoBehaviour
{
    [FormerlySerializedAs("movingSpeed")] public float movingSpeedMax = 0.01f;
    public float speedIncConst = 0.01f;
    public Collider2D leftArrowCollider;
    public Collider2D rightArrowCollider;
    public Collider2D upArrowCollider;
    public Collider2D downArrowCollider;
    
    public float boundsIndex;

    public bool isDisabled;

    public Vector2 test;

    private List<Collider2D> arrowColliders;
    private List<Vector3> arrowDirections;

    private float currentSpeed;
    private Vector3 currentDirection;
    
    bool isElevatorSoundPlaying;

    Vector3 initPosition;

    void Start()
    {
        arrowColliders = new List<Collider2D>();

        arrowColliders.Add(leftArrowCollider);
        arrowColliders.Add(rightArrowCollider);
        arrowColliders.Add(upArrowCollider);
        arrowColliders.Add(downArrowCollider);

        arrowDirections = new List<Vector3>();
        // Directions pair by index with the colliders: left, right, up, down. The sideways moves
        // climb 1 for every 2 across, the same slope as the 0.5 in the bounds below.
        arrowDirections.Add(new Vector3(-2, -1));
        arrowDirections.Add(new Vector3(2, 1));
        arrowDirections.Add(new Vector3(0, 2));
        arrowDirections.Add(new Vector3(0, -2));
        GameManager.lm.onLevelStartAction += OnLevelStart;

        initPosition = transform.position;
    }

    void OnLevelStart()
    {
        if (gameObject.activeInHierarchy)
        {
            // A start position exactly at the origin counts as unset, and the lift is not moved.
            if (initPosition != Vector3.zero)
            {
                transform.position = initPosition;
                currentSpeed = 0;
            }
        }
    }

    private void OnDisable()
    {
        // Disabling the lift silences the sound and lets it restart the next time the lift moves.
        RG.sound.StopSound(SoundTypes.SoundType.Elevator);
        isElevatorSoundPlaying = false;
    }

    void Update()
    {

        if (isDisabled) return;

        bool isAnyArrowClicked = false;
        
        if (RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing)
        {
            for (int i = 0; i < arrowColliders.Count; i++)
            {
                // If the aim overlaps several arrows, the last one in list order wins.
                if (arrowColliders[i].OverlapPoint(GameManager.aimPosition))
                {
                    isAnyArrowClicked = true;
                    currentDirection = arrowDirections[i];
                }
            }
        }

        // With both defaults at 0.01, holding reaches full speed after one second and release
        // stops the lift in a third of a second. currentDirection is kept, so the lift coasts
        // along the last arrow while slowing.
        currentSpeed = Mathf.Clamp(isAnyArrowClicked ? currentSpeed + Time.deltaTime * speedIncConst : currentSpeed - Time.deltaTime * speedIncConst * 3, 0, movingSpeedMax);

        if (currentSpeed > 0)
        {
            if (!isElevatorSoundPlaying)
            {
                isElevatorSoundPlaying = true;
                RG.sound.PlaySound(SoundTypes.SoundType.Elevator, 1f);
            }
            var lastPos = transform.position;

            // Speed is a step per frame, not scaled by deltaTime.
            transform.position += currentDirection * currentSpeed;

            // for saving bounds
            if (boundsIndex == 0)
            {
                // Area 0 is the rectangle x -83..116, y -13..361; a clamp on one axis also reverts
                // the other axis to its previous value.
                if (transform.position.x < -83f)
                {
                    transform.position = new Vector3(-83, lastPos.y);
                }
                if (transform.position.x > 116)
                {
                    transform.position = new Vector3(116, lastPos.y);
                }
                if (transform.position.y < -13)
                {
                    transform.position = new Vector3(lastPos.x, -13f);
                }
                if (transform.position.y > 361)
                {
                    transform.position = new Vector3(lastPos.x, 361f);
                }
            }
            else if(boundsIndex == 1)
            {
                // Area 1 is the band between y = 78 + 0.5x and y = 228 + 0.5x for x from -123 to
                // 2; at x = -50, y must stay between 53 and 203.
                if (transform.position.x < -123)
                {
                    transform.position = new Vector3(-123f, lastPos.y);
                }
                if (transform.position.x > 2)
                {
                    transform.position = new Vector3(2f, lastPos.y);
                }
                if (transform.position.y > 228f + transform.position.x * 0.5f)
                {
                    transform.position = new Vector3(lastPos.x, 228f + transform.position.x * 0.5f);
                }
                if (transform.position.y < 78f + transform.position.x * 0.5f)
                {
                    transform.position = new Vector3(lastPos.x, 78f + transform.position.x * 0.5f);
                }
                else if (transform.position.y < 138f + transform.position.x * 0.5f && transform.position.x > -79)
                {
                    // Right of x = -79, the part of the band below y = 138 + 0.5x is off limits
                    // (below 113 at x = -50), and entering it undoes the whole step.
                    transform.position = lastPos;
                }
            }
            else if (boundsIndex == 2)
            {
                // Area 2 is the band between y = 50 + 0.5x and y = 136 + 0.5x for x from -85 to
                // -22.
                if (transform.position.x < -85)
                {
                    transform.position = new Vector3(-85f, lastPos.y);
                }
                if (transform.position.x > -22)
                {
                    transform.position = new Vector3(-22f, lastPos.y);
                }
                if (transform.position.y > 136 + transform.position.x * 0.5f)
                {
                    transform.position = new Vector3(lastPos.x, 136f + transform.position.x * 0.5f);
                }
                if (transform.position.y < 50 + transform.position.x * 0.5f)
                {
                    transform.position = new Vector3(lastPos.x, 50f + transform.position.x * 0.5f);
                }
            }

            // Only the displacement after clamping is forwarded; the character's next FixedUpdate
            // consumes it.
            RG.gm.levelManager.characterController.updateOfPositionFromMovingPlatforms += (Vector2)(transform.position - lastPos);
        }
        else if(isElevatorSoundPlaying)
        {
            RG.sound.StopSound(SoundTypes.SoundType.Elevator);
            isElevatorSoundPlaying = false;
        }

        // The speed parameter is normalized to 0..1, so 0.005 out of 0.01 gives 0.5.
        if (isElevatorSoundPlaying)
            RG.sound.SetParameterToSound("Speed", SoundTypes.SoundType.Elevator, currentSpeed / movingSpeedMax);
    }
}
