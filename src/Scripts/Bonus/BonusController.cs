/*
 * Builds and tracks the cleanable view of one bonus. Start copies sprites and materials from
 * bonusModel and the GameManager.bts tables, configures shaderBuffer with the mold texture and the
 * sprite's pixel size and initialises it, tunes rotation and tilt settings by category, stacks
 * depth layers, then runs Fill. Fill stores the starting alpha in bonusModel.maxMoldAlpha.
 * UpdateAndGetDirtyPercentage compares the current alpha with that value and reports the bonus as
 * cleaned once the ratio falls under the threshold.
 */
using System;
using System.Collections;
using UnityEngine;

public class BonusController : MonoBehaviour
{
    public Material moldedSpriteMaterial;
    public Material blinkMaterialExample;
    public SpriteRenderer backgroundSpriteRenderer;
    public SpriteRenderer moldedSpriteRenderer;
    public SpriteRenderer additionalSpriteRenderer;
    public SpriteRenderer depthSpriteRenderer;
    public RotationToShader rotationToShader;
    public RotatorComponent rotatorComponent;
    public ShaderBuffer shaderBuffer;
    public bool isFilling;

    public BonusModel bonusModel;
    public MovingController movingController;

    void Start()
    {
        Debug.Log($"bonus init {bonusModel.bonusType}");
        backgroundSpriteRenderer.sprite = bonusModel.backgroundSprite;
        int colorIndex = 
            GameManager.bts.bonusBackgroundSpriteColors.FindIndex(bb => bb.bonusType == bonusModel.bonusType);
        backgroundSpriteRenderer.color = colorIndex >= 0 ?
            GameManager.bts.bonusBackgroundSpriteColors[colorIndex].backgroundSpriteColor : Color.white;
        
        // The background gets its own copy of the blink material, and OnDestroy destroys this
        // copy.
        backgroundSpriteRenderer.material = new Material(blinkMaterialExample);
        shaderBuffer.srMatIfClean = backgroundSpriteRenderer.material;
        Material moldedMaterial = 
            GameManager.bts.bonusMoldedSpriteMaterials.Find(bb => bb.bonusType == bonusModel.bonusType)?.moldedSpriteMaterial;
        // A per-type molded material takes precedence over the default one.
        shaderBuffer.material = moldedMaterial == null ? moldedSpriteMaterial : moldedMaterial;
        
        shaderBuffer.resolution = new Vector2(bonusModel.backgroundSprite.rect.width, bonusModel.backgroundSprite.rect.height);
        
        switch (bonusModel.bonusCategory)
        {
            // Stickers and toys read the mold shape from moldedSprite; other categories use the
            // background texture itself.
            case BonusCategory.Sticker:
            case BonusCategory.Toy:
            {
                shaderBuffer.material.SetTexture("_MoldedTex", bonusModel.moldedSprite.texture);
                break;
            }
            default:
            {
                shaderBuffer.material.SetTexture("_MoldedTex", bonusModel.backgroundSprite.texture);
                break;
            }
        }
        
        shaderBuffer.isBonus = true;
        shaderBuffer.pixelsToCheckMin = new Vector2Int(0, 0);
        shaderBuffer.pixelsToCheckMax = new 
                Vector2Int((int)bonusModel.backgroundSprite.rect.width, (int)bonusModel.backgroundSprite.rect.height);

        // Every buffer field above is assigned before Init is called.
        shaderBuffer.Init();
        
        moldedSpriteRenderer.sprite = bonusModel.moldedSprite;
        moldedSpriteRenderer.material = shaderBuffer.material;
        
        if (bonusModel.additionalSprite && (bonusModel.additionalSprite != null))
        {
            additionalSpriteRenderer.sprite = bonusModel.additionalSprite;
            Material material = GameManager.bts.bonusAdditionalSpriteMaterials.Find(
                bb => bb.bonusType == bonusModel.bonusType)?.additionalSpriteMaterial;
            if (material != null)
            {
                additionalSpriteRenderer.material = material;
                rotationToShader.material = additionalSpriteRenderer.material;
                if (GameManager.bts.useMainSpriteAsAdditionalTextureInShader.Contains(bonusModel.bonusType))
                {
                    additionalSpriteRenderer.material.SetTexture("_TexStickerImg", bonusModel.backgroundSprite.texture);
                }
            }
        }

        Vector4 rotationToShaderSettings;
        // Coins use smaller multipliers than other categories, and both cases share the same
        // offsets.
        if (bonusModel.bonusCategory == BonusCategory.Coin)
        {
            rotationToShaderSettings = new Vector4(0.02f, 0.3f, 20, 13);
        }
        else
        {
            rotationToShaderSettings = new Vector4(0.05f, 1f, 20, 13);
        }
        
        Vector3 settingsForBonusRotator;
        switch (bonusModel.bonusCategory)
        {
            case BonusCategory.Coin:
            case BonusCategory.Disc:
            {
                settingsForBonusRotator = new Vector3(2f, 95f, 0);
                break;
            }
            default:
            {
                settingsForBonusRotator = new Vector3(1f, 97f, 0);
                break;
            }
        }
        
        rotationToShader.multX = rotationToShaderSettings.x;
        rotationToShader.multY = rotationToShaderSettings.y;
        rotationToShader.sumX = rotationToShaderSettings.z;
        rotationToShader.sumY = rotationToShaderSettings.w;
        
        rotatorComponent.manualTiltAmount = settingsForBonusRotator.x;
        rotatorComponent.distanceMax = settingsForBonusRotator.y;
        
        
        // For a matching entry, the original depth sprite moves back 1 on z. Each copy for i =
        // 2..depthValue is cloned from it and moved i - 1 further, so depthValue 3 gives layers at
        // +1, +2 and +3, and values below 2 leave only the original.
        GameManager.bts.bonusDepthSettings.ForEach(bds =>
        {
            if (bds.bonusType == bonusModel.bonusType)
            {
                depthSpriteRenderer.sprite = bds.depthSprite;
                depthSpriteRenderer.color = bds.depthSpriteColor;
                depthSpriteRenderer.gameObject.transform.position+= new Vector3(0, 0, 1);
                for (int i = 2; i <= bds.depthValue; i++)
                {
                    GameObject depthCopy = Instantiate(depthSpriteRenderer.gameObject, 
                        depthSpriteRenderer.gameObject.transform.parent);
                    depthCopy.transform.position+= new Vector3(0, 0, i-1);
                }
            }
        });

        StartCoroutine(Fill());
    }

