using System;
using UnityEngine;

[Serializable]
public class UVScroller_water : MonoBehaviour
{
    public float scrollSpeed;

    public UVScroller_water()
    {
        this.scrollSpeed = 0.1f;
    }

    public virtual void Update()
    {
        // Offsets grow with absolute time; at speed 0.1 after 20 seconds, main texture shifts (1,
        // 2).
        float num = Time.time * this.scrollSpeed;
        // Renderer.material returns a per-renderer material instance, so offsets change only this
        // object, not other users of the shared material.
        Material material = this.GetComponent<Renderer>().material;
        material.SetTextureOffset("_MainTex", new Vector2(num * 0.5f, num * 1));
        material.SetTextureOffset("_HeightTex", new Vector2(num / 2, num));
        material.SetTextureOffset("_FoamTex", new Vector2(num / 4, num * 1));
    }
}
