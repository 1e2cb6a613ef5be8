/*
 * Small in-world bonus object. Start applies an optional starting sprite and hides the object when
 * its bonus is already saved or, for the home coin, already taken; Unlock clears the lock and
 * re-enables movement.
 */
using UnityEngine;

public class BonusMiniController : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public BoxCollider2D boxCollider2D;
    public BonusType bonusType;
    public MovingController movingController;

    public bool isCoin2InHome;
    public Sprite initSprite;
    public bool isLocked;

    private void Start()
    {
        
        if (initSprite)
        {
            spriteRenderer.sprite = initSprite;
        }
        // Coin2, Coin5 and None are never hidden by this check.
        if (bonusType != BonusType.None && bonusType != BonusType.Coin2 && bonusType != BonusType.Coin5 && 
            RG.data.css.bonusSaves.Exists(bs=> bs.bonusType == bonusType))
        {
            gameObject.SetActive(false);
            Debug.Log($"bonusType {bonusType} is already in inventory. Deactivated");
        }
        if (isCoin2InHome && RG.data.css.isCoinInHomeTaken)
        {
            gameObject.SetActive(false);
        }
    }

    public void Unlock()
    {
        isLocked = false;
        if (movingController != null && !movingController.enabled)
        {
            movingController.enabled = true;
        }
    }
}
