/*
 * Picker entry for one bonus, chosen by type. Start dresses the renderers from GameManager's bonus
 * tables according to typeOfPickerItem. OnClick hands the bonus type to the manager for the same
 * kind: cleaning for dirty bonuses, sticker placement, CD playback or VHS playback. The remaining
 * methods let the picker order layers and forward movement, rotation and z overrides to the
 * MovingController.
 */
using UnityEngine;

public class BonusAsPickerItem : MonoBehaviour, IPickerItem
{
    public int layerStep = 3;
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer additionalSpriteRenderer;
    public int baseSortingOrder;
    public MovingController movingController;
    public BonusType bonusType;
    public TypeOfPickerItem typeOfPickerItem;
    public TransformToShader transformToShader;
    public RotationToShader rotationToShader;

    void Start()
    {
        if (typeOfPickerItem == TypeOfPickerItem.DirtyBonus)
        {
            // Prefers a dedicated picker sprite and falls back to the model's molded sprite when
            // none is registered or the registered one is missing.
            Sprite pickerSprite =
                GameManager.instance.bonusTypes
                    .bonusPickerSprites.
                        Find(b => b.bonusType == bonusType)?.pickerSprite;
            spriteRenderer.sprite = pickerSprite ? 
                pickerSprite : GameManager.bts.bonusModels.Find(bm => bm.bonusType == bonusType).moldedSprite;
        }
        else if (typeOfPickerItem == TypeOfPickerItem.SetableBonus)
        {
            BonusModel bm  = GameManager.bts.bonusModels.Find(g => g.bonusType == bonusType);
            spriteRenderer.sprite = bm.backgroundSprite;
            additionalSpriteRenderer.sprite = bm.additionalSprite;
            Material material = 
                GameManager.bts.bonusAdditionalSpriteMaterials.Find(bb => bb.bonusType == bm.bonusType)?.additionalSpriteMaterial;
            if (material != null)
            {
                // Each item gets its own material copy, so shader values driven through
                // transformToShader do not change other items that share the asset.
                additionalSpriteRenderer.material = new Material(material);
                transformToShader.material = additionalSpriteRenderer.material;
                // For listed types, the background sprite's texture is also passed to the shader
                // as _TexStickerImg.
                if (GameManager.bts.useMainSpriteAsAdditionalTextureInShader.Contains(bonusType))
                {
                    additionalSpriteRenderer.material.SetTexture("_TexStickerImg", bm.backgroundSprite.texture);
                }
            }
        }
        else if (typeOfPickerItem == TypeOfPickerItem.CdDisc)
        {
            // CD and VHS items are set up the same way but drive the copied material through
            // rotationToShader instead.
            BonusModel bm  = GameManager.bts.bonusModels.Find(j => j.bonusType == bonusType);
            spriteRenderer.sprite = bm.backgroundSprite;
            additionalSpriteRenderer.sprite = bm.additionalSprite;
            Material material = 
                GameManager.bts.bonusAdditionalSpriteMaterials.Find(bb => bb.bonusType == bm.bonusType)?.additionalSpriteMaterial;
            if (material != null)
            {
                additionalSpriteRenderer.material = new Material(material);
                rotationToShader.material = additionalSpriteRenderer.material;
            }
        }
        else if (typeOfPickerItem == TypeOfPickerItem.Vhs)
        {
            BonusModel bm  = GameManager.bts.bonusModels.Find(m => m.bonusType == bonusType);
            spriteRenderer.sprite = bm.backgroundSprite;
            additionalSpriteRenderer.sprite = bm.additionalSprite;
            Material material = 
                GameManager.bts.bonusAdditionalSpriteMaterials.Find(bb => bb.bonusType == bm.bonusType)?.additionalSpriteMaterial;
            if (material != null)
            {
                additionalSpriteRenderer.material = new Material(material);
                rotationToShader.material = additionalSpriteRenderer.material;
            }
        }
    }
    
    public void OnClick()
    {
        if (typeOfPickerItem == TypeOfPickerItem.DirtyBonus)
        {
            GameManager.bm.DisplayBonusToClean(bonusType);    
        }
        else if (typeOfPickerItem == TypeOfPickerItem.SetableBonus)
        {
            GameManager.hrManager.SelectStickerToSet(bonusType);    
        }
        else if (typeOfPickerItem == TypeOfPickerItem.CdDisc)
        {
            GameManager.instance.musicPlayer.PlayCd(bonusType);
        }
        else if (typeOfPickerItem == TypeOfPickerItem.Vhs)
        {
            GameManager.instance.homeRoomManager.tvVhsManager.PlayVhs(bonusType);
        }
    }

    public void SetItemLayerOrder(int order)
    {
        // Each order step moves both layers by layerStep; with base 10, step 3 and order 2, the
        // main sprite gets 16 and the additional sprite 19, keeping it in front.
        spriteRenderer.sortingOrder = baseSortingOrder + order * layerStep;
        additionalSpriteRenderer.sortingOrder = baseSortingOrder + order * layerStep + 3;
    }
    public void OverrideZ(int order, int step, int sum)
    {
        // A higher order gives a lower z: order 2, step 1 and sum 5 yield 3.
        movingController.overriddenZPosition = (-order * step + sum);
    }

    public void MoveToPositionFromCurrent(Vector3 pos, bool ignoreX = false)
    {
        movingController.MoveToPositionFromCurrent(pos, ignoreX);
    }
    public void SetRotation(Vector3 rotation)
    {
        movingController.SetRotationFromCurrent(rotation);
    }
}
