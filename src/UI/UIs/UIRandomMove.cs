/*
 * Moves a UI element in a straight line that reflects inside a 1920 by 1080 anchored-position
 * area. It also spins the element one degree per frame and pulses its scale.
 */
using UnityEngine;

public class UIRandomMove : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private Vector2 direction;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float width;
    [SerializeField]
    private float height;

    private Vector3 angle;
    private Vector3 scale;
    private float tempScale;

    private void Start()
    {
        angle = transform.eulerAngles;
        scale = transform.localScale;
    }

    private void Update()
    {
        rectTransform.anchoredPosition += direction * speed * Time.deltaTime;

        // Bounce back from the screen edges.
        if (rectTransform.anchoredPosition.x <= 0 || rectTransform.anchoredPosition.x >= 1920)
            direction.x *= -1;
        if (rectTransform.anchoredPosition.y <= 0 || rectTransform.anchoredPosition.y >= 1080)
            direction.y *= -1;

        // Rotate and pulse the scale.
        angle.z++;
        transform.eulerAngles = angle;
        // The scale swings between 0.5 and 2.5 as tempScale grows by 0.01 each frame. The step
        // depends on the frame count, not on elapsed time.
        scale.y = scale.x = Mathf.Sin(tempScale) + 1.5f;
        transform.localScale = scale;
        tempScale += 0.01f;
    }
}
