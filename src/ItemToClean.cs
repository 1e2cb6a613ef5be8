/*
 * Sets up and drives the layered look of one dirty object: a main sprite, a mold layer, an
 * optional second mold layer, and optional burnt, foam, water-trail and highlight layers. Each
 * layer gets its own cloned material, and a ShaderBuffer holds the painted alpha. Start builds the
 * layers from ItemToCleanData and ends by calling Fill. Fill runs a short coroutine that records
 * the full mold alpha as maxMoldAlphaValue, which the dirt checks later divide by. Level objects
 * listen to the level manager's spray events, and those handlers write radius, strength and lerp
 * values for the current tool into the materials. UpdateAndGetDirtyPercentage compares the
 * remaining alpha with the recorded maximum and, once it falls below the threshold, marks the item
 * cleaned and pays out the reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
// ReSharper disable All

public class ItemToClean : MonoBehaviour
{
    /// <summary>
    /// FormerlySerializedAs lets Unity load values that were saved under the old field name into
    /// this field.
    /// </summary>
    [FormerlySerializedAs("itemToCleanModel")]
    public ItemToCleanModel itemToCleanModelTbd;
    public ItemToCleanData itemToCleanData;
    /// <summary>
    /// Controls every branch about the second mold layer; when the data has no additional sprite,
    /// moldAdditionalSr and shaderBufferAdd are not configured by Start.
    /// </summary>
    private bool hasAdditionalMoldSprite => itemToCleanData.moldAdditionalSprite != null;

    public DynamicLayersController dynamicLayersController;
    
    public SpriteRenderer mainSr;
    public SpriteRenderer moldSr;
    public SpriteRenderer moldAdditionalSr;
    public SpriteRenderer burntSr;
    public SpriteRenderer shadowSr;

    public Material moldMaterial;
    public Material moldInvMaterial;
    public Material blinkMaterialExample;
    public Material moldFlammableMaterialExample;
    public Material burntMaterialExample;
    public Material cosmoMaterialExample;
    public Material greenGlowMaterialExample;
    public Material glowMaterialExample;
    public Material foamMaterialExample;

    public Material highlightMoldMaterialExample;

    /// <summary>
    /// -1 means "not set". OnSprayUpdatesHandler logs an error while initRadius is still -1, and
    /// UpdateGrowingSpeed writes nothing while growingSpeed is -1.
    /// </summary>
    public float initRadius = -1;
    public float initSprayLerp = -1;
    public float growingSpeed = -1;
    public ShaderBuffer shaderBuffer;
    public ShaderBuffer shaderBufferAdd;
    public ShaderBuffer shaderBufferBurnt;
    public bool isCleaned;
    public bool isSelectable = false;
    public bool doNotCheckPercentage = false;
    public bool isLevelObject = false;
    /// <summary>
    /// Written as _ShrinkSprayY into the mold, additional mold, water-trail and foam materials.
    /// </summary>
    public float shrinkX = 1;
    /// <summary>
    /// Holds the last total alpha read by the bonus check in Update.
    /// </summary>
    public float testTemp;
    public bool setWaterTrailManually;
    public Material waterTrailMaterial;
    public ShaderBuffer waterTrailShaderBuffer;
    public SpriteRenderer waterTrailSpriteRenderer;


    public BonusMiniController bindedBonusMini;

    public GameObject baseCollider;
    public GameObject goTbdAfterCleaning;
    public SpriteRenderer foamSpriteRenderer;
    public ShaderBuffer foamShaderBuffer;

    public SpriteRenderer highlightLayerSr;

    /// <summary>
    /// Invoked from UpdateAndGetDirtyPercentage at the moment the item crosses the cleaning
    /// threshold.
    /// </summary>
    public System.Action onCleanedAction;

    /// <summary>
    /// Delay before the first dirty-pixel check in Update. Fill resets it to 1.5 s so the 0.05 s
    /// filling coroutine has stored maxMoldAlphaValue before any check; after that the checks
    /// repeat every 0.33 s.
    /// </summary>
    float timerToCheckDirtyPixels = 1.5f;

    void Start()
    {
        // OnDestroy removes these two handlers under the same isLevelObject test, so the flag must
        // keep its value between Start and OnDestroy or a handler stays subscribed.
        if (isLevelObject)
        {
            GameManager.instance.levelManager.sprayOnStart += OnSprayStart;
            GameManager.instance.levelManager.sprayUpdates += OnSprayUpdatesHandler;
        }
        // Timing log for one object with exactly this name; it prints the seconds since startup as
        // mm:ss.fff.
        if(name == "Bear snowed Item To Clean (2)")
        {
            var runnedTime = Time.realtimeSinceStartup;
            string runnedTimeStr = $"[{System.TimeSpan.FromSeconds((double)runnedTime):mm\\:ss\\.fff}]";
            Debug.Log("snowed bear Start: " + runnedTimeStr);
        }

        dynamicLayersController.baseLayer = itemToCleanData.baseLayer;

        // The burnt renderer goes in at index 1 of the layer list before UpdateLayers runs, so it
        // is ordered together with the other layers. It reuses the mold sprite as its texture.
        if(itemToCleanData.canBurnt)
        {
            dynamicLayersController.srs.Insert(1, burntSr);
            burntSr.sprite = itemToCleanData.moldSprite;
            burntSr.gameObject.SetActive(true);
            // new Material copies the template, so the per-item properties set below change only
            // this item and not every renderer that shares the template.
            burntSr.material = new Material(burntMaterialExample);
            burntSr.material.SetTexture("_MoldedTex", itemToCleanData.moldSprite.texture);
            burntSr.material.SetFloat("_ResX", itemToCleanData.moldSprite.texture.width);
            burntSr.material.SetFloat("_ResY", itemToCleanData.moldSprite.texture.height);

            // The offsets are picked by texture size: 64, 128, or any other size falls to the last
            // value. For example, a 128×64 texture gets _TestFixX 2.02 and _TestFixY -1.2.
            burntSr.material.SetFloat("_TestFixX", 
                itemToCleanData.moldSprite.texture.width == 64 ? 3.5f : 
                itemToCleanData.moldSprite.texture.width == 128 ? 2.02f : 1.255f);

            burntSr.material.SetFloat("_TestFixY", 
                itemToCleanData.moldSprite.texture.height == 64 ? -1.2f : 
                itemToCleanData.moldSprite.texture.height == 128 ? -0.35f : 0.07f);

            burntSr.material.SetFloat("_GrowThreshold", GameManager.instance.balanceParameters.growThreshold);

            // The buffer and the renderer share one material instance, so what the buffer writes
            // into it is what is drawn.
            shaderBufferBurnt.material = burntSr.material;
            shaderBufferBurnt.resolution = new Vector2(itemToCleanData.moldSprite.texture.width, itemToCleanData.moldSprite.texture.height);
            shaderBufferBurnt.pixelsToCheckMin = itemToCleanData.pixelsToCheckMin;
            shaderBufferBurnt.pixelsToCheckMax = itemToCleanData.pixelsToCheckMax;
        }


        dynamicLayersController.UpdateLayers();


        // The main sprite is set up even for items that start cleaned; everything inside the
        // !isCleaned block is skipped for them, so their mold materials are never assigned.
        mainSr.sprite = itemToCleanData.mainSprite;
        mainSr.color = new Color(1,1,1,itemToCleanData.mainSpriteAlpha);
        mainSr.material = new Material(blinkMaterialExample);

        if(!isCleaned)
        {
            moldSr.sprite = itemToCleanData.moldSprite;
            // A flammable item starts with a fully transparent main sprite.
            if(itemToCleanData.isFlammable)
                mainSr.color = new Color(1,1,1,0);
            // Material priority: flammable first, then the inverse mold material, then the plain
            // mold material.
            moldSr.material = itemToCleanData.isFlammable ? new Material(moldFlammableMaterialExample) :
            itemToCleanData.isMoldInv ? new Material(moldInvMaterial) : new Material(moldMaterial);
            // The error names both the data asset and the scene object that lack a mold sprite.
            if(itemToCleanData.moldSprite == null)
                Debug.LogError("no moldSprite for " + itemToCleanData.uniqueName + "(" + name + ")");
            moldSr.material.SetTexture("_MoldedTex", itemToCleanData.moldSprite.texture);
            moldSr.material.SetFloat("_ResX", itemToCleanData.moldSprite.texture.width);
            moldSr.material.SetFloat("_ResY", itemToCleanData.moldSprite.texture.height);

            moldSr.material.SetFloat("_TestFixX", 
                itemToCleanData.moldSprite.texture.width == 64 ? 3.5f : 
                itemToCleanData.moldSprite.texture.width == 128 ? 2.02f : 1.255f);

            moldSr.material.SetFloat("_TestFixY", 
                itemToCleanData.moldSprite.texture.height == 64 ? -1.2f : 
                itemToCleanData.moldSprite.texture.height == 128 ? -0.35f : 0.07f);

            moldSr.material.SetFloat("_GrowThreshold", GameManager.instance.balanceParameters.growThreshold);


            shaderBuffer.material = moldSr.material;
            shaderBuffer.resolution = new Vector2(itemToCleanData.moldSprite.texture.width, itemToCleanData.moldSprite.texture.height);
            shaderBuffer.srMatIfClean = mainSr.material;
            shaderBuffer.pixelsToCheckMin = itemToCleanData.pixelsToCheckMin;
            shaderBuffer.pixelsToCheckMax = itemToCleanData.pixelsToCheckMax;
            shaderBuffer.isLevelObject = isLevelObject;
            shaderBuffer.isForPickaxeOnly = itemToCleanData.forPickaxeOnly;

            // The second mold layer copies the setup of the main mold layer, but it has its own
            // material and its own ShaderBuffer.
            if(hasAdditionalMoldSprite)
            {
                moldAdditionalSr.sprite = itemToCleanData.moldAdditionalSprite;
                moldAdditionalSr.material = itemToCleanData.isMoldAddInv ?  new Material(moldInvMaterial) : new Material(moldMaterial);

                // altMaterial replaces the inverse or plain choice made just above. After that,
                // the first matching name prefix wins, and names that match none keep the material
                // already chosen.
                if(itemToCleanData.altMaterial)
                    moldAdditionalSr.material = new Material(itemToCleanData.altMaterial);
                else if(itemToCleanData.uniqueName.StartsWith("GreenGlow"))
                    moldAdditionalSr.material = new Material(greenGlowMaterialExample);
                else if(itemToCleanData.uniqueName.StartsWith("Glow"))
                    moldAdditionalSr.material = new Material(glowMaterialExample);
                else if(itemToCleanData.uniqueName.StartsWith("Cosmo"))
                {
                    moldAdditionalSr.material = new Material(cosmoMaterialExample);
                    // Each Cosmo instance gets a random _TimePlus between 0 and 10000, and the two
                    // named Cosmo items also get a fixed _XOffset.
                    moldAdditionalSr.material.SetFloat("_TimePlus", Random.Range(0f, 10000f));

                    if(itemToCleanData.uniqueName == "CosmoWall")
                        moldAdditionalSr.material.SetFloat("_XOffset", 0.48f);
                    else if(itemToCleanData.uniqueName == "CosmoPuddle")
                        moldAdditionalSr.material.SetFloat("_XOffset", 0.35f);
                }


                moldAdditionalSr.material.SetTexture("_MoldedTex", itemToCleanData.moldAdditionalSprite.texture);
                // Here the sprite rect size (the sprite's area inside its texture) sets _ResX,
                // _ResY and the offsets, while shaderBufferAdd.resolution below uses the size of
                // the whole texture.
                moldAdditionalSr.material.SetFloat("_ResX", itemToCleanData.moldAdditionalSprite.rect.width);
                moldAdditionalSr.material.SetFloat("_ResY", itemToCleanData.moldAdditionalSprite.rect.height);

                moldAdditionalSr.material.SetFloat("_TestFixX", 
                    itemToCleanData.moldAdditionalSprite.rect.width == 64 ? 3.5f : 
                    itemToCleanData.moldAdditionalSprite.rect.width == 128 ? 2.02f : 1.255f);

                moldAdditionalSr.material.SetFloat("_TestFixY", 
                    itemToCleanData.moldAdditionalSprite.rect.height == 64 ? -1.2f : 
                    itemToCleanData.moldAdditionalSprite.rect.height == 128 ? -0.35f : 0.07f);

                shaderBufferAdd.material = moldAdditionalSr.material;
                shaderBufferAdd.resolution = new Vector2(itemToCleanData.moldAdditionalSprite.texture.width, itemToCleanData.moldAdditionalSprite.texture.height);
                shaderBufferAdd.pixelsToCheckMin = itemToCleanData.pixelsToCheckMin;
                shaderBufferAdd.pixelsToCheckMax = itemToCleanData.pixelsToCheckMax;
                shaderBufferAdd.isForPickaxeOnly = itemToCleanData.forPickaxeOnly;
            }

            // This call needs the mold materials to exist already, because it writes into them.
            UpdateGrowingSpeed();
            
            moldSr.material.SetFloat("_ShrinkSprayY", shrinkX);
            if(hasAdditionalMoldSprite)
            {
                moldAdditionalSr.material.SetFloat("_ShrinkSprayY", shrinkX);
            }
        }

        shadowSr.sprite = itemToCleanData.shadowSprite;

        // Each prefab is instantiated under goTbdAfterCleaning; SetCleaned destroys that object,
        // and the instances go with it.
        itemToCleanData?.prefabsTbdAfterCleaning?.ForEach(go => {
            Instantiate(go, goTbdAfterCleaning.transform);
        });

        if(itemToCleanData && itemToCleanData.isFoamable)
            SetFoam();

        if(setWaterTrailManually)
            SetWaterTrail(false);

        // Fill measures the full mold alpha. The handler call then writes the first spray values
        // for level and non-level items alike, though it returns early for a cleaned non-level
        // item.
        Fill();
        OnSprayUpdatesHandler();

        // The highlight layer reuses the mold sprite; Update feeds it an alpha value and the mold
        // buffer's render texture every frame.
        if(isLevelObject)
        {
            highlightLayerSr.gameObject.SetActive(true);
            highlightLayerSr.sprite = moldSr.sprite;
            highlightLayerSr.material = new Material(highlightMoldMaterialExample);
        }
    }

    /// <summary>
    /// Sets _GrowingSpeed to growingSpeed × the global multiplier, cut to a tenth when
    /// RG.data.css.settingZenMode is set and the item is not flammable. The second mold layer also
    /// gets ×0.89. Example: growingSpeed 2, multiplier 1, zen on and not flammable gives 0.2 and
    /// 0.178.
    /// </summary>
    public void UpdateGrowingSpeed()
    {
        if(!isCleaned)
        {
            if(growingSpeed != -1)
                moldSr.material.SetFloat("_GrowingSpeed", growingSpeed * GameManager.balance.growingSpeedMult * (RG.data.css.settingZenMode && !itemToCleanData.isFlammable ? 0.1f : 1));

            if(hasAdditionalMoldSprite && growingSpeed != -1)
                moldAdditionalSr.material.SetFloat("_GrowingSpeed", growingSpeed * 0.89f * GameManager.balance.growingSpeedMult * (RG.data.css.settingZenMode && !itemToCleanData.isFlammable ? 0.1f : 1));
        }
    }

    void Update()
    {
        // While GameManager.isTransactionBlock is set, all per-frame work is skipped.
        if(GameManager.isTransactionBlock) return;

        if(highlightLayerSr.gameObject.activeSelf && !isCleaned)
        {
            // The alpha comes from the level manager's highlightMoldValue and the mask from the
            // live mold buffer, so the highlight follows what is already cleaned.
            highlightLayerSr.material.SetFloat("_Alpha", RG.gm.levelManager.highlightMoldValue);
            highlightLayerSr.material.SetTexture("_MoldTex", shaderBuffer.renderTextureA);
        }

        // Runs only after a maximum alpha has been recorded and while a bonus is bound. The 25
        // limit is compared with the raw alpha sum, not with a fraction of maxMoldAlphaValue.
        if(itemToCleanData.maxMoldAlphaValue != 0f && bindedBonusMini != null)
        {
            timerToCheckDirtyPixels -= Time.deltaTime;
            if(timerToCheckDirtyPixels < 0)
            {
                timerToCheckDirtyPixels = 0.33f;
                testTemp = shaderBuffer.GetFullAlpha();
                if(testTemp < 25)
                {
                    if(name == "Bear snowed Item To Clean (2)")
                    {
                        var runnedTime = Time.realtimeSinceStartup;
                        string runnedTimeStr = $"[{System.TimeSpan.FromSeconds((double)runnedTime):mm\\:ss\\.fff}]";
                        Debug.Log("snowed bear alhpa on clean: " + testTemp.ToString() + " time " + runnedTimeStr);
                    }
                    bindedBonusMini.gameObject.SetActive(true);
                    // Clearing the reference makes the bonus appear once; later frames fail the
                    // null test.
                    bindedBonusMini = null;
                }
            }
        }
    }

    /// <summary>
    /// Removes the handlers that Start added, so the level manager's events do not call into a
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if(isLevelObject)
        {
            GameManager.instance.levelManager.sprayUpdates -= OnSprayUpdatesHandler;
            GameManager.instance.levelManager.sprayOnStart -= OnSprayStart;
        }
    }

    /// <summary>
    /// Returns the remaining dirt as a fraction of maxMoldAlphaValue. It returns 0 once cleaned and
    /// 1 while no maximum has been recorded yet. Burnt alpha is added against the same maximum, so
    /// the result can go above 1. With doNotUpdate true it only reports and never triggers
    /// cleaning.
    /// </summary>
    public float UpdateAndGetDirtyPercentage(bool doNotUpdate = false)
    {
        if(isCleaned)
            return 0;

        if(itemToCleanData.maxMoldAlphaValue == 0)
            return 1;

        float result = shaderBuffer.GetFullAlpha() / itemToCleanData.maxMoldAlphaValue;

        if(itemToCleanData.canBurnt)
            result += shaderBufferBurnt.GetFullAlpha() / itemToCleanData.maxMoldAlphaValue;

        // In zen mode the threshold grows by half. Example: minPercentToApplyCleaning 0.05 and
        // multiplier 1 give 0.075, so a result of 0.06 cleans the item and returns 0.
        float zenModeDivider = RG.data.css.settingZenMode ? 1.5f : 1;

        if(!doNotUpdate && result < GameManager.balance.minPercentToApplyCleaning * itemToCleanData.minPercentMultiplier * zenModeDivider)
        {
            // SetCleaned runs first so isCleaned is already true when onCleanedAction and the HUD
            // update run.
            SetCleaned();
            shaderBuffer.DoHighlight();
            onCleanedAction?.Invoke();

            if(itemToCleanData.canBurnt)
                burntSr.gameObject.SetActive(false);

            // A level object adds its recorded maximum alpha to exp. Otherwise, while the hub
            // manager is active and lists this item, its uniqueName is stored and the data is
            // saved.
            if(isLevelObject)
            {
                RG.data.css.exp += itemToCleanData.maxMoldAlphaValue;
                GameManager.hud.UpdateXp();
            }
            else if(GameManager.hrManager.gameObject.activeInHierarchy)
            GameManager.hrManager.itemsToClean.ForEach(itc => {
                if(itc == this)
                {
                    RG.data.css.cleanedItemNamesInHub.Add(itemToCleanData.uniqueName);
                    RG.data.Save("home room item has cleaned " + itemToCleanData.uniqueName);
                }
            });

            GameManager.instance.hudManager.UpdateHudInfo();

            return 0;
        }

        return result;
    }

    /// <summary>
    /// Shows the water trail using either the main sprite or the mold sprite as its texture and
    /// mask. Trail radii depend on texture width: 64 or 128 gives (7, 10), and any other width
    /// gives (3.5, 6). Start calls this with false when setWaterTrailManually is set.
    /// </summary>
    public void SetWaterTrail(bool toUseMainSpriteAsTexture)
    {
        waterTrailSpriteRenderer.gameObject.SetActive(true);
        var usedSprite = toUseMainSpriteAsTexture ? itemToCleanData.mainSprite : itemToCleanData.moldSprite;
        waterTrailSpriteRenderer.sprite = usedSprite;
        waterTrailSpriteRenderer.material = new Material(waterTrailMaterial);
        waterTrailShaderBuffer.isWaterTrail = true;
        waterTrailShaderBuffer.resolution = new Vector2(usedSprite.texture.width, usedSprite.texture.height);
        waterTrailShaderBuffer.material = waterTrailSpriteRenderer.material;
        waterTrailShaderBuffer.waterTrailsMinAndMaxRadius = new Vector2(usedSprite.texture.width == 64 ? 7 :
                                                                        usedSprite.texture.width == 128 ? 7 : 3.5f,
                                                                      usedSprite.texture.width == 64 ? 10 :
                                                                        usedSprite.texture.width == 128 ? 10 : 6);

        waterTrailShaderBuffer.material.SetFloat("_ResX", usedSprite.texture.width);
        waterTrailShaderBuffer.material.SetFloat("_ResY", usedSprite.texture.height);

        waterTrailShaderBuffer.material.SetFloat("_TestFixX", 
            usedSprite.texture.width == 64 ? 3.5f : 
            usedSprite.texture.width == 128 ? 2.02f : 1.255f);

        waterTrailShaderBuffer.material.SetFloat("_TestFixY", 
            usedSprite.texture.height == 64 ? -1.2f : 
            usedSprite.texture.height == 128 ? -0.35f : 0.07f);

        waterTrailShaderBuffer.material.SetFloat("_ShrinkSprayY", shrinkX);
        waterTrailShaderBuffer.material.SetTexture("_MaskTex", usedSprite.texture);
    }

    /// <summary>
    /// Without a foam buffer it logs a warning and leaves the foam layer hidden. Otherwise the foam
    /// uses the mold sprite, and _Rad depends on width: 20 for 64, 12 for 128, 7 for any other.
    /// </summary>
    void SetFoam()
    {
        if(foamShaderBuffer == null)
        {
            Debug.LogWarning("foamShaderBuffer is null");
            return;
        }
        foamSpriteRenderer.gameObject.SetActive(true);
        var usedSprite = itemToCleanData.moldSprite;
        foamSpriteRenderer.sprite = usedSprite;
        foamSpriteRenderer.material = new Material(foamMaterialExample);
        foamShaderBuffer.resolution = new Vector2(usedSprite.texture.width, usedSprite.texture.height);
        foamShaderBuffer.material = foamSpriteRenderer.material;

        foamShaderBuffer.material.SetFloat("_ResX", usedSprite.texture.width);
        foamShaderBuffer.material.SetFloat("_ResY", usedSprite.texture.height);

        foamShaderBuffer.material.SetFloat("_Rad",
            usedSprite.texture.width == 64 ? 20f :
            usedSprite.texture.width == 128 ? 12f : 7);

        foamShaderBuffer.material.SetFloat("_TestFixX", 
            usedSprite.texture.width == 64 ? 3.5f : 
            usedSprite.texture.width == 128 ? 2.02f : 1.255f);

        foamShaderBuffer.material.SetFloat("_TestFixY", 
            usedSprite.texture.height == 64 ? -1.2f : 
            usedSprite.texture.height == 128 ? -0.35f : 0.07f);

        foamShaderBuffer.material.SetFloat("_ShrinkSprayY", shrinkX);
        foamShaderBuffer.material.SetTexture("_MaskTex", usedSprite.texture);

        // Links the foam buffer to the main mold buffer through shaderBufferThatCleansByFoam.
        foamShaderBuffer.shaderBufferThatCleansByFoam = shaderBuffer;
    }

    /// <summary>
    /// Does nothing once cleaned. Otherwise it resets the bonus-check delay and starts one filling
    /// coroutine per mold material.
    /// </summary>
    public void Fill()
    {
        if(name == "Bear snowed Item To Clean (2)")
        {
            var runnedTime = Time.realtimeSinceStartup;
            string runnedTimeStr = $"[{System.TimeSpan.FromSeconds((double)runnedTime):mm\\:ss\\.fff}]";
            Debug.Log("snowed bear Fill() isCleaned " + isCleaned.ToString() + " timerToCheckDirtyPixels " + timerToCheckDirtyPixels.ToString() + " time " + runnedTimeStr);
        }
        if(isCleaned) return;

        timerToCheckDirtyPixels = 1.5f;


        // Both coroutines measure shaderBuffer, the main mold buffer, so the second one overwrites
        // the maximum with a reading of the same buffer.
        StartCoroutine(filling(moldSr.material));

        if(hasAdditionalMoldSprite)
            StartCoroutine(filling(moldAdditionalSr.material));
    }

    /// <summary>
    /// Clearing the mold sprites hides both mold layers. Destroying goTbdAfterCleaning also removes
    /// the prefabs Start placed under it.
    /// </summary>
    public void SetCleaned()
    {
        isCleaned = true;
        moldSr.sprite = null;
        moldAdditionalSr.sprite = null;

        if(highlightLayerSr && highlightLayerSr.gameObject.activeSelf)
            highlightLayerSr.gameObject.SetActive(false);

        if(goTbdAfterCleaning)
            Destroy(goTbdAfterCleaning);
    }

    /// <summary>
    /// Sets _IsFilling to 100 on the material, waits 0.05 s, reads the main buffer's total alpha
    /// into itemToCleanData.maxMoldAlphaValue, then clears the flag.
    /// </summary>
    IEnumerator filling(Material material)
    {
        material.SetFloat("_IsFilling", 100);
        yield return new WaitForSeconds(0.05f);
        itemToCleanData.maxMoldAlphaValue = shaderBuffer.GetFullAlpha();
        material.SetFloat("_IsFilling", 0);

        if(name == "Bear snowed Item To Clean (2)")
        {
            var runnedTime = Time.realtimeSinceStartup;
            string runnedTimeStr = $"[{System.TimeSpan.FromSeconds((double)runnedTime):mm\\:ss\\.fff}]";
            Debug.Log("FILLED " + itemToCleanData.maxMoldAlphaValue.ToString() + " " + runnedTimeStr);
        }
    }


    /// <summary>
    /// Strength follows the hub manager's mouse velocity in the home-room scene and is 1 in any
    /// other scene.
    /// </summary>
    public void OnSprayUpdatesHomeRoom()
    {
        moldSr.material.SetFloat("_Strength", 
            GameManager.instance.currentGameScene == GameManager.GameScene.TheHomeRoomScene ?
            GameManager.hrManager.mouseVelocity : 1);
    }

    /// <summary>
    /// Maps the aim point to a texel, treating one world unit as one texel measured from the item's
    /// centre. Example: a 128-wide texture with rect.x 0 and the aim 10 units right of centre gives
    /// offsetX = floor(10 + 64 − 0) = 74. Points outside the rect return Color.clear.
    /// </summary>
    public Color GetColorOfHoveredPixel(Sprite sprite)
    {
        Rect r = sprite.textureRect;
        Vector3 tempVec = GameManager.aimPosition - transform.position;
        int offsetX = Mathf.FloorToInt(tempVec.x + sprite.texture.width * 0.5f - r.x);
        int offsetY = Mathf.FloorToInt(tempVec.y + sprite.texture.height * 0.5f - r.y);
        
        if(offsetX >= 0 && offsetX < r.width && offsetY >= 0 && offsetY < r.height)
            return sprite.texture.GetPixel((int)r.x + offsetX, (int)r.y + offsetY);

        return Color.clear;
    }

    /// <summary>
    /// Uses the same centre-based mapping as the sprite overload, but on the mold buffer's render
    /// texture, which has no rect offset.
    /// </summary>
    public Color GetColorOfHoveredPixel(ShaderBuffer shaderBuffer)
    {
        RenderTexture rt = shaderBuffer.renderTextureA;
        Vector3 tempVec = GameManager.aimPosition - transform.position;
        int offsetX = Mathf.FloorToInt(tempVec.x + rt.width * 0.5f);
        int offsetY = Mathf.FloorToInt(tempVec.y + rt.height * 0.5f);
        
        if(offsetX >= 0 && offsetX < rt.width && offsetY >= 0 && offsetY < rt.height)
        {
            return ReadPixel(rt, offsetX, offsetY);
        }

        return Color.clear;
    }

    /// <summary>
    /// ReadPixels copies from whichever render texture is active, so the previous active texture is
    /// saved and restored around it. Each call creates and destroys a 1×1 texture and reads one
    /// pixel back from the GPU.
    /// </summary>
    public Color ReadPixel(RenderTexture rt, int x, int y)
    {
        RenderTexture cache = RenderTexture.active;
        RenderTexture.active = rt;
        Texture2D tx = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        tx.ReadPixels(new Rect(x, y, 1, 1), 0, 0);
        tx.Apply();
        Color color = tx.GetPixel(0,0);

        RenderTexture.active = cache;
        Destroy(tx);

        return color;
    }

    void OnSprayStart()
    {
        if(isLevelObject)
        {
            // For a triple tool this sets the spray controller's tripleRadiusTimer to 1 and turns
            // on the triple-mode shader keyword. Any other tool turns that keyword off.
            if(SprayController.IsTripleTool())
            {
                RG.gm.levelManager.sprayController.tripleRadiusTimer = 1.0f;
                moldSr.material.EnableKeyword("UNITY_TOOL_TRIPPLE_MODE_ENABLED");
                if(hasAdditionalMoldSprite)
                    moldAdditionalSr.material.EnableKeyword("UNITY_TOOL_TRIPPLE_MODE_ENABLED");
            }
            else
            {
                moldSr.material.DisableKeyword("UNITY_TOOL_TRIPPLE_MODE_ENABLED");
                if(hasAdditionalMoldSprite)
                    moldAdditionalSr.material.DisableKeyword("UNITY_TOOL_TRIPPLE_MODE_ENABLED");


                // The red-colour keyword is toggled on moldAdditionalSr's material only in the
                // non-triple branch and only for level objects.
                if(ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
                    moldAdditionalSr.material.EnableKeyword("UNITY_TOOL_RED_COLOR");
                else
                    moldAdditionalSr.material.DisableKeyword("UNITY_TOOL_RED_COLOR");
            }
        }
        // Flammable mold and burnt layers get _CurrentWeaponIsFlammable = 1 only while the
        // flamethrower is the tool, else 0.
        if(itemToCleanData.isFlammable)
            moldSr.material.SetFloat("_CurrentWeaponIsFlammable", ToolTypes.tool != 
                ToolTypes.ToolType.Flamethrowers ? 0 :  1);
        
        if(itemToCleanData.canBurnt)
            burntSr.material.SetFloat("_CurrentWeaponIsFlammable", ToolTypes.tool != 
                ToolTypes.ToolType.Flamethrowers ? 0 :  1);

        // After the keywords change, the radius and strength values are written again.
        OnSprayUpdatesHandler();
    }

    void OnSprayUpdatesHandler()
    {
        // This error marks an initRadius that still holds its -1 default.
        if(initRadius == -1)
            Debug.LogError("Soenegtebt webt wrobga");
        // Non-level items use fixed values: initRadius times the gamepad increaser, and for the
        // second layer ×1.25 with strength 1. Non-level items that are already cleaned are
        // skipped.
        if(!isLevelObject)
        {
            if(isCleaned) return;
            moldSr.material.SetFloat("_Rad", initRadius * (RG.input.IsGamepadMode() ? RG.gm.balanceParameters.gamepadRadiusIncreaser : 1));
            moldSr.material.SetFloat("_Strength", 
                GameManager.instance.currentGameScene == GameManager.GameScene.TheHomeRoomScene ?
                GameManager.hrManager.mouseVelocity : 1);
            moldSr.material.SetFloat("_SprayLerp", initSprayLerp);

            if(hasAdditionalMoldSprite)
            {
                moldAdditionalSr.material.SetFloat("_Rad", initRadius * 1.25f * (RG.input.IsGamepadMode() ? RG.gm.balanceParameters.gamepadRadiusIncreaser : 1));
                moldAdditionalSr.material.SetFloat("_Strength", 1f);
                moldAdditionalSr.material.SetFloat("_SprayLerp", initSprayLerp);
            }
        }
        else
        {
            // Level items scale radius, strength and lerp by the x, y and z parts of the spray
            // controller's sprayRadiusStrengthLerp. Example: x 0.5 and initRadius 20 without a
            // gamepad give 10; with the flamethrower on a "Frz" item that becomes 50.
            var radiusStrengthLerp = GameManager.lm.sprayController.sprayRadiusStrengthLerp;
            float tempRadius = radiusStrengthLerp.x * initRadius * (RG.input.IsGamepadMode() ? RG.gm.balanceParameters.gamepadRadiusIncreaser : 1);
            float tempStrength = radiusStrengthLerp.y * GetCustomStrengthMultiplier(itemToCleanData.uniqueName);
            float tempLerp = radiusStrengthLerp.z * initSprayLerp;
            
            if(ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
            {
                if(itemToCleanData.uniqueName.StartsWith("Frz"))
                    tempRadius *= 5;
                else if(itemToCleanData.uniqueName == "GlassJuice")
                    tempRadius *= 8;
            }
            
            // The axe adds axePower × axePowerRadiusAdd to the radius after the layer multiplier;
            // other tools add 0.
            float axePowerRadius = ToolTypes.tool == ToolTypes.ToolType.Axe ? RG.gm.levelManager.axePower * RG.gm.levelManager.characterController.axePowerRadiusAdd : 0;

            // The pickaxe statuses are separate values, so at most one branch sets the multiplier,
            // and other tools keep 1. Example: tempRadius 10 and SecondButMainLayer with an axe
            // term of 3 give 10 × 1.75 + 3 = 20.5. FirstTopLayer brings the main mold radius close
            // to zero.
            float moldRadiusMult = 1;
            switch(ToolTypes.tool)
            {
                case ToolTypes.ToolType.Pickaxe: case ToolTypes.ToolType.Axe:
                    if (RG.gm.levelManager.sprayController.pickaxeStatus == PickaxeStatus.OutOfItem)
                        moldRadiusMult = 0.89f;

                    if (RG.gm.levelManager.sprayController.pickaxeStatus == PickaxeStatus.FirstTopLayer)
                        moldRadiusMult = 5E-08f;
                    
                    if (RG.gm.levelManager.sprayController.pickaxeStatus == PickaxeStatus.SecondButMainLayer)
                        moldRadiusMult = 1.75f;

                    if (RG.gm.levelManager.sprayController.pickaxeStatus == PickaxeStatus.BothLayers)
                        moldRadiusMult = 1.75f;
                break;
            }

            moldSr.material.SetFloat("_Rad", tempRadius * moldRadiusMult + axePowerRadius);
            moldSr.material.SetFloat("_Strength", tempStrength);
            moldSr.material.SetFloat("_SprayLerp", tempLerp);

            if(hasAdditionalMoldSprite)
            {
                // The second layer defaults to twice the radius and gets 1.5× the strength, with
                // its own per-status multipliers for the pickaxe and axe.
                float moldAddRadiusMult = 2;
                switch(ToolTypes.tool)
                {
                    case ToolTypes.ToolType.Pickaxe: case ToolTypes.ToolType.Axe:
                        if (RG.gm.levelManager.sprayController.pickaxeStatus == PickaxeStatus.OutOfItem)
                            moldAddRadiusMult = 0.99f;

                        if (RG.gm.levelManager.sprayController.pickaxeStatus == PickaxeStatus.FirstTopLayer)
                            moldAddRadiusMult = 2.45f;
                        
                        if (RG.gm.levelManager.sprayController.pickaxeStatus == PickaxeStatus.SecondButMainLayer)
                            moldAddRadiusMult = 1.5f;

                        if (RG.gm.levelManager.sprayController.pickaxeStatus == PickaxeStatus.BothLayers)
                            moldAddRadiusMult = 2.45f;
                    break;
                }
                moldAdditionalSr.material.SetFloat("_Rad", tempRadius * moldAddRadiusMult + axePowerRadius);
                moldAdditionalSr.material.SetFloat("_Strength", tempStrength * 1.5f);
                moldAdditionalSr.material.SetFloat("_SprayLerp", tempLerp);
            }


            // The burnt layer gets the plain tempRadius, without the tool multipliers or the axe
            // term.
            if(itemToCleanData.canBurnt)
                burntSr.material.SetFloat("_Rad", tempRadius);

            // The triple tool passes its current radius and base angle from the spray controller
            // to both mold materials.
            if(SprayController.IsTripleTool())
            {
                moldSr.material.SetFloat("_TripleRadius", RG.gm.levelManager.sprayController.tripleCurrentRadius);
                moldSr.material.SetFloat("_TripleBaseAngle", RG.gm.levelManager.sprayController.tripleAngle);
                if(hasAdditionalMoldSprite)
                {
                    moldAdditionalSr.material.SetFloat("_TripleRadius", RG.gm.levelManager.sprayController.tripleCurrentRadius);
                    moldAdditionalSr.material.SetFloat("_TripleBaseAngle", RG.gm.levelManager.sprayController.tripleAngle);
                }
            }
        }
    }

    /// <summary>
    /// Items whose name starts with "Sticker" get 0.075 strength while the main spray or the leaf
    /// blower is in use, unless the tool is the flamethrower; every other case returns 1.
    /// </summary>
    float GetCustomStrengthMultiplier(string itemToCleanName){
        if(itemToCleanName.StartsWith("Sticker"))
        {
            if(GameManager.lm.sprayController.isMainSpray || ToolTypes.tool == ToolTypes.ToolType.LeafBlowingTool)
                if(ToolTypes.tool != ToolTypes.ToolType.Flamethrowers)
                    return 0.075f;
        }
        return 1;
    }

}
