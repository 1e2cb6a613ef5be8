/*
 * Checks every frame whether the cursor lies inside a 2D collider and fires the enter or exit
 * callbacks only when that state changes.
 */
using UnityEngine;

public class MouseZoneColliderController : MonoBehaviour
{
    public Collider2D zoneCollider;
    public System.Action onMouseEnterZone;
    public System.Action onMouseExitZone;

    private bool isInside;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any collider assigned in the Inspector with the Collider2D on this same object.
        zoneCollider = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // OverlapPoint tests the cursor's world position against the collider's shape.
        var currentState = zoneCollider.OverlapPoint(RG.gm.cursorController.transform.position);

        if (currentState && !isInside)
        {
            isInside = true;
            onMouseEnterZone?.Invoke();
        }
        else if (!currentState && isInside)
        {
            isInside = false;
            onMouseExitZone?.Invoke();
        }
    }
}
