/*
 * Moves the camera toward a point ahead of target in the direction it faces, with smoothing, a
 * rectangle limit and z held at -10. Shake sets an intensity that LateUpdate uses to jitter the
 * position each frame. LateUpdate lowers that intensity by the decay until it is no longer
 * positive.
 */
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

public class CameraFollow : MonoBehaviour
{
    public float maxSpeed = 5.0f;

    public float lookAmount = 5.0f;

    [Header("Clamp & Damp")] public float damping = 0.25f;

    public Transform target;
    private float m_OffsetZ;
    private Vector2 lookOffset;

    private Vector2 lastTargetPos;

    private Vector2 curVelocity = Vector2.zero;

    public float minX;
    public float maxX;
    public float minY;
    public float maxY;


    // Use this for initialization
    void Start()
    {
        lastTargetPos = target.position;
        // Detaching means the camera no longer moves with target's transform, so only this script
        // positions it.
        transform.parent = null;
        originPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // A negative localScale.x on a flipped target turns the offset around. With lookAmount 5,
        // the camera aims 5 units ahead.
        lookOffset = target.right * target.localScale.x * lookAmount;

        var desiredPos = (Vector2) target.position + lookOffset;

        var newPos = Vector2.SmoothDamp(transform.position, desiredPos, ref curVelocity, damping, maxSpeed,
            Time.deltaTime);

        transform.position = new Vector3(newPos.x, newPos.y, -10);

        lastTargetPos = target.position;

        transform.position = new Vector3(
            Mathf.Clamp(transform.position.x, minX, maxX),
            Mathf.Clamp(transform.position.y, minY, maxY),
            -10);
    }

    private Vector3 originPosition;
    private Quaternion originRotation;
    private float shake_decay;
    private float shake_intensity;

    private void LateUpdate()
    {
        if (shake_intensity > 0)
        {
            originPosition = transform.position + Random.insideUnitSphere * shake_intensity;
            transform.position = new Vector3(originPosition.x, originPosition.y, -10);
            // With the defaults 0.1 and 0.003, intensity stays positive for 34 frames of shaking.
            shake_intensity -= shake_decay;
        }
    }

    public void Shake(float intensity=.1f,float decay=0.003f)
    {
        originPosition = transform.position;
        shake_intensity = intensity;
        shake_decay = decay;
    }
}
