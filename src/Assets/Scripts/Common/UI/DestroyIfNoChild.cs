/*
 * Destroys its own GameObject on the first frame it has no children, including when it starts
 * empty.
 */
using UnityEngine;

//子物体都销毁后销毁自己
public class DestroyIfNoChild : MonoBehaviour
{
    void Update()
    {
        if (transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }
}
