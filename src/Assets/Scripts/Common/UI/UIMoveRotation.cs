/*
 * Turns the object about local Y by horizontal drag times speed.
 */
using UnityEngine;

//拖动旋转模型
public class UIMoveRotation : MonoBehaviour
{
    public float speed = 0.5f;

    void OnDrag(Vector2 delta)
    {
        transform.Rotate(0, -delta.x * speed, 0);
    }
}
