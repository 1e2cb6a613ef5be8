/*
 * Moves an eye's pupil in two modes. In Tracking, the pupil eases toward the direction of the
 * character's gun. If the watering aim point comes within waterAffectRadius during washing, the
 * eye switches to WetPhysics. In WetPhysics, a damped spring pulls the pupil to the bottom of the
 * eye while water pushes it along the spray direction. The pupil is clamped to the rim, and it
 * returns to Tracking after resting long enough once washing stops.
 */
using UnityEngine;

public class GooglyEyes : MonoBehaviour {
    public enum EyeState {
        Tracking,               
        WetPhysics              
    }

    public EyeState currentState = EyeState.Tracking;
    public Transform pupil;
    
    [Tooltip("Минимальная дистанция между глазом (transform.position) и aimPosition для влияния поливалки")]
    public float waterAffectRadius = 1.5f;

    [Header("Настройки физики затухания")]
    [Tooltip("Время затухания (Damping). Чем больше, тем быстрее зрачок успокоится.")]
    public float damping = 10f;            
    [Tooltip("Скорость затухания / жесткость (Stiffness). Чем больше, тем быстрее и резче зрачок дергается обратно к низу.")]
    public float springFrequency = 150f;   
    [Tooltip("Сила, с которой струя воды отталкивает зрачок")]
    public float waterPushForce = 20f;

    [Header("Тайминги")]
    [Tooltip("Время в секундах в нижнем положении до возврата в режим слежения")]
    public float timeToRecover = 3f;
        
    /// <summary>
    /// The share of tangential speed kept when the pupil hits the rim. The default 0.95 keeps 95%,
    /// and the radial part is always dropped.
    /// </summary>
    public float test = 0.95f;
    public float maxPupilRadius = 0.3f;

    [SerializeField]
    private Vector2 currentVelocity;
    [SerializeField]
    private Vector2 currentPupilLocalPos;
    [SerializeField]
    private float restTimer;

    void Start() {
        if (pupil != null) {
            currentPupilLocalPos = pupil.localPosition;
        }
    }

    void Update() {
        switch (currentState) {
            case EyeState.Tracking:
                UpdateTrackingMode();
                CheckWaterImpact();
                break;
            case EyeState.WetPhysics:
                UpdatePhysicsMode();
                break;
        }
    }

    /// <summary>
    /// The target lies maxPupilRadius from the center toward the gun. The factor deltaTime * 10
    /// closes about 17% of the gap per frame at 60 fps.
    /// </summary>
    private void UpdateTrackingMode() {
        // Математика плавного слежения
        Vector2 bottomVector = (RG.gm.levelManager.characterController.gunPosition - (Vector2) transform.position).normalized * maxPupilRadius;
        
        // Плавное движение зрачка в сторону поливалки (можно так же добавить инерцию, но Lerp выглядит живее в обычном режиме)
        pupil.localPosition = Vector3.Lerp(pupil.localPosition, bottomVector, Time.deltaTime * 10f);
        currentPupilLocalPos = pupil.localPosition; // Синхронизируем позицию
    }
    
    private void UpdatePhysicsMode() {
        // The spring rests straight down at the rim.
        Vector2 targetPos = Vector2.down * maxPupilRadius;

        // Воздействие воды
        if (RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing &&
            Vector2.Distance((Vector2)transform.position, GameManager.aimPosition) <= waterAffectRadius) {
            // The push runs from the gun toward the aim point, with a random x jitter of ±0.05
            // that is renormalized so the force stays the same size.
            Vector2 pushDir = ((Vector2)GameManager.aimPosition - RG.gm.levelManager.characterController.gunPosition).normalized;
            
            pushDir.x += UnityEngine.Random.Range(-0.05f, 0.05f);
            pushDir = pushDir.normalized;
            
            currentVelocity += pushDir * waterPushForce * Time.deltaTime;
            restTimer = 0f; 
        }

        // Расчет пружины
        Vector2 displacement = currentPupilLocalPos - targetPos;
        // A Hooke spring plus linear damping. For example, a displacement of 0.1 with a stiffness
        // of 150 gives an acceleration of -15 before damping.
        Vector2 acceleration = -springFrequency * displacement;
        Vector2 dampingForce = -damping * currentVelocity;
        
        Vector2 totalAcceleration = acceleration + dampingForce;

        // Интеграция
        currentVelocity += totalAcceleration * Time.deltaTime;
        // Velocity is updated before position (semi-implicit Euler), so the new velocity moves the
        // pupil in the same frame.
        currentPupilLocalPos += currentVelocity * Time.deltaTime;

        // Ограничение радиуса и упругий отскок
        if (currentPupilLocalPos.magnitude > maxPupilRadius) {
            Vector2 normal = currentPupilLocalPos.normalized;
            currentPupilLocalPos = normal * maxPupilRadius;
            
            // Perpendicular to the rim normal, so the kept velocity slides the pupil along the
            // edge.
            Vector2 tangent = new Vector2(-normal.y, normal.x);
            float tangentialSpeed = Vector2.Dot(currentVelocity, tangent);
            currentVelocity = tangent * (tangentialSpeed * test);
        }

        pupil.localPosition = currentPupilLocalPos;

        // Проверка на возврат в Tracking
        if (RG.gm.levelManager.currentLevelStatusType != LevelStatusType.RoomWashing && currentVelocity.magnitude < 0.1f && displacement.magnitude < 0.05f) {
            restTimer += Time.deltaTime;
            if (restTimer >= timeToRecover) {
                currentState = EyeState.Tracking;
                restTimer = 0f;
            }
        }
        else {
            restTimer = 0f; 
        }
    }

    private void CheckWaterImpact() {
        if (RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing &&
            Vector2.Distance((Vector2) transform.position, GameManager.aimPosition) <= waterAffectRadius) {
            
            // Zeroing the velocity makes each new soak start from rest, from the position that
            // tracking left.
            currentState = EyeState.WetPhysics;
            restTimer = 0f;
            currentVelocity = Vector2.zero; 
        }
    }
}
