/*
 * Moves and scales an object along a raised arc from startPosition to endPosition, can later send
 * it along a second arc to outEndPosition and then destroy it, and can rotate it smoothly toward a
 * target. Each motion is driven by its own timer: tIn, tOut and timerRotation. Setting a timer to
 * zero starts that motion, and Update advances all three every frame. Start converts the relative
 * positions to world positions before the first move plays. MoveToPositionFromCurrent, GoOut and
 * SetRotationFromCurrent each restart one motion from the object's current transform.
 */
using UnityEngine;

public class MovingController : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;
    public Vector3 outEndPosition;
    
    public float duration = 1f;
    public float durationOut = 1f;
    
    public float curveValue = 1f;
    public float curveValueOut = 1f;
    
    public float startScale = 1f;
    public float endScale = 1f;
    public float outEndScale = 1f;
    
    /// <summary>
    /// The value -1 means no override; any other value pins the z coordinate while the entry move
    /// runs.
    /// </summary>
    public float overriddenZPosition = -1f;

    /// <summary>
    /// 0 gives the arced move with scaling; 1 gives a straight eased move that leaves scale alone.
    /// </summary>
    public int movingTypeId = 0;

    public bool isRelative = false;
    public bool isCamRelative = false;
    
    public bool testStartAgain = false;

    float tIn = 0f;
    /// <summary>
    /// This starts far above 2, so the exit motion and the destroy step both stay idle until GoOut
    /// sets it to 0.
    /// </summary>
    float tOut = 9990f;
    Vector3 outStartPosition;
    float outStartScale;

	[SerializeField]
    private Quaternion rotationStart;
    
	[SerializeField]
    private Quaternion rotationEnd;
    
    /// <summary>
    /// -1 means no rotation is running.
    /// </summary>
    float timerRotation = -1f;
    
    // Start is called before the first frame update
    void Start()
    {
        // The two offsets add up, so with both flags set the positions are offset by the object's
        // own position and by the camera's position.
        if (isRelative) {
            startPosition += this.transform.position;
            endPosition += this.transform.position;
        }

        if (isCamRelative) {
            startPosition += GameManager.instance.mainSfCamera.transform.position;
            endPosition += GameManager.instance.mainSfCamera.transform.position;
        }
        
        transform.position = startPosition;
    }

    public void StartAgain() {
        tIn = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (testStartAgain) {
            testStartAgain = false;
            StartAgain();
        }
        
        // When the timer passes 1 on the last frame, the clamped Lerp calls still land exactly on
        // the end values.
        if (tIn < 1f) {
            tIn += Time.deltaTime / duration;
            // The control point sits above the midpoint by curveValue. For a move from (0,0,0) to
            // (2,0,0) with curveValue 1 it is (1,1,0).
            Vector3 controlValue = (startPosition + endPosition) * .5f;
            controlValue.y += curveValue;

            if (movingTypeId == 0) {
                Vector3 line1 = Vector3.Lerp(startPosition, controlValue, tIn);
                Vector3 line2 = Vector3.Lerp(controlValue, endPosition, tIn);
            
                // The final blend uses tIn squared, so the move starts slowly. With the points
                // above and tIn 0.5, line1 is (0.5,0.5), line2 is (1.5,0.5), and the blend at 0.25
                // gives (0.75,0.5).
                transform.position = Vector3.Lerp(line1, line2, tIn*tIn);
            
                transform.localScale = Vector3.Lerp(new Vector3(startScale, startScale, 1f), new Vector3(endScale, endScale, 1f), tIn*tIn);   
            } else if (movingTypeId == 1) {
                transform.position = Vector3.Lerp(startPosition, endPosition, Helper.EaseOutPow(tIn, 4));
            }
            
            if (overriddenZPosition != -1f) {
                transform.position = new Vector3(transform.position.x, transform.position.y, overriddenZPosition);   
            }
        }

        // This runs after the entry block, so if both motions are active in the same frame, the
        // exit position is the one that takes effect.
        if (tOut < 1f) {
            tOut += Time.deltaTime / durationOut;
            Vector3 controlValueOut = (outStartPosition + outEndPosition) * .5f;
            controlValueOut.y += curveValueOut;
            
            Vector3 line1Out = Vector3.Lerp(outStartPosition, controlValueOut, tOut);
            Vector3 line2Out = Vector3.Lerp(controlValueOut, outEndPosition, tOut);
            
            transform.position = Vector3.Lerp(line1Out, line2Out, tOut*tOut);
            
            transform.localScale = Vector3.Lerp(new Vector3(outStartScale, outStartScale, 1f), new Vector3(outEndScale, outEndScale, 1f), tOut*tOut);

        } else if (tOut < 2f) {
            if (gameObject.activeSelf) {
                Destroy(gameObject);
            }
        }

        if (timerRotation > -1f) {
            // A rotation takes half a second, and the squared timer makes it start slowly.
            timerRotation += Time.deltaTime * 2f;
            
            transform.rotation = Quaternion.Slerp(rotationStart, rotationEnd, timerRotation * timerRotation);
            
            // The rotation snaps to the exact end value and returns to the idle state.
            if (timerRotation >= 1f) {
                timerRotation = -1f;
                transform.rotation = rotationEnd;
            }
        }
    }

    /// <summary>
    /// With ignoreX, only y changes and the current x and z are kept. The entry move still uses
    /// curveValue and the movingTypeId mode.
    /// </summary>
    public void MoveToPositionFromCurrent(Vector3 position, bool ignoreX = false) {
        tIn = 0f;
        startPosition = transform.position;
        endPosition = ignoreX ? new Vector3(startPosition.x, position.y, startPosition.z) : position;
    }
    
    public void SetRotationFromCurrent(Vector3 rotation) {
        timerRotation = 0f;
        rotationStart = transform.rotation;
        rotationEnd = Quaternion.Euler(rotation);
    }
    
    /// <summary>
    /// The exit move starts from the current position and from the current x scale, which is used
    /// for both axes.
    /// </summary>
    public void GoOut() {
        outStartPosition = transform.position;
        tOut = 0f;
        outStartScale = transform.localScale.x;
    }
}
