using UnityEngine;

//Rocks the winner's crown from side to side while enabled.
public class CrownOscillate : MonoBehaviour
{
    [SerializeField]
    private float maxAngle = 10f;
    [SerializeField]
    private float speed = 4f;

    private float elapsed;

    void OnEnable()
    {
        elapsed = 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Sin(elapsed * speed) * maxAngle);
    }
}
