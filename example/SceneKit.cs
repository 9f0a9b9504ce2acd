// The host's part: what a scene file holds, made in code. Objects are built inactive, their fields set,
// and activated together at the end, so Awake sees them set as it would after a scene load. A menu's
// item arrays are filled from the menu's own enums (one item per name), and the NGUI widgets and menu
// items that a component's public fields ask for are made as its children (art blank).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
    static List<GameObject> s_Roots = new List<GameObject>();

    /// <summary>A new object, inactive until Activate when it is a root.</summary>
    public static GameObject Obj(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            s_Roots.Add(go);
        }
        else
        {
            go.transform.parent = parent;
        }
        return go;
    }

    public static GameObject Obj(string name)
    {
        return Obj(name, null);
    }

    /// <summary>Adds a component and makes the widgets its fields ask for.</summary>
    public static T Add<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null) component = go.AddComponent<T>();
        Fill(component);
        return component;
    }

    /// <summary>The RTS camera on the object, with the body that the keys and a finger push and whose drag
    /// brings it to rest.</summary>
    public static AceRTSCamera RTSCamera(GameObject go)
    {
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.mass = 0.02f;
        body.drag = 5.0f;
        return go.AddComponent<AceRTSCamera>();
    }

    /// <summary>A prefab made in code: it stays out of the scene, and Instantiate copies it.</summary>
    public static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        Host.MakePrefab(go);
        return go;
    }

    /// <summary>A menu object with its items: for each of the menu's enums, one item per name into the
    /// item array that the enum indexes (Button..: m_Buttons, Text..: m_TextItems, Toggle..: m_Toggles).</summary>
    public static T Menu<T>(string name, Transform parent, bool shown) where T : AceMenu
    {
        GameObject go = Obj(name, parent);
        T menu = Add<T>(go);
        foreach (Type nested in typeof(T).GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (!nested.IsEnum) continue;
            if (nested.Name.Contains("Button")) menu.m_Buttons = Items<MenuItemButton>(go, nested);
            else if (nested.Name.StartsWith("Text")) menu.m_TextItems = Items<AceMenuItemText>(go, nested);
            else if (nested.Name.StartsWith("Toggle")) menu.m_Toggles = Items<ToggleButton>(go, nested);
        }
        if (!shown)
        {
            if (parent == null) s_Roots.Remove(go);
            else go.SetActive(false);
        }
        return menu;
    }

    /// <summary>One item per name of the enum, named after it, at the index of its value.</summary>
    public static T[] Items<T>(GameObject parent, Type names) where T : Component
    {
        List<T> items = new List<T>();
        foreach (object value in Enum.GetValues(names))
        {
            string itemName = value.ToString();
            // a count (NUM_X, or NumX as the last name) is no item; Num_Created is
            bool last = itemName == Enum.GetNames(names)[Enum.GetNames(names).Length - 1];
            if (itemName.StartsWith("NUM_") || (itemName.StartsWith("Num") && last)) continue;
            int index = Convert.ToInt32(value);
            while (items.Count <= index) items.Add(null);
            items[index] = Add<T>(Obj(itemName, parent.transform));
        }
        return items.ToArray();
    }

    /// <summary>Makes, as children, the NGUI widgets and menu items that the component's empty public
    /// fields ask for (as the scene would hold them).</summary>
    public static void Fill(Component component)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (!IsWidget(type) || !(field.GetValue(component) as Component == null)) continue;
            GameObject child = Obj(field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name, component.transform);
            Component widget = child.GetComponent(type);
            if (widget == null) widget = child.AddComponent(type);
            field.SetValue(component, widget);
            Fill(widget);
        }
    }

    static bool IsWidget(Type type)
    {
        if (type.IsAbstract || !typeof(MonoBehaviour).IsAssignableFrom(type)) return false;
        if (typeof(AceMenu).IsAssignableFrom(type)) return false;
        return typeof(AceMenuItem).IsAssignableFrom(type) || (type.Assembly == typeof(UILabel).Assembly && type.Name.StartsWith("UI"));
    }

    /// <summary>Activates the scene's root objects, as the end of a scene load does.</summary>
    public static void Activate()
    {
        List<GameObject> roots = new List<GameObject>(s_Roots);
        s_Roots.Clear();
        foreach (GameObject go in roots)
        {
            if (go != null) go.SetActive(true);
        }
    }
}
