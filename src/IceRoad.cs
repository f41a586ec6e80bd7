/*
 * Animates a road between a hidden and a shown state, and switches the road's collider, two
 * blockers and a trigger to match each state. The public iceStatus holds the requested state.
 * _iceStatus holds the last state Update acted on, so a change makes Update restart the one-second
 * timer at 0. Each frame Update interpolates position, x scale and the material's "_Amount" float
 * by timer. Showing settles into Show, and Hiding into Hide, once timer reaches 1. Awake must run
 * before any transition, because it records the rest pose that every state uses.
 */
using UnityEngine;

public class IceRoad : MonoBehaviour
{
    public enum IceStatus
    {
        Show,
        Showing,
        Hide,
        Hiding
    }

    public IceStatus iceStatus = IceStatus.Hide;

    /// <summary>
    /// Compared with iceStatus in Update to detect a new request.
    /// </summary>
    private IceStatus _iceStatus = IceStatus.Hide;

    public Transform road;

    public Collider blocker1;
    public Collider blocker2;
    public Collider trigger;

    Renderer roadRenderer;
    Material roadMat;

    private Collider roadCollider;

    private Vector3 roadPos;
    private Vector3 roadScale;

    private Vector3 showingStartPos;
    private Vector3 hidingEndPos;
    /// <summary>
    /// Zero width on x, keeping the y and z scale.
    /// </summary>
    private Vector3 hidieScale;

    /// <summary>
    /// Seconds into the current transition, used directly as the lerp factor.
    /// </summary>
    private float timer;

    // Use this for initialization
    void Awake()
    {
        roadRenderer = road.GetComponent<Renderer>();
        roadMat = roadRenderer.materials[0];
        roadCollider = road.GetComponent<Collider>();

        roadPos = road.position;
        roadScale = road.localScale;
        // Offset by the collider's world-space half-width on x. Paired with the x scale growing
        // from 0, the road grows out of this side while showing and shrinks toward hidingEndPos
        // while hiding.
        showingStartPos = road.position + road.right * roadCollider.bounds.extents.x;
        hidingEndPos = road.position - road.right * roadCollider.bounds.extents.x;
        hidieScale = new Vector3(0, road.localScale.y, road.localScale.z);

        timer = 0;

        // Matches the Hide state: the road can't be walked on and both blockers are up.
        roadCollider.enabled = false;
        blocker1.enabled = true;
        blocker2.enabled = true;
        trigger.enabled = false;
    }

    public void StartIceRoad()
    {
        iceStatus = IceStatus.Showing;
        // Reversing mid-way maps progress into the new direction: melting at 0.3 restarts growing
        // at 0.7, so the road doesn't jump. The reversal is marked as seen so Update doesn't reset
        // timer to 0; from rest Update still starts the transition at 0.
        if (_iceStatus == IceStatus.Hiding) _iceStatus = iceStatus;
        timer = 1 - timer;
    }
    public void EndIceRoad()
    {
        iceStatus = IceStatus.Hiding;
        // Mirrors StartIceRoad for the opposite direction.
        if (_iceStatus == IceStatus.Showing) _iceStatus = iceStatus;
        timer = 1 - timer;
    }

    // Update is called once per frame
    void Update()
    {
        // A new request restarts the transition from 0.
        if (_iceStatus != iceStatus)
        {
            _iceStatus = iceStatus;
            timer = 0;
        }

        // Vector3.Lerp and Mathf.Lerp clamp t, so after 1 second the values stay at the end pose.
        timer += Time.deltaTime;

        switch (iceStatus)
        {
            case IceStatus.Show:
                road.position = roadPos;
                road.localScale = roadScale;
                // "_Amount" runs from 1.0 when hidden to 0.452 when shown.
                roadMat.SetFloat("_Amount", 0.452f);
                roadCollider.enabled = true;
                blocker1.enabled = false;
                blocker2.enabled = false;
                trigger.enabled = false;
                break;
            case IceStatus.Showing:
                road.position = Vector3.Lerp(showingStartPos, roadPos, timer);
                road.localScale = Vector3.Lerp(hidieScale, roadScale, timer);
                roadMat.SetFloat("_Amount", Mathf.Lerp(1.0f, 0.452f, timer));
                // The road collider is on for the whole time the road grows, but the blockers stay
                // up until Show.
                roadCollider.enabled = true;
                blocker1.enabled = true;
                blocker2.enabled = true;
                trigger.enabled = false;
                // Both fields are set, so the next Update sees no change and doesn't reset timer.
                if (timer >= 1)
                {
                    iceStatus = IceStatus.Show;
                    _iceStatus = IceStatus.Show;
                }
                break;
            case IceStatus.Hide:
                road.position = showingStartPos;
                road.localScale = hidieScale;
                roadMat.SetFloat("_Amount", 1.0f);
                roadCollider.enabled = false;
                blocker1.enabled = true;
                blocker2.enabled = true;
                trigger.enabled = false;
                break;
            case IceStatus.Hiding:
                road.position = Vector3.Lerp( roadPos,hidingEndPos,timer);
                road.localScale = Vector3.Lerp(roadScale, hidieScale, timer);
                roadMat.SetFloat("_Amount", Mathf.Lerp(0.452f,1.0f,timer));
                // The road stays solid while it melts, and only this state enables the trigger.
                roadCollider.enabled = true;
                blocker1.enabled = true;
                blocker2.enabled = true;
                trigger.enabled = true;
                if (timer >= 1)
                {
                    iceStatus = IceStatus.Hide;
                    _iceStatus = IceStatus.Hide;
                }
                break;
            default:
                Debug.Log("Ice Status Effor");
                break;
        }
    }
}
