/*
 * Plays a sound on start, then drops the object ever faster, plus drift, until it passes y -1000.
 */
using UnityEngine;

public class Bolt : MonoBehaviour
{
    public float speed;
    public Vector3 linearUpdates;

    private void Start() => RG.sound.PlaySound(SoundTypes.SoundType.Bolt, 1f);

    private void Update()
    {
        // Speed grows by 5 per frame, not per second.
        this.speed += 5f;
        this.transform.position += Vector3.down * this.speed * Time.deltaTime;
        this.transform.position += this.linearUpdates * Time.deltaTime;
        if ((double) this.transform.position.y >= -1000.0)
            return;
        Object.Destroy(this.gameObject);
    }
}
