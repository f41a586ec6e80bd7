/*
 * Collects per-object copies of every material on the child skinned meshes and records each one's
 * original colours. This lets a unit be tinted with SetMaterialColor and later restored with
 * ResetMaterialColor.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitMaterialManager : MonoBehaviour
{
    private List<Material> runtimeMaterialList;

    private string[] colorPropertyNames = { "_Color" };
    private int[] colorPropertyIDs;
    /// <summary>
    /// Flat list of colours in the order the nested loops visit materials and properties;
    /// ResetMaterialColor relies on walking that exact order.
    /// </summary>
    private List<Color> originalColors;

    private void Awake()
    {
        InitializeMaterials();
    }

    private void InitializeMaterials()
    {
        runtimeMaterialList = new List<Material>();

        SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 0; i < skinnedMeshRenderers.Length; ++i)
        {
            // The materials property hands back instanced copies, so tinting never alters shared
            // assets or other units.
            Material[] materials = skinnedMeshRenderers[i].materials;
            for (int j = 0; j < materials.Length; ++j)
            {
                runtimeMaterialList.Add(materials[j]);
            }
        }

        colorPropertyIDs = new int[colorPropertyNames.Length];

        for (int i = 0; i < colorPropertyNames.Length; ++i)
        {
            colorPropertyIDs[i] = Shader.PropertyToID(colorPropertyNames[i]);
        }

        originalColors = new List<Color>();
        for (int i = 0; i < runtimeMaterialList.Count; ++i)
        {
            for (int j = 0; j < colorPropertyIDs.Length; ++j)
            {
                if (runtimeMaterialList[i].HasProperty(colorPropertyIDs[j]))
                {
                    originalColors.Add(runtimeMaterialList[i].GetColor(colorPropertyIDs[j]));
                }
            }
        }
    }

    public virtual void ResetMaterialColor()
    {
        // n indexes originalColors in step with the same HasProperty checks used when recording,
        // so each material gets its own saved colour back. The material list must not change
        // between the two walks.
        int n = 0;
        for (int i = 0; i < runtimeMaterialList.Count; ++i)
        {
            for (int j = 0; j < colorPropertyIDs.Length; ++j)
            {
                if (runtimeMaterialList[i].HasProperty(colorPropertyIDs[j]))
                {
                    runtimeMaterialList[i].SetColor(colorPropertyIDs[j], originalColors[n]);
                    ++n;
                }
            }
        }
    }

    public virtual void SetMaterialColor(Color color)
    {
        // 这里已经假设SkinnedMeshRenderer[]里面的Material都是Standard Shader。注意排查！

        for (int i = 0; i < runtimeMaterialList.Count; ++i)
        {
            for (int j = 0; j < colorPropertyIDs.Length; ++j)
            {
                // Materials without the property are skipped, just as in the recording pass.
                if (runtimeMaterialList[i].HasProperty(colorPropertyIDs[j]))
                {
                    runtimeMaterialList[i].SetColor(colorPropertyIDs[j], color);
                }
            }
        }
    }


}
