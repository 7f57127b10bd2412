using UnityEngine;

public class HandBehaviour : MonoBehaviour
{
    public float Ysensitivity;
    [SerializeField]
    private float speed = 1.0f;
    float rotationX = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        rotationX += Input.GetAxis("Mouse X") * Time.deltaTime * speed;
        // The accumulated value is clamped, not the per-frame delta, so the hand's roll stays
        // within ±50 degrees.
        rotationX = Mathf.Clamp(rotationX, -50f, 50f);
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -rotationX);
    }
}
