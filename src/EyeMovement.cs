/*
 * Switches an eye between its Awake-time scale and 1.5 times that.
 */
using UnityEngine;

public class EyeMovement : MonoBehaviour
{
    private const float LARGE_SCALE = 1.5f;

    private Vector3 normalScale;

    void Awake()
    {
        normalScale = transform.localScale;
    }

    public void setLarge(bool large)
    {
        transform.localScale = large ? normalScale * LARGE_SCALE : normalScale;
    }
}
