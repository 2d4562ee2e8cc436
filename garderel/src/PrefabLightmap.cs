/*
 * Restores baked lightmaps for a prefab: on Awake it rebuilds the scene's lightmap array from the
 * serialized color and direction textures and reassigns each stored renderer its lightmap index
 * and scale-offset.
 */
using System;

using UnityEngine;

[ExecuteInEditMode, DisallowMultipleComponent]
public class PrefabLightmap : MonoBehaviour
{
    [SerializeField]
    private RendererInfo[] m_RendererInfo;
    [SerializeField]
    private Texture2D[] m_LightmapColors;
    [SerializeField]
    private Texture2D[] m_LightmapDirs;

    private void Awake()
    {
        // With no renderer data the global lightmap settings are left untouched.
        if (m_RendererInfo == null || m_RendererInfo.Length == 0)    return;
        // Entries pair by position, so m_LightmapDirs must be at least as long as m_LightmapColors
        // or indexing throws.
        var lightmaps = new LightmapData[m_LightmapColors.Length];

        for (int i = 0; i < m_LightmapColors.Length; i++)
        {
            lightmaps[i] = new LightmapData();
            lightmaps[i].lightmapColor = m_LightmapColors[i];
            lightmaps[i].lightmapDir = m_LightmapDirs[i];
        }

        // Replaces the entire scene lightmap list, which is why the renderer indices below are
        // applied with offset 0.
        LightmapSettings.lightmaps = lightmaps;
        ApplyRendererInfo(m_RendererInfo, 0);
    }

    private static void ApplyRendererInfo(RendererInfo[] infos, int lightmapOffsetIndex)
    {
        for (int i = 0; i < infos.Length; i++)
        {
            RendererInfo info = infos[i];
            // Stored index plus offset, e.g. stored 2 with offset 0 points at the third texture
            // pair set above.
            info.renderer.lightmapIndex = info.lightmapIndex + lightmapOffsetIndex;
            info.renderer.lightmapScaleOffset = info.lightmapOffsetScale;
        }
    }

    [Serializable]
    private struct RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }
}
