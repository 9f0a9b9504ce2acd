using UnityEngine;
using System;

/// <summary>
/// The level editor's catalogue: the grid object prefabs that levels are built from, and the texture sets
/// (themes) that skin them. Grid objects are found by their name (as saved in a level), by their display name
/// (as the editor's menu shows them) or by type, level and transition mask. A theme's props share their
/// transition mask with the same kind of prop of every other theme.
/// </summary>
public class LevelConstructionData : MonoBehaviour
{
    [Serializable]
    public class LevelEditorSkinData
    {
        public string m_DisplayName = string.Empty;
        public Color m_CameraBgColor = Color.black;
        public Material m_TerrainMat;
        public Material m_PropMat;
    }

    public GridObject[] m_GridObjects = new GridObject[0];
    public LevelEditorSkinData[] m_TextureSets = new LevelEditorSkinData[0];

    public GridObject GetGridObjectByName(string objectName)
    {
        for (int i = 0; i < m_GridObjects.Length; i++)
        {
            if (m_GridObjects[i].name == objectName)
            {
                return m_GridObjects[i];
            }
        }

        Debug.LogError(string.Format("No GridObject named {0}", objectName));
        return null;
    }

    public GridObject GetGridObjectByDisplayName(string displayName)
    {
        int index = GetGridObjectIndexByDisplayName(displayName);

        return (index == -1) ? null : m_GridObjects[index];
    }

    public int GetGridObjectIndexByDisplayName(string displayName)
    {
        for (int i = 0; i < m_GridObjects.Length; i++)
        {
            if (m_GridObjects[i].DisplayName == displayName)
            {
                return i;
            }
        }

        return -1;
    }

    public LevelEditorSkinData GetTextureSetByIndex(int index)
    {
        if (index < 0 || index >= m_TextureSets.Length)
        {
            return null;
        }

        return m_TextureSets[index];
    }

    public LevelEditorSkinData GetTextureSetByName(string textureSetName)
    {
        return GetTextureSetByIndex(GetTextureSetIndexByName(textureSetName));
    }

    public int GetTextureSetIndexByName(string textureSetName)
    {
        for (int i = 0; i < m_TextureSets.Length; i++)
        {
            if (m_TextureSets[i].m_DisplayName == textureSetName)
            {
                return i;
            }
        }

        return -1;
    }

    // Creates the terrain (stone, grass or cliff) of the given level whose transition mask is the given mask
    public GridObject CreateGridObject(GridObject.GridObjectType type, int mask, int level, Vector3 pos, Transform parent)
    {
        for (int i = 0; i < m_GridObjects.Length; i++)
        {
            GridObject gridObj = m_GridObjects[i];
            if (gridObj.ObjectType == type && gridObj.Level == level && gridObj.GetTransitionMaskLayer() == mask)
            {
                return InstantiateGridObject(gridObj, pos, parent);
            }
        }

        Debug.LogError(string.Format("No GridObject of type {0} level {1} with mask {2}", type, level, mask));
        return null;
    }

    // Creates the prop of the theme that the mask stands for, or the theme-less prop with that mask
    public GridObject CreateThemeProp(string themeName, int mask, Vector3 pos, Transform parent)
    {
        GridObject themeless = null;
        for (int i = 0; i < m_GridObjects.Length; i++)
        {
            GridObject gridObj = m_GridObjects[i];
            if (!gridObj.IsProp || gridObj.GetTransitionMaskLayer() != mask)
            {
                continue;
            }

            if (gridObj.ThemeName == themeName)
            {
                return InstantiateGridObject(gridObj, pos, parent);
            }

            if (themeless == null && string.IsNullOrEmpty(gridObj.ThemeName))
            {
                themeless = gridObj;
            }
        }

        if (themeless != null)
        {
            return InstantiateGridObject(themeless, pos, parent);
        }

        Debug.LogError(string.Format("No prop of theme {0} with mask {1}", themeName, mask));
        return null;
    }

    // The copy keeps its prefab's name: levels save grid objects by that name
    public static GridObject InstantiateGridObject(GridObject gridObj, Vector3 pos, Transform parent)
    {
        GridObject instance = (GridObject)Instantiate(gridObj, pos, gridObj.transform.rotation);
        instance.name = gridObj.name;
        instance.transform.parent = parent;

        return instance;
    }
}
