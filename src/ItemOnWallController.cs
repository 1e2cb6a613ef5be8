/*
 * Moves a sticker or toy with the cursor, snapped to whole units, and tints it red while its
 * placement is invalid. A sticker is invalid when its collider overlaps any collider in
 * hrManager's sticker list. A toy is invalid unless it clears every other toy and sits just above
 * a shelf; when valid, its sprite is shifted down onto that shelf. SetItem commits this visual
 * shift to the object's position, SetLayers orders the two renderers, and SetBoxCollider fits the
 * collider to the sprite's visible pixels. isRed holds the latest validity result.
 */
using UnityEngine;

public class ItemOnWallController : MonoBehaviour
{
    public BonusType bonusType;
    public BonusCategory bonusCategory;
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer additionalSpriteRenderer;
    public bool isAttachedToCursor;
    public TransformToShader transformToShader;
    public BoxCollider2D boxCollider2D;

    public float test;
    public bool isRed;
    public Vector3 spriteOffset;

    // Start is called before the first frame update
    private void Start()
    {
        // When an additional sprite is set, transformToShader drives that renderer's material
        // instead.
        if (additionalSpriteRenderer.sprite != null) transformToShader.material = additionalSpriteRenderer.material;
    }

    // Update is called once per frame
    private void Update()
    {
        if (isAttachedToCursor)
        {
            var newPosition = GameManager.hrManager.cursorController.transform.position;
            newPosition = new Vector3(Mathf.Round(newPosition.x), Mathf.Round(newPosition.y), 0);
            transform.position = newPosition;
            var isOverlapsWithOtherColliders = false;
            if (bonusCategory == BonusCategory.Sticker)
            {
                foreach (var stickerCollider in GameManager.hrManager.boxCollidersForStickers)
                    if (!isOverlapsWithOtherColliders && boxCollider2D.bounds.Intersects(stickerCollider.bounds))
                        isOverlapsWithOtherColliders = true;
            }
            else if (bonusCategory == BonusCategory.Toy)
            {
                // Measures the gap to the first shelf only, so the shelf list must not be empty.
                test = boxCollider2D.bounds.min.y -
                       GameManager.hrManager.boxCollidersShelfsForForToys[0].bounds.max.y;
                var isOveralappsWithOtherToys = false;
                var isOveralappsWithShelfs = false;
                var pixelOffset = BonusTypes.GetPixelOffsetForToysToShelfs(bonusType);
                foreach (var toyCollider in GameManager.hrManager.boxCollidersForToys)
                    if (!isOveralappsWithOtherToys && boxCollider2D.bounds.Intersects(toyCollider.bounds))
                        isOveralappsWithOtherToys = true;

                // Shelves are searched only when no toy overlaps, and the first shelf that
                // qualifies wins.
                if (!isOveralappsWithOtherToys)
                    foreach (var shelfCollider in GameManager.hrManager.boxCollidersShelfsForForToys)
                        if (!isOveralappsWithShelfs)
                        {
                            var itemBottom = boxCollider2D.bounds.min.y;
                            var shelfTop = shelfCollider.bounds.max.y;
                            var heightBetweenColliders = itemBottom - shelfTop + pixelOffset;
                            // Example: item bottom 52, shelf top 45 and offset 0 give a gap of 7,
                            // which is inside (0, 10), so the sprite drops by 7. A gap of 7.6 also
                            // drops by 7 because of Floor.
                            if (heightBetweenColliders > 0 && heightBetweenColliders < 10)
                            {
                                // The item's centre must lie strictly inside the shelf's
                                // horizontal span.
                                if (boxCollider2D.bounds.center.x > shelfCollider.bounds.min.x)
                                    if (boxCollider2D.bounds.center.x < shelfCollider.bounds.max.x)
                                    {
                                        isOveralappsWithShelfs = true;
                                        spriteRenderer.gameObject.transform.localPosition =
                                            Vector3.down * Mathf.Floor(heightBetweenColliders);
                                    }
                            }
                        }

                // An overlap with another toy leaves no shelf found, so that case is invalid too.
                isOverlapsWithOtherColliders = !isOveralappsWithShelfs;

                if (isOverlapsWithOtherColliders)
                    spriteRenderer.gameObject.transform.localPosition = Vector3.zero;
            }

            if (isOverlapsWithOtherColliders)
            {
                // The additional renderer is tinted when it has a sprite; otherwise the main one
                // is.
                if (additionalSpriteRenderer.sprite != null) additionalSpriteRenderer.color = Color.red;
                else spriteRenderer.color = Color.red;
            }
            else
            {
                if (additionalSpriteRenderer.sprite != null) additionalSpriteRenderer.color = Color.white;
                else spriteRenderer.color = Color.white;
            }

            isRed = isOverlapsWithOtherColliders;
        }
    }

