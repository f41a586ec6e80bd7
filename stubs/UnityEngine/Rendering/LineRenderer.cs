// Stand-in for UnityEngine (not Unity's code): LineRenderer keeping its points and widths.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return points.Length; }
            set { Vector3[] p = new Vector3[Mathf.Max(0, value)]; System.Array.Copy(points, p, Mathf.Min(points.Length, p.Length)); points = p; }
        }
        public void SetPosition(int index, Vector3 position)
        {
            Vector3[] p = (Vector3[])points.Clone();
            p[index] = position;
            points = p;
        }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }
}
