/*
 * Holds a hit-point value; ResetFlower restores it to 1 along with the sprite captured in Awake.
 */
using UnityEngine;

public class Flower : MonoBehaviour
{
    public float hp = 1f;
    public Sprite initSprite;
    public SpriteRenderer sr;

    public void ResetFlower()
    {
        this.hp = 1f;
        this.sr.sprite = this.initSprite;
    }

    private void Awake() => this.initSprite = this.sr.sprite;
}
