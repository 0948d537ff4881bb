/*
 * Follows a target from a position and angle that blend between a zoomed-in and a zoomed-out
 * setting, according to the target's smoothed speed. Each frame Update measures velocity from the
 * last frame's position. It raises the speed when something on checkLayerMask lies near an offset
 * point from the target. It then leads the camera along the smoothed velocity and eases toward the
 * result.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour
{
    //simple singleton pattern, we only expect a single instance at all times
    public static FollowCam instance = null;

    public Transform target;

    public Vector3 zoomInOffset;
    public Vector3 zoomOutOffset;

    public Vector3 zoomInAngle;
    public Vector3 zoomOutAngle;

    public Vector3 velocityFactor;

    public float velocityLerpRate = 3f;
    private Vector3 lastVelocity;
    private Vector3 lastPosition;
    private Vector3 lastCamPos;

    public float camPosLerp = 10f;

    public float speedMinRange;

    public float speedZoomMin = 1f;

    public float speedZoomMax = 1f;

    public float speedMaxRange = 4f;
    public bool paused;
    private float lastSpeed = 0;
    public float speedLerpRate = 1f;

    public LayerMask checkLayerMask;

	public Vector3 obstructionCheckOffset = new Vector3(0,0,-3);
    public float obstructionCheckRadius = 1.5f;

    void OnEnable()
    {
        instance = this;
    }

    void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        // Seeding the previous camera and target positions keeps the first frame from reading a
        // large jump as speed.
        lastCamPos = transform.position;
        if (target != null)
        {
            lastPosition = target.position;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (target == null)
        {
            return;
        }

        Vector3 point = target.position;

        Vector3 newVelocity = (point - lastPosition) / Time.deltaTime;
        float speed = newVelocity.magnitude;
        if (Physics.CheckSphere(point+ obstructionCheckOffset, obstructionCheckRadius, checkLayerMask))
        {
            // An obstruction adds half of speedMaxRange, which pushes the blend toward zoomed out;
            // with speedMaxRange 4, a standing target reads as speed 2.
            speed += speedMaxRange * 0.5f;
        }

        lastSpeed = Mathf.Lerp(lastSpeed, speed, speedLerpRate * Time.deltaTime);
        lastVelocity = Vector3.Lerp(lastVelocity, newVelocity, velocityLerpRate*Time.deltaTime);

        // Gives 0 at or below speedMinRange and 1 at or above speedMaxRange; with a range of 0 to
        // 4, a smoothed speed of 1 gives 0.25.
        float lerpFactor = Mathf.InverseLerp(speedMinRange, speedMaxRange, lastSpeed);
        Vector3 zoomOffset = Vector3.Lerp(zoomInOffset, zoomOutOffset, lerpFactor);
        Vector3 targetPos = point + zoomOffset + Vector3.Scale(lastVelocity, velocityFactor);
        // Eases from the stored lastCamPos, not from transform.position, so the smoothing follows
        // this script's own previous result.
        targetPos = Vector3.Lerp(lastCamPos, targetPos, Time.deltaTime * camPosLerp);
        transform.position = targetPos;

        // Rotation is not eased over time; it follows lerpFactor directly, which is already
        // smoothed through lastSpeed.
        transform.rotation = Quaternion.Slerp(Quaternion.Euler(zoomInAngle), Quaternion.Euler(zoomOutAngle), lerpFactor);

        lastPosition = point;
        lastCamPos = targetPos;
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }
}
