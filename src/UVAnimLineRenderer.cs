using UnityEngine;

/// <summary>
/// Beam drawn by the LineRenderer on this object from startNode to endNode. The skills move or
/// replace the two nodes; the line is laid between them every frame and its texture scrolls along
/// it at uvAnimSpeed.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class UVAnimLineRenderer : MonoBehaviour
{
    public Transform startNode;
    public Transform endNode;
    public float uvAnimSpeed = 1f;

    private LineRenderer lineRenderer;
    private float uvOffset;

    void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = 2;
    }

    void LateUpdate()
    {
        if (startNode && endNode)
        {
            lineRenderer.SetPosition(0, startNode.position);
            lineRenderer.SetPosition(1, endNode.position);
        }

        uvOffset -= uvAnimSpeed * Time.deltaTime;
        if (lineRenderer.material)
        {
            lineRenderer.material.SetTextureOffset("_MainTex", new Vector2(uvOffset, 0f));
        }
    }
}
