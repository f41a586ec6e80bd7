/*
 * Each frame, scrolls three texture layers of this object's material by the elapsed time: all move
 * vertically at one rate, and the foam drifts sideways at half the other layers' speed.
 */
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
        // Offset grows with total time, not per-frame delta. For example, at 10 s with speed 0.1
        // the offset is 1, so the foam offset is (0.25, 1).
        float offset = Time.time * this.scrollSpeed;
        Material material = this.GetComponent<Renderer>().material;
        material.SetTextureOffset("_MainTex", new Vector2(offset * 0.5f, offset));
        material.SetTextureOffset("_HeightTex", new Vector2(offset / 2, offset));
        material.SetTextureOffset("_FoamTex", new Vector2(offset / 4, offset));
    }
}
