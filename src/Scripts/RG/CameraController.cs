/*
 * Drives the camera material effects and follows the player during gameplay. Start enables the CRT
 * keyword and plays the intro chromatic sweep, while CameraInit and the U key set that keyword
 * from settings_crt. Update advances the round chromatic ramp until it hands over to the linear
 * variant. Only in the level gameplay scene does it move a dead-zone target toward the character,
 * smooth and clamp it, and place the camera and HUD on it; elsewhere both sit at the origin.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Vector2 maxCamPosition = new Vector2(46, 13);
    public Vector2 minCamPosition = new Vector2(-64, -56);
    public float smoothTime = 0.3f;
    public static Vector2 deadZoneSize = new Vector2(50,35);
    
    public GameObject hud;
    public Vector3 currentVelocity;
    public Vector3 currentRawPosition;
    public Material cameraMaterial;
    
    private float roundChromaticTimer;
    private bool isRoundChromaticEnabled;
    private float offsetForRoundChromaticFx;
    private float speedForRoundChromaticFx;

    private void Start()
    {
        cameraMaterial.SetFloat("_ChromaticOffset", 0f);
        RG.gm.cameraController.cameraMaterial.EnableKeyword("UNITY_UI_CRT_ENABLED");
        StartChromaticAberration(true);
    }

    public void CameraInit()
    {
        // A setting above 0.99 turns the CRT keyword off, and anything lower turns it on.
        if (RG.data.saveData.settings_crt > 0.99f)
        {
            RG.gm.cameraController.cameraMaterial.DisableKeyword("UNITY_UI_CRT_ENABLED");
        }
        else
        {
            RG.gm.cameraController.cameraMaterial.EnableKeyword("UNITY_UI_CRT_ENABLED");
        }
    }

    public void StartChromaticAberration(bool intro = false)
    {
        cameraMaterial.DisableKeyword("UNITY_UI_CHROMARIC_LINEAR_ENABLED");
        isRoundChromaticEnabled = true;
        roundChromaticTimer = 0;
        // The power is (timer × speed + offset)^1.34 and the ramp stops above 16, which is reached
        // when the base exceeds about 7.92. The intro (offset 0, speed 4) therefore takes about 2
        // seconds and a normal start (offset 4, speed 2.5) about 1.6.
        offsetForRoundChromaticFx = intro ? 0 : 4;
        speedForRoundChromaticFx = intro ? 4 : 2.5f;
    }

    private void Update()
    {
        if (isRoundChromaticEnabled)
        {
            roundChromaticTimer+= Time.deltaTime;
            float roundPower = Mathf.Pow(roundChromaticTimer * speedForRoundChromaticFx + offsetForRoundChromaticFx, 1.34f);
            cameraMaterial.SetFloat("_ChromaticRoundPower", roundPower);
            if (roundPower > 16f)
            {
                isRoundChromaticEnabled = false;
                cameraMaterial.EnableKeyword("UNITY_UI_CHROMARIC_LINEAR_ENABLED");
            }
        }
        
        if (Input.GetKeyDown(KeyCode.U))
        {
            // Toggles between the two extremes and keeps the saved value in step with the keyword.
            if (RG.data.saveData.settings_crt > 0.99f)
            {
                RG.data.saveData.settings_crt = 0f;
                RG.gm.cameraController.cameraMaterial.EnableKeyword("UNITY_UI_CRT_ENABLED");
            }
            else
            {
                RG.data.saveData.settings_crt = 1f;
                RG.gm.cameraController.cameraMaterial.DisableKeyword("UNITY_UI_CRT_ENABLED");
            }
        }
        if (GameManager.instance.currentGameScene != GameManager.GameScene.LevelGameplayScene)
        {
            transform.position = new Vector3(0, 0, -10);
            hud.transform.position = new Vector3(0, 0, 0);
            return;
        }

        Vector3 delta =
            GameManager.instance.levelManager.characterController.transform.position - currentRawPosition;
        
        float deltaX = 0;
        // Only the distance beyond the dead zone moves the target, so a character 60 units right
        // of the centre shifts it 10 units right.
        if (delta.x > deadZoneSize.x)
        {
            deltaX = delta.x - deadZoneSize.x;
        }

        if (delta.x < -deadZoneSize.x)
        {
            deltaX = delta.x +deadZoneSize.x;
        }

        float deltaY = 0;
        if (delta.y > deadZoneSize.y)
        {
            deltaY = delta.y - deadZoneSize.y;
        }

        if (delta.y < -deadZoneSize.y)
        {
            deltaY = delta.y + deadZoneSize.y;
        }

        Vector3 newCamCenter = currentRawPosition + new Vector3(deltaX, deltaY, 0);
        currentRawPosition = Vector3.SmoothDamp(currentRawPosition, newCamCenter, ref currentVelocity, smoothTime);
        // The two-argument Vector3 sets z to 0; the camera's z of -10 is applied afterwards.
        currentRawPosition = new Vector3(Mathf.Clamp(currentRawPosition.x, minCamPosition.x, maxCamPosition.x),
            Mathf.Clamp(currentRawPosition.y, minCamPosition.y, maxCamPosition.y));
        
        transform.position = new Vector3(currentRawPosition.x, currentRawPosition.y, -10);
        hud.transform.position = new Vector3(currentRawPosition.x, currentRawPosition.y, 0);
    }
}
