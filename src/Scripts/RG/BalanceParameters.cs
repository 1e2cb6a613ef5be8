/*
 * Inspector-tuned numbers for spraying, cleaning, growth and levels. BonusController reads
 * gamepadRadiusIncreaser through RG.gm.balanceParameters to widen its shader radius in gamepad
 * mode.
 */
using UnityEngine;

public class BalanceParameters : MonoBehaviour
{
    public float growThreshold;
    public float constSprayParamStrengthMin;
    public float constSprayParamStrengthMax;
    public float constSprayParamStrengthPow;
    public float minPercentToApplyCleaning = 0.063f;
    public float constSprayParamLerpMin;
    public float constSprayParamLerpMax;
    public float constSprayParamLerpPow;
    public float constSprayParamRadiusMin;
    public float constSprayParamRadiusMax;
    public float constSprayParamRadiusPow;

    public float initRadiusForLevels = 30;
    public float gamepadRadiusIncreaser = 1.25f;
    public float strengthMult = 1;
    public float growingSpeedMult = 1;
    public float levelMultIncreaser = 1.5f;
    public float levelFirstExp = 12500;
    public string lineNotUsed = "--------------------";
}
