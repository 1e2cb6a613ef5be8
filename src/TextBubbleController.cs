/*
 * Shows floating text that rises at speed units per second and, after lifeTimeMax seconds, either
 * hides for reuse through ShowText or destroys itself. With the defaults, it rises about 10.5
 * units before it ends.
 */
using UnityEngine;
using TMPro;

public class TextBubbleController : MonoBehaviour
{
    public TextMeshProUGUI text;
    public float speed = 10.5f;
    public float lifeTimeMax = 1f;
    public bool doNotDestroy = false;
    /// <summary>
    /// This starting value covers bubbles that are active without going through ShowText.
    /// </summary>
    private float lifeTime = 1;

    public void ShowText(string textToShow)
    {
        gameObject.SetActive(true);
        lifeTime = lifeTimeMax;
        text.text = textToShow;
    }

    private void Update()
    {
        transform.position += Vector3.up * speed * Time.deltaTime;
        lifeTime -= Time.deltaTime;
        // Hiding instead of destroying keeps the object so ShowText can reactivate it and reset
        // its lifetime.
        if (lifeTime < 0)
        {
            if (doNotDestroy)
            {
                gameObject.SetActive(false);    
            }
            else
            {
                Destroy(gameObject);    
            }
        }
    }
}
