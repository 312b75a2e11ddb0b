// Stand-in for NGUI: NGUITools (adding prefab copies under a parent, activity, layers, lookups up the hierarchy)
// and NGUIMath (screen to interface coordinates, widget bounds, spring smoothing). The interface is measured in
// screen pixels, its centre at the world origin (where the player puts the UI root).
using System;
using UnityEngine;

public static class NGUITools
{
    // a copy of the prefab as the last child of parent, at its origin, on its layer
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
    }

    // the first T on the object or above it (only components it really has)
    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (; trans != null; trans = trans.parent)
        {
            T[] comps = trans.GetComponents<T>();
            if (comps.Length > 0) return comps[0];
        }
        return null;
    }

    // a trigger box the size of the object's widgets, so that it takes touches
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(go.transform);
        box.center = go.transform.InverseTransformPoint(b.center);
        box.size = b.size;
        return box;
    }
}

public static class NGUIMath
{
    // a screen point in the local space of relativeTo
    public static Vector3 ScreenToPixels(Vector2 pos, Transform relativeTo)
    {
        return relativeTo.InverseTransformPoint(new Vector3(pos.x - Screen.width * 0.5f, pos.y - Screen.height * 0.5f, 0f));
    }

    public static Vector3 ScreenToParentPixels(Vector2 pos, Transform relativeTo)
    {
        return relativeTo.parent != null ? ScreenToPixels(pos, relativeTo.parent) : ScreenToPixels(pos, relativeTo);
    }

    // world-space box around the active widgets at and under trans (each centred on its object)
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
        Bounds b = new Bounds(widgets[0].transform.position, Vector3.zero);
        foreach (UIWidget w in widgets)
        {
            Vector3 half = Vector3.Scale(w.transform.lossyScale, new Vector3(w.width, w.height, 0f)) * 0.5f;
            b.Encapsulate(w.transform.position - half);
            b.Encapsulate(w.transform.position + half);
        }
        return b;
    }

    // moves from towards to as a spring of that strength does in deltaTime (in 1 ms steps)
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        int ms = Mathf.RoundToInt(Math.Min(deltaTime, 1f) * 1000f);
        float factor = 1f - (float)Math.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
        return Vector3.Lerp(from, to, factor);
    }
}
