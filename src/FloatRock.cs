using UnityEngine;

public class FloatRock : MonoBehaviour
{
    /// <summary>
    /// Phase in radians, advanced every frame; public so rocks can start out of step.
    /// </summary>
    public float difference;
    private float initialPosY;
    public float frequency = 0.02f;
    public float amplitude = 1f;
    // Start is called before the first frame update
    void Start()
    {
        initialPosY = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Steps per frame, not per second, so bob speed depends on frame rate. At 0.02 a full
        // cycle takes about 314 frames.
        difference += frequency;
        // Only Y moves; X and Z are reread so other movement is kept.
        transform.position = new Vector3(transform.position.x, initialPosY + amplitude * Mathf.Sin(difference), transform.position.z);
    }
}
