/*
 * Static hit tests against the shared aim position. One checks a rectangle built from an item's
 * texture size and its configured pixel bounds. The other returns the unlocked bonus under the
 * aim, found with a 2D raycast.
 */
using System.Linq;
using UnityEngine;

public class HelperMoldwasher
{
    public static bool IsCursorInItemHitBox(ItemToClean itemToClean)
    {
        if (itemToClean.itemToCleanData == null || itemToClean.itemToCleanData.mainSprite == null ||
            itemToClean.itemToCleanData.mainSprite.texture == null) return false;

        var itemPosition = itemToClean.gameObject.transform.position;
        var texture = itemToClean.itemToCleanData.mainSprite.texture;
        var pixelsToCheckMax = new Vector2(itemToClean.itemToCleanData.pixelsToCheckMax.x,
            itemToClean.itemToCleanData.pixelsToCheckMax.y);
        // A value of -1 means the full texture width or height is used.
        if (pixelsToCheckMax.x == -1)
            pixelsToCheckMax.x = itemToClean.itemToCleanData.mainSprite.texture.width;
        if (pixelsToCheckMax.y == -1)
            pixelsToCheckMax.y = itemToClean.itemToCleanData.mainSprite.texture.height;
        // The hitbox is packed as (left, top, width, height), centred on the item, with pixel
        // sizes treated as world units. Example: a 100x60 texture at the origin with min (10,5)
        // and max -1 gives (-40, 25, 90, 55).
        var hitbox = new Vector4(
            itemPosition.x - texture.width * 0.5f + itemToClean.itemToCleanData.pixelsToCheckMin.x,
            itemPosition.y + texture.height * 0.5f - itemToClean.itemToCleanData.pixelsToCheckMin.y,
            pixelsToCheckMax.x - itemToClean.itemToCleanData.pixelsToCheckMin.x,
            pixelsToCheckMax.y - itemToClean.itemToCleanData.pixelsToCheckMin.y);

        return IsPointInHitBox(GameManager.aimPosition, hitbox);
    }

    public static BonusMiniController GetHoveredMiniBonus()
    {
        BonusMiniController bonusMiniController = null;
        var rayDistance = 256;
        // A zero-direction raycast returns the colliders under the point, and ??= keeps the first
        // one that has the component.
        Physics2D.RaycastAll(GameManager.aimPosition, Vector2.zero, rayDistance)
            .ToList().ForEach(hit => { bonusMiniController ??= hit.collider.GetComponent<BonusMiniController>(); });
        //保证拿不到 locked 的物件
        return bonusMiniController is not null && bonusMiniController.isLocked is false ? bonusMiniController : null;
    }

    private static bool IsPointInHitBox(Vector2 point, Vector4 hitbox)
    {
        // Edges count as inside, and the box extends downward from its top y.
        return !(point.x < hitbox.x || point.y > hitbox.y || point.x > hitbox.x + hitbox.z ||
                 point.y < hitbox.y - hitbox.w);
    }
}