    IEnumerator Fill()
    {
        // For 0.2 seconds _IsFilling is set to 100; it is then cleared and the buffer's full alpha
        // becomes the reference maximum, while isFilling keeps the reported percentage at 1 in the
        // meantime.
        isFilling = true;
        shaderBuffer.material.SetFloat("_IsFilling", 100);
        yield return new WaitForSeconds(0.2f);
        shaderBuffer.material.SetFloat("_IsFilling", 0);
        bonusModel.maxMoldAlpha = shaderBuffer.GetFullAlpha();
        isFilling = false;
    }
    private void Update()
    {
        // Gamepad mode scales the base radius of 16 by gamepadRadiusIncreaser, so 1.25 gives 20.
        shaderBuffer.material.
            SetFloat("_Rad", RG.input.IsGamepadMode() ? 16*RG.gm.balanceParameters.gamepadRadiusIncreaser : 16);
    }
    private void OnDestroy()
    {
        Destroy(backgroundSpriteRenderer.material);
    }
    public float UpdateAndGetDirtyPercentage()
    {
        // A cleared molded sprite marks a bonus that is already cleaned, so later calls return 0
        // without notifying again.
        if (moldedSpriteRenderer.sprite == null)
        {
            return 0;
        }

        // Until a reference alpha exists the bonus counts as fully dirty, which also keeps the
        // division below from dividing by zero.
        if (bonusModel.maxMoldAlpha == 0)
        {
            return 1;
        }

        if (isFilling)
        {
            return 1;
        }
        
        float currentAlpha = shaderBuffer.GetFullAlpha();
        // Example: with an adjusted threshold of 0.063, a reference of 1000 and a current alpha of
        // 50, the ratio is 0.05 and the bonus counts as cleaned.
        float adjustedThreshold = GameManager.balance.minPercentToApplyCleaning * BonusTypes.MinPercentMultCustom(bonusModel.bonusType);
        float percentage = currentAlpha / bonusModel.maxMoldAlpha;
        if (percentage < adjustedThreshold)
        {
            shaderBuffer.DoHighlight();
            // Clearing the sprite before notifying makes this branch run at most once per bonus.
            moldedSpriteRenderer.sprite = null;
            GameManager.bm.CurrentIsCleaned(bonusModel.bonusType);
            return 0;
        }

        return percentage;
    }
    /// <summary>
    /// Copies the sprite's rectangle out of its atlas texture into a new texture without mipmaps.
    /// GetPixels needs a readable source texture, and the caller owns the returned texture.
    /// </summary>
    private Texture2D ExtractSpriteRegion(Sprite sprite)
    {
        Rect spriteRect = sprite.rect;
        Texture2D original = sprite.texture;

        // Создаем новую текстуру для обрезки
        Texture2D cropped = new Texture2D((int)spriteRect.width, (int)spriteRect.height, original.format, false);
        
        // Читаем пиксели из оригинальной текстуры
        Color[] pixels = original.GetPixels(
            (int)spriteRect.x, 
            (int)spriteRect.y, 
            (int)spriteRect.width, 
            (int)spriteRect.height
        );

        // Применяем пиксели к новой текстуре
        cropped.SetPixels(pixels);
        cropped.Apply();

        return cropped;
    }
}
