/*
 * Grows a fire particle effect's material _Size each frame from initialSize and destroys the
 * object once the size passes 1.99.
 */
using UnityEngine;

public class FireController : MonoBehaviour
{
    public Material fireMaterialExample;
    public float initialSize = 1.45f;
    public float speedToDecrease = 0.007f;

    public ParticleSystemRenderer particleSystemRenderer;
    private float size;

    // Start is called before the first frame update
    private void Start()
    {
        // Gives each fire its own material copy so that _Size changes stay local. OnDestroy
        // destroys this copy.
        particleSystemRenderer.material = new Material(fireMaterialExample);
        size = initialSize;
        particleSystemRenderer.material.SetFloat("_Size", size);
    }

    // Update is called once per frame
    private void Update()
    {
        // The size grows per frame, not per second. With the defaults it passes 1.99 after 78
        // frames.
        size += speedToDecrease;
        particleSystemRenderer.material.SetFloat("_Size", size);
        if (size > 1.99f) Destroy(gameObject);
    }

    private void OnDestroy()
    {
        Destroy(particleSystemRenderer.material);
    }

    public void SetLayer(int sortingOrder)
    {
        particleSystemRenderer.sortingOrder = sortingOrder;
    }
}
