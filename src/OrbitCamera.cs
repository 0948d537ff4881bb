/*
 * Turns a pivot around its target from keyboard axes and right-mouse drags, and clamps pitch
 * between minAngle and maxAngle. It eases the pivot's position toward the target while camTran
 * looks at the pivot. Keyboard input is smoothed against the last frame's values, and mouse drags
 * use the change in normalized screen position.
 */
using UnityEngine;

public class OrbitCamera : MonoBehaviour
{

    public Transform pivot;
    public Transform camTran;
    public Transform target;
    public Camera cam;
    public float cameraTrackingLerp = 5f;
    public Vector3 keyboardSensitivity = new Vector3(120f, 15f, 1f);
    public Vector3 mouseSensitivity = new Vector3(180f, 30f, 1f);
    public Vector3 inputLerpRate = new Vector3(5f, 5f, 5f);
    private float lastHorizontalInput;
    private float lastVerticalInput;
    public Vector2 lastMousePosition;
    public float minAngle = 15f;
    public float maxAngle = 45f;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        float hInput = Input.GetAxis("Horizontal");
        float vInput = Input.GetAxis("Vertical");

        // Blends toward the raw axis at inputLerpRate per second, using the last frame's smoothed
        // value stored at the end of Update.
        hInput = Mathf.Lerp(lastHorizontalInput, hInput, Time.deltaTime * inputLerpRate.x);
        vInput = Mathf.Lerp(lastVerticalInput, vInput, Time.deltaTime * inputLerpRate.y);

        Vector3 angles = transform.rotation.eulerAngles;
        angles.y += hInput * keyboardSensitivity.x * Time.deltaTime;
        angles.x += vInput * keyboardSensitivity.y * Time.deltaTime;


        Vector2 mPos = Input.mousePosition;
        Vector2 nmPos;
        // Normalizing to 0..1 makes a drag across the full screen width turn 180 degrees with the
        // default mouseSensitivity.x, whatever the resolution.
        nmPos.x = mPos.x / Screen.width;
        nmPos.y = mPos.y / Screen.height;

        if (Input.GetMouseButton(1))
        {
            Vector2 d = nmPos - lastMousePosition;
            angles.y += d.x * mouseSensitivity.x;
            angles.x -= d.y * mouseSensitivity.y;
        }
        // Recorded every frame even without the button, so a new drag starts with no jump.
        lastMousePosition = nmPos;

        // Keeps pitch within the default range of 15 to 45 degrees.
        angles.x = Mathf.Clamp(angles.x, minAngle, maxAngle);

        transform.localRotation = Quaternion.Euler(angles);

        if (target != null)
        {
            transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * cameraTrackingLerp);
            camTran.LookAt(transform.position);
        }

        lastHorizontalInput = hInput;
        lastVerticalInput = vInput;



    }

}
