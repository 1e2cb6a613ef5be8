/*
 * Runs a TV and VHS player: it switches the screen on and off with an animated shader reveal, lets
 * the player pick a cassette from the ones saved in their bonuses, and blends the screen's shader
 * settings toward the settings of the chosen tape. Update does nothing until InitTv has supplied
 * an ItemToClean and that item reports isCleaned. OnVhsClick builds the cassette list and opens
 * the picker. A choice then arrives through PlayVhs, which triggers the tape animation and, after
 * a delay, UpdateTvContent. Every per-tape value comes from a switch on currentVhsType, and
 * currentVhsBonusType is kept as the matching BonusType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class TvVhsManager : MonoBehaviour
{
    public SpriteRenderer tvScreenWnSr;
    public Material tvScreenWnMaterial;
    public Animator tvContentAnimator;
    public Animator vhsTapeInsertAnimator;

    public VhsType currentVhsType = VhsType.None;
    
    /// <summary>
    /// Assigned only by InitTv; while it is unset or not cleaned, the screen is frozen.
    /// </summary>
    ItemToClean itcTv;

    bool isTvEnabled = false;

    float enabledTvTimer = 0f;

    /// <summary>
    /// -1 means no content transition is running; otherwise it counts seconds up to 1.
    /// </summary>
    float tvContentTransitionTimer = -1f;
    
    Vector4 tvContentParametersStart;
    Vector4 tvContentParametersEnd;

    public List<Sprite> spritesForTv;

    public bool testUpdateCassette = false;

    /// <summary>
    /// The _WnToColored value the transition ends on, taken from GetWnToColored when the content is
    /// updated.
    /// </summary>
    float wnToColoredMax;

    public GameObject fire;
    public float test = 0.2f;

    public ItemPicker itemPickerForVhs;
    public GameObject vhsForPickerPrefab;

    /// <summary>
    /// The first entry is EjectIcon, followed by one entry for each saved cassette.
    /// </summary>
    public List<BonusType> availableVhsCassettes;

    public BonusType currentVhsBonusType;
    
    // Start is called before the first frame update
    void Start()
    {
        // UpdateTvContent moves the previous end parameters into the start slot, so the initial
        // transition begins from whatever is in tvContentParametersEnd at this point.
        tvContentParametersStart = GetTvContentShaderParameters();
        UpdateTvContent();
        
        tvContentAnimator.gameObject.SetActive(false);
        
        fire.SetActive(false);

        availableVhsCassettes = new List<BonusType>();
        
        itemPickerForVhs.clickOutOfPosition += OnVhsPickerClickOutOfPosition;
        
        currentVhsBonusType = BonusType.EjectIcon;
    }

    /// <summary>
    /// Returns false if the picker is already open or if the list holds only the eject entry. In
    /// the second case it also plays the Wrong sound.
    /// </summary>
    bool EnableVhsPicker() {
        if (itemPickerForVhs.gameObject.activeSelf) {
            return false;
        }

        Debug.Log("EnableVhsPicker currentVhsBonusType " + currentVhsBonusType + " currentVhsType " + currentVhsType);

        if (availableVhsCassettes.Count > 1) {
            itemPickerForVhs.CleanItems();
            
            availableVhsCassettes.ForEach(vhs => {
                // The tape that is currently playing is left out of the picker. When nothing is
                // playing, every entry is listed, including eject.
                if (currentVhsBonusType != vhs || currentVhsType == VhsType.None) {
                    AddVhsToPicker(vhs);   
                }
            });

            // The panel width grows with the item count; five or more items use 200.
            if (itemPickerForVhs.items.Count == 1) {
                itemPickerForVhs.itemPickerPanelWidth = 50f;
            } else if (itemPickerForVhs.items.Count == 2) {
                itemPickerForVhs.itemPickerPanelWidth = 130f;
            } else if (itemPickerForVhs.items.Count == 3) {
                itemPickerForVhs.itemPickerPanelWidth = 150f;
            }else if (itemPickerForVhs.items.Count == 4) {
                itemPickerForVhs.itemPickerPanelWidth = 180f;
            }
            else {
                itemPickerForVhs.itemPickerPanelWidth = 200f;
            }

            // The picker stays locked for half a second after opening, until enablePiclerForAWhile
            // unlocks it.
            itemPickerForVhs.isLocked = true;
            
            itemPickerForVhs.gameObject.SetActive(true);
            StartCoroutine(enablePiclerForAWhile());
            
            itemPickerForVhs.UpdateLayersAndMovements(true);
            Debug.Log("UpdateLayersAndMovements(true) - vhs start");
            
            return true;
        }
        else {
            Debug.LogError("Imp scenario EnableVhsPicker - no availableVhsCassettes");
            RG.sound.PlaySound(SoundTypes.SoundType.Wrong, 1f);
            return false;
        }
    }

    public void UpdateTvOnHomeRoomEntering()
    {
        if (tvContentAnimator.gameObject.activeSelf) {
            PlayTvAnimation();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (itcTv && itcTv.isCleaned) {
            
            if (testUpdateCassette) {
                testUpdateCassette = false;
                UpdateTvContent();
            }

            // The content parameters follow t^0.15 and the colour amount follows t^0.4, so both
            // jump early and then settle. At t = 0.1 they are about 0.71 and 0.40 of the way
            // there.
            if (tvContentTransitionTimer > -1f) {
                tvContentTransitionTimer += Time.deltaTime;

                // On the last step the exact end values are written and the timer returns to idle.
                if (tvContentTransitionTimer > 1f) {
                    tvScreenWnMaterial.SetVector("_TvContentParameters", tvContentParametersEnd); 
                    tvContentTransitionTimer = -1f;
                    tvScreenWnMaterial.SetFloat("_WnToColored", wnToColoredMax);
                }
                else {
                    tvScreenWnMaterial.SetVector("_TvContentParameters", Vector4.Lerp(tvContentParametersStart, tvContentParametersEnd, Mathf.Pow(tvContentTransitionTimer, .15f)));     
                    tvScreenWnMaterial.SetFloat("_WnToColored", Mathf.Lerp(0f, wnToColoredMax, Mathf.Pow(tvContentTransitionTimer, .4f)));
                }
            }
            
            // While the TV is on, the timer grows by 1.85 per second. Height reaches full after
            // about 0.54 s, and width switches to full once the timer passes 1.8, after about 0.97
            // s.
            enabledTvTimer += Time.deltaTime * 1.85f;
            if (isTvEnabled) {
                
                tvScreenWnMaterial.SetFloat("_Height", Mathf.Clamp01(enabledTvTimer));
                tvScreenWnMaterial.SetFloat("_Width", enabledTvTimer > 1.8f ? 1 : 0);
            }
            else {
                // While the TV is off, the timer grows by 4.7 per second in total. Width closes
                // first. Height closes roughly with the square of (timer − 1): at a timer of 1.5
                // and a 0.016 s frame, 0.5 × 0.532 gives 0.266, so height is 0.734. The screen
                // renderer is hidden once the timer passes 2.
                enabledTvTimer += Time.deltaTime * 2.85f;
                if (tvScreenWnSr.gameObject.activeSelf) {
                    
                    tvScreenWnMaterial.SetFloat("_Width", 1f - Mathf.Clamp01(enabledTvTimer));
                    
                    float heightTimer = enabledTvTimer - 1f;
                    heightTimer *= heightTimer + Time.deltaTime * 2f;
                    tvScreenWnMaterial.SetFloat("_Height", 1f - Mathf.Clamp01(heightTimer));

                    if (enabledTvTimer > 2f) {
                        tvScreenWnSr.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empties both the picker's items and the cassette list, so the next OnVhsClick rebuilds them.
    /// </summary>
    public void ResetVcrPlayer()
    {
        itemPickerForVhs.CleanItems();
        availableVhsCassettes = new List<BonusType>();
    }

    /// <summary>
    /// Clears the tape and, if the TV is on, switches it off through OnTvClick without sound. It
    /// then rebuilds the content for the empty tape and hides the content animator.
    /// </summary>
    public void ResetTv()
    {
        currentVhsType = VhsType.None;
        SetCurrentVhsBonusType();
        if (isTvEnabled) {
            OnTvClick(true);  
        }
        
        isTvEnabled = false;
        fire.SetActive(false);

        tvContentTransitionTimer = -1f;

        tvContentParametersStart = GetTvContentShaderParameters();
        
        UpdateTvContent();
        
        tvContentAnimator.gameObject.SetActive(false);
    }

    public void InitTv(ItemToClean itemToClean)
    {
        itcTv = itemToClean;
    }

    /// <summary>
    /// Each call toggles the power and restarts the reveal or close animation from zero size.
    /// </summary>
    public void OnTvClick(bool noSound = false)
    {
        isTvEnabled = !isTvEnabled;
        enabledTvTimer = 0f;

        tvScreenWnSr.gameObject.SetActive(true);
        tvScreenWnMaterial.SetFloat("_Width", 0f);
        tvScreenWnMaterial.SetFloat("_Height", 0f);
        
        if (isTvEnabled) {
            if (!noSound) {
                RG.sound.PlaySound(SoundTypes.SoundType.TvEnabled, 1f);
            }
        }
        else {
            if (!noSound) {
                RG.sound.PlaySound(SoundTypes.SoundType.TvDisabled, 1f);
            }
            tvContentAnimator.gameObject.SetActive(false);
        }

        if (isTvEnabled) {
            // Turning the TV on starts the content animation one second later.
            StartCoroutine(addSpriteOverTv(1f));   
        }
        else {
            fire.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true only when the picker actually opens. When there are no saved cassettes it plays
    /// the Wrong sound and returns false.
    /// </summary>
    public bool OnVhsClick() {
        
        var vhsCollection = GetVhsCollections();
        
        Helper.UnityDebugOfListOfSimpleObjects(vhsCollection, "vhsCollection");
        
        if (vhsCollection.Count > 0) {
            availableVhsCassettes = new List<BonusType>();
            availableVhsCassettes.Add(BonusType.EjectIcon);
            vhsCollection.ForEach(v => {
                // Each matching save adds an entry, so two saves of the same tape give two
                // entries.
                availableVhsCassettes.Add(GetBonusTypeByVhsType(v));
            });
            
            if (EnableVhsPicker()) {
                return true;
            }
        }
        else {
            RG.sound.PlaySound(SoundTypes.SoundType.Wrong, 1f);
        }

        return false;
    }

    public void PlayVhs(BonusType bonusType)
    {
        Debug.Log("PlayVhs " + bonusType);

        // Eject closes the picker. Any other choice made while a tape is playing puts the previous
        // tape back into the open picker as a new item. With only eject and one tape available,
        // the picker locks and closes itself after 1.1 s.
        if (bonusType == BonusType.EjectIcon) {
            DisableVhsPicker();
        }
        else if (itemPickerForVhs.gameObject.activeSelf && currentVhsBonusType != BonusType.EjectIcon) {
            AddVhsToPicker(currentVhsBonusType);
        }
        else if (itemPickerForVhs.gameObject.activeSelf && availableVhsCassettes.Count == 2) {
            itemPickerForVhs.isLocked = true;
            StartCoroutine(closePickerForAWhile());
        }
        
        // Picking eject when nothing is loaded changes no state visibly, so no animation or sound
        // plays. The content update below still runs.
        bool wasEjected = bonusType == BonusType.EjectIcon && currentVhsBonusType == BonusType.EjectIcon;
        currentVhsBonusType = bonusType;
        currentVhsType = GetVhsTypeByBonusType(bonusType);
        
        if (!wasEjected) {
            RunVhsAnimation();   
        }
        
        // The screen changes 1.25 s after the tape animation starts.
        StartCoroutine(UpdateTvContentWithDelay());
    }

    IEnumerator UpdateTvContentWithDelay() {
        yield return new WaitForSeconds(1.25f);

        UpdateTvContent();
    }
    
    /// <summary>
    /// Reads the saved bonuses whose place is Vhs and maps each one to a tape. Saves that map to
    /// None are dropped.
    /// </summary>
    List<VhsType> GetVhsCollections() {

        List<VhsType> result = new List<VhsType>();
        RG.data.css.bonusSaves.ForEach(bs => {
            if (bs.bonusSavePlace == BonusSavePlace.Vhs) {
                var vhsType = GetVhsTypeByBonusType(bs.bonusType);
                if (vhsType != VhsType.None) {
                    result.Add(vhsType);
                }
            }
        });
        return result;
    }

    /// <summary>
    /// Unknown bonus types log a warning and map to None, just as EjectIcon does.
    /// </summary>
    VhsType GetVhsTypeByBonusType(BonusType bonusType) {
        switch (bonusType) {
            case BonusType.Vhs:
                return VhsType.PianoGodzilla;
            case BonusType.VhsFireplace:
                return VhsType.Fireplace;
            case BonusType.EjectIcon:
                return VhsType.None;
            case BonusType.VhsPizza:
                return VhsType.Pizza;
            case BonusType.VhsSky:
                return VhsType.Sky;
            case BonusType.VhsPortal:
                return VhsType.Portal;
            default:
                Debug.LogWarning("wrong vhs bonusType " + bonusType);
                return VhsType.None;
        }
    }

    void RunVhsAnimation()
    {
        if (currentVhsBonusType == BonusType.EjectIcon) {
            vhsTapeInsertAnimator.SetTrigger("Eject");
            RG.sound.PlaySound(SoundTypes.SoundType.VhsTapeEject, 1f);
        }
        else {
            vhsTapeInsertAnimator.SetTrigger("Play");
            RG.sound.PlaySound(SoundTypes.SoundType.VhsTapeInsert, 1f);
        }
    }
    
    /// <summary>
    /// Applies the current tape's alpha, texture, shader mode and colour target, and starts a new
    /// one-second transition from the previous end parameters. The content animator is hidden and,
    /// if the object is active in the hierarchy, replayed one second later.
    /// </summary>
    void UpdateTvContent()
    {
        Color col = tvScreenWnSr.color;
        tvScreenWnSr.color = new Color(col.r, col.g, col.b, GetAlpha());
        
        tvContentParametersStart = tvContentParametersEnd;
        tvContentParametersEnd = GetTvContentShaderParameters();

        tvContentTransitionTimer = 0f;

        fire.SetActive(currentVhsType == VhsType.Fireplace && isTvEnabled);
        
        // The value from GetSpriteIdForBackground is used directly as an index, so spritesForTv
        // must hold at least five sprites.
        tvScreenWnMaterial.SetTexture("_ScreenContentTex", spritesForTv[GetSpriteIdForBackground()].texture);

        tvScreenWnMaterial.SetFloat("_Mode", GetShaderMode());
        wnToColoredMax = GetWnToColored();
        
        tvContentAnimator.gameObject.SetActive(false);

        if (gameObject.activeInHierarchy) {
            StartCoroutine(addSpriteOverTv(1f));   
        }
    }

    void AddVhsToPicker(BonusType bonusType)
    {
        // The item is created at a fixed position, then parented to the picker and handed to it
        // with a layer step of 4.
        var bap = Instantiate(vhsForPickerPrefab, new Vector3(100f, -300f), Quaternion.identity).GetComponent<BonusAsPickerItem>();
        bap.bonusType = bonusType;
        bap.typeOfPickerItem = TypeOfPickerItem.Vhs;
        bap.transform.parent = itemPickerForVhs.transform;
        bap.layerStep = 4;
        itemPickerForVhs.AddItem(bap);
    }

    /// <summary>
    /// The fire and animation are re-evaluated after the delay, so a TV switched off during the
    /// wait shows neither.
    /// </summary>
    IEnumerator addSpriteOverTv(float afterSeconds) {
        yield return new WaitForSeconds(afterSeconds);

        fire.SetActive(currentVhsType == VhsType.Fireplace && isTvEnabled);
        
        PlayTvAnimation();
    }

    void PlayTvAnimation()
    {
        string animationName = GetAnimationName();
        // An empty animation name, or a TV that is off, hides the content animator instead of
        // triggering it.
        if (animationName.Length > 0 && isTvEnabled) {
            tvContentAnimator.gameObject.SetActive(true);
            tvContentAnimator.SetTrigger(animationName);
        }
        else {
            tvContentAnimator.gameObject.SetActive(false);
        }
    }

    Vector4 GetTvContentShaderParameters()
    {
        // Sky falls to the default case, which returns the same values as None.
        switch (currentVhsType) {
            case VhsType.None:
                return new Vector4(1.24f, -.18f, 0f, 0f);
            case VhsType.PianoGodzilla:
                return new Vector4(1.24f, -.18f, .63f, 0f);
            case VhsType.Pizza:
                return new Vector4(.44f, .28f, .02f, 0f);
            case VhsType.Portal:
                return new Vector4(2.87f, -1.21f, 0f, 0f);
            case VhsType.Fireplace:
                return new Vector4(1f, .1f, 0f, 0f);
            default:
                return new Vector4(1.24f, -.18f, 0f, 0f);
        }
    }

    /// <summary>
    /// These strings are used as Animator trigger names.
    /// </summary>
    string GetAnimationName()
    {
        switch (currentVhsType) {
            case VhsType.None:
                return "";
            case VhsType.PianoGodzilla:
                return "gyoza piano";
            case VhsType.Pizza:
                return "pizza";
            case VhsType.Portal:
                return "sushi dj";
            case VhsType.Sky:
                return "";
            default:
                return "";
        }
    }
    
    int GetSpriteIdForBackground()
    {
        switch (currentVhsType) {
            case VhsType.None:
                return 1;
            case VhsType.PianoGodzilla:
                return 1;
            case VhsType.Pizza:
                return 2;
            case VhsType.Sky:
                return 3;
            case VhsType.Fireplace:
                return 4;
            default:
                return 0;
        }
    }
    
    float GetWnToColored()
    {
        switch (currentVhsType) {
            case VhsType.None:
                return .64f;
            case VhsType.PianoGodzilla:
                return .91f;
            case VhsType.Pizza:
                return .87f;
            case VhsType.Sky:
                return .91f;
            case VhsType.Portal:
                return .91f;
            case VhsType.Fireplace:
                return .9f;
            default:
                return 0f;
        }
    }
    
    float GetAlpha()
    {
        switch (currentVhsType) {
            case VhsType.None:
                return .5f;
            case VhsType.PianoGodzilla:
                return .75f;
            case VhsType.Pizza:
                return .819f;
            case VhsType.Sky:
                return .78f;
            case VhsType.Portal:
                return .9f;
            case VhsType.Fireplace:
                return 1f;
            default:
                return .287f;
        }
    }
    
    int GetShaderMode()
    {
        switch (currentVhsType) {
            case VhsType.None:
                return 0;
            case VhsType.PianoGodzilla:
                return 0;
            case VhsType.Pizza:
                return 0;
            case VhsType.Sky:
                return 1;
            case VhsType.Portal:
                return 2;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Steps currentVhsType to the next enum value and wraps to 0 at the count of names. This
    /// assumes the values run from 0 to count − 1. It then syncs the bonus type and refreshes the
    /// screen.
    /// </summary>
    public void DebugTvNextTvProgram()
    {
        int currentVhsTypeDebug = (int) currentVhsType;
        
        currentVhsTypeDebug ++;
        if (currentVhsTypeDebug >= System.Enum.GetNames(typeof(VhsType)).Length) {
            currentVhsTypeDebug = 0;
        }

        currentVhsType = (VhsType) currentVhsTypeDebug;
        
        SetCurrentVhsBonusType();
        
        UpdateTvContent();
    }

    BonusType GetBonusTypeByVhsType(VhsType vhsType) {
        switch (vhsType) {
            case VhsType.None:
                return BonusType.EjectIcon;
            case VhsType.PianoGodzilla:
                return BonusType.Vhs;
            case VhsType.Pizza:
                return BonusType.VhsPizza;
            case VhsType.Sky:
                return BonusType.VhsSky;
            case VhsType.Portal:
                return BonusType.VhsPortal;
            case VhsType.Fireplace:
                return BonusType.VhsFireplace;
            default:
                return BonusType.EjectIcon;
        }
    }

    void SetCurrentVhsBonusType() {
        currentVhsBonusType = GetBonusTypeByVhsType(currentVhsType);
    }

    IEnumerator enablePiclerForAWhile() {
        yield return new WaitForSeconds(0.5f);
        itemPickerForVhs.isLocked = false;
    }

    void OnVhsPickerClickOutOfPosition() {
        DisableVhsPicker();
    }

    /// <summary>
    /// Closing the picker also sets the home room status back to None. If the picker is already
    /// hidden, nothing happens.
    /// </summary>
    public void DisableVhsPicker() {
        if (!itemPickerForVhs.gameObject.activeSelf) return;
        
        GameManager.hrManager.currentRoomStatusType = RoomStatusType.None;
        itemPickerForVhs.gameObject.SetActive(false);
    }

    IEnumerator closePickerForAWhile() {
        yield return new WaitForSeconds(1.1f);
        DisableVhsPicker();
    }
}
