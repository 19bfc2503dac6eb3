/*
 * Sets the camera's orthographic size to a fixed 5.41 when the screen's width-to-height ratio is
 * at most about 1.33.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour
{
    void Awake()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        if (aspect <= 1.3333334f)
        {
            GetComponent<Camera>().orthographicSize = 5.41f;
        }
    }
}
