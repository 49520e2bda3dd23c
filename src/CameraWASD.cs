/*
 * Moves the attached camera with the W, A, S and D keys at speed units per second. The mouse wheel
 * zooms by changing the camera's field of view, clamped between zoomMin and zoomMax. Start sets
 * the time scale back to 1, so deltaTime-scaled movement works even if an earlier scene left time
 * stopped.
 */
using UnityEngine;
public class CameraWASD : MonoBehaviour
{
    [SerializeField]
    private float speed = 10f;
    [SerializeField]
    private float zoomSpeed = 10f;
    [SerializeField]
    private float zoomMin = 30f;
    [SerializeField]
    private float zoomMax = 120f;
    public static CameraWASD instance;
    private Camera camera;
    int focusedButton = 0;
    Vector2 buttonPos = Vector2.zero;


    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Time.timeScale = 1;
        camera = GetComponent<Camera>();
    }

    void Update()
    {
        float fov = camera.fieldOfView;

        if (Input.GetKey(KeyCode.A))
        {
            transform.position += Vector3.left * Time.deltaTime * speed;
        }
        if (Input.GetKey(KeyCode.D))
        {
            transform.position += Vector3.right * Time.deltaTime * speed;
        }
        if (Input.GetKey(KeyCode.W))
        {
            transform.position += Vector3.up * Time.deltaTime * speed;
        }
        if (Input.GetKey(KeyCode.S))
        {
            transform.position += Vector3.down * Time.deltaTime * speed;
        }

        // Scrolling up gives a positive axis value, which lowers the field of view and zooms in.
        fov += Input.GetAxis("Mouse ScrollWheel") * -zoomSpeed;
        fov = Mathf.Clamp(fov, zoomMin, zoomMax);
        camera.fieldOfView = fov;
    }
}
