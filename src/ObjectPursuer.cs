/*
 * Each frame copies the target's position, scaled per axis by mult, with z set to zero and offset
 * added. It stops while the target is null or inactive.
 */
using UnityEngine;

public class ObjectPursuer : MonoBehaviour
{
    public GameObject objectToPursue;

    public Vector2 mult = new Vector2(1, 1);

    public Vector3 offset;

    // Update is called once per frame
    void Update()
    {
        if (objectToPursue == null || !objectToPursue.activeSelf) return;

        transform.position = new Vector3(objectToPursue.transform.position.x * mult.x,
            objectToPursue.transform.position.y * mult.y,
            0) + offset;
    }
}
