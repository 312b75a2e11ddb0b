/*
 * Re-raises NGUI's OnDragEnd message as one static event that passes the dragged object, so
 * listeners need no reference to it.
 */
using UnityEngine;

//拖动结束的全局事件
public class CustomUIEvent : MonoBehaviour
{
    public delegate void GameObjectDelegate(GameObject go);

    public static event GameObjectDelegate staticDragEnd;

    void OnDragEnd()
    {
        if (staticDragEnd != null)
        {
            staticDragEnd(gameObject);
        }
    }
}
