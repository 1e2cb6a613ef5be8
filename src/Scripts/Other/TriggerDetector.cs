/*
 * Passes 2D trigger entries and exits to the two events, but only for a collider whose object has
 * a CharacterController, and hands on that collider's GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerDetector : MonoBehaviour
{
    public UnityEvent<GameObject> OnEntered = new UnityEvent<GameObject>();
    public UnityEvent<GameObject> OnExited = new UnityEvent<GameObject>();

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<CharacterController>() != null)
        {
            OnEntered.Invoke(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<CharacterController>() != null)
        {
            OnExited.Invoke(other.gameObject);
        }
    }
}
