/*
 * Follow camera that each frame eases toward a point set back from the target at a fixed pitch and
 * yaw, with a close-up view mode toggled by the zoom input. Shakes are one-off oscillations that
 * fade over time. A quake keeps feeding short shakes every frame until it is stopped. Other code
 * reaches the camera through the static instance set in Awake.
 */
using UnityEngine;

public class CameraSystem : MonoBehaviour
{
    public static CameraSystem instance;

    public Vector3 cameraTargetOffset = new Vector3(0f, 0f, -2f);
    [Range(0f, 20f)]
    public float distanceToTarget = 25f;
    [Range(0f, 120f)]
    public float angleWithGround = 60f;
    public float moveDamping = 5f;
    [Header("====摄像机基础参数====")]
    public Transform target;
    [Range(0f, 360f)]
    public float angleYAxis;

    [Header("====摄像机单次震动====")]
    public Vector3 defaultShakePower = new Vector3(0f, 0.5f, 0f);
    public float defaultShakeTime = 0.5f;
    public float defaultShakeDamping = 8f;
    public float defaultShakeFrequency = 80f;

    [Header("====摄像机持续震动====")]
    public Vector3 defaultQuakePower = new Vector3(0f, 0.1f, 0f);
    public float defaultQuakeFrequency = 80f;

    private Vector3 shakePower;
    private float shakeTimer;
    private float shakeDamping;
    private float shakeFrequency;

    private bool isQuaking;
    private Vector3 quakePower;
    private float quakeFrequency;

    [Header("====观察人物模式====")]
    public bool viewMode;
    public bool enableViewMode = true;

    private void Awake()
    {
        instance = this;
    }

    void Update ()
    {
        if (!target)
        {
            return;
        }

        // Keys 0 and 9 trigger a default shake and toggle the quake.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            StartCameraShock();
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            if (!isQuaking)
            {
                StartCameraQuake();
            }
            else
            {
                StopCameraQuake();
            }
        }

        if (PlayerInputsManager.instance.playerInputs.Zoom.WasPressed && enableViewMode)
        {
            viewMode = !viewMode;
        }

        Vector3 targetOffset = cameraTargetOffset;
        float toTarget = distanceToTarget;
        float toGround = angleWithGround;
        float targetDamping = moveDamping;
        // View mode swaps in a close, low framing of 3 units at 35 degrees that follows faster.
        if (viewMode)
        {
            targetOffset = new Vector3(0, 1f, 0);
            toTarget = 3f;
            toGround = 35f;
            targetDamping = 7f;
        }

        Quaternion rotation = Quaternion.Euler(toGround, angleYAxis, 0);
        // Camera sits toTarget units back along the view direction; at 60 degrees and 25 units it
        // is about 21.7 above and 12.5 behind the target.
        Vector3 targetPos = rotation * Vector3.forward * (-toTarget) + target.position + targetOffset;
        // Lerping by deltaTime times damping covers a share of the remaining gap each frame; with
        // damping 5 at 60 frames per second, that is about 8%.
        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * targetDamping);

        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * targetDamping);

        if (isQuaking)
        {
            // Quake re-requests a one-frame shake each frame with no damping; it only replaces the
            // current shake when at least as strong.
            StartCameraShock( quakePower,   Time.deltaTime,  0,  quakeFrequency);
        }

        if (shakeTimer > 0)
        {
            shakeTimer -= Time.deltaTime;
            // The offset swings with the cosine of time times frequency while shakePower decays
            // toward zero at shakeDamping. It is added after the follow step, so the next frame's
            // Lerp starts from the shaken position.
            float shakeCos = Mathf.Cos(Time.time * shakeFrequency);
            shakePower = Vector3.Lerp(shakePower, Vector3.zero, Time.deltaTime * shakeDamping);
            transform.position += new Vector3(shakeCos * shakePower.x, shakeCos * shakePower.y, shakeCos * shakePower.z);
        }
        else
        {
            // Zeroed when the timer ends so any later shake, however weak, passes the strength
            // check.
            shakePower = Vector3.zero;
        }
    }

    public void StartCameraShock()
    {
        StartCameraShock(defaultShakePower, defaultShakeTime, defaultShakeDamping, defaultShakeFrequency);
    }

    public void StartCameraShock(Vector3 power, float time, float damping, float frequency)
    {
        // Compares squared lengths: a quake of (0, 0.1, 0) gives 0.01 against 0.25 for the default
        // shake, so the quake is ignored until that shake decays below it or ends.
        if (power.sqrMagnitude >= shakePower.sqrMagnitude)
        {
            shakePower = power;
            shakeTimer = time;
            shakeDamping = damping;
            shakeFrequency = frequency;
        }
    }

    public void StartCameraQuake()
    {
        StartCameraQuake(defaultQuakePower, defaultQuakeFrequency);
    }

    public void StartCameraQuake(Vector3 power, float frequency)
    {
        quakePower = power;
        quakeFrequency = frequency;

        isQuaking = true;
    }

    public void StopCameraQuake()
    {
        isQuaking = false;
    }
}