    public void SetLayers(int layer)
    {
        // Toys get a base order of 300 and stickers 11, and the additional renderer always draws
        // one above the main renderer.
        var addLayer = bonusCategory == BonusCategory.Toy ? 300 : 11;
        spriteRenderer.sortingOrder = addLayer + layer;
        additionalSpriteRenderer.sortingOrder = addLayer + layer + 1;
    }

    public void SetItem()
    {
        // Moves the object by the sprite's shelf offset and zeroes that offset, so the item stays
        // where it was shown.
        transform.position += spriteRenderer.transform.localPosition;
        spriteRenderer.transform.localPosition = Vector3.zero;
    }

    public void SetBoxCollider()
    {
        var sr = additionalSpriteRenderer.sprite != null ? additionalSpriteRenderer : spriteRenderer;
        // textureRect is the sprite's region inside its texture. GetPixels32 requires a readable
        // texture.
        var envelopingRect = sr.sprite.textureRect;
        var texture = sr.sprite.texture;
        Color32[] pixels = texture.GetPixels32(); // Получаем пиксели один раз

        // Границы видимых пикселей
        int minX = (int)envelopingRect.xMax;
        // Bounds start inverted, so the first visible pixel sets them, and if none is found max
        // stays below min.
        int maxX = (int)envelopingRect.xMin;
        int minY = (int)envelopingRect.yMax;
        int maxY = (int)envelopingRect.yMin;
        int textureWidth = texture.width;

        // Перебираем пиксели в envelopingRect
        for (int y = (int)envelopingRect.yMin; y < (int)envelopingRect.yMax; y++)
        {
            for (int x = (int)envelopingRect.xMin; x < (int)envelopingRect.xMax; x++)
            {
                Color32 pixel = pixels[y * textureWidth + x];

                // A pixel counts as visible when its alpha is above 0.1, that is 26 or more out of
                // 255.
                if (pixel.a / 255f > 0.1f) // Если пиксель видимый
                {
                    if (x < minX) minX = x;
                    if (x > maxX) maxX = x;
                    if (y < minY) minY = y;
                    if (y > maxY) maxY = y;
                }
            }
        }

        // Если найдены видимые пиксели, рассчитываем смещение и размер BoxCollider2D
        if (maxX >= minX && maxY >= minY)
        {
            // Координаты видимого BoundingBox
            Vector2 minPixel = new Vector2(minX, minY);
            Vector2 maxPixel = new Vector2(maxX, maxY);

            // Размер BoundingBox в пикселях
            Vector2 sizeInPixels = maxPixel - minPixel;

            // Центр BoundingBox в мировых координатах
            Vector2 centerInPixels = (minPixel + maxPixel) / 2 - new Vector2(envelopingRect.xMin, envelopingRect.yMin);
            Vector2 centerInWorld = centerInPixels / sr.sprite.pixelsPerUnit;

            // Учитываем pivot спрайта
            Vector2 pivotOffset = sr.sprite.pivot / sr.sprite.pixelsPerUnit;
            centerInWorld -= pivotOffset;

            // Example at 1 pixel per unit: visible x 10..19, y 0..9 and pivot (10,5) give size
            // (9.5,9.5) and offset (5,0).
            boxCollider2D.size = sizeInPixels / sr.sprite.pixelsPerUnit + Vector2.one*0.5f;
            boxCollider2D.offset = centerInWorld + Vector2.one*0.5f;
        }
        else
        {
            // A fully transparent sprite leaves the collider unchanged.
            Debug.LogWarning("Не найдено видимых пикселей!");
        }
    }
}
