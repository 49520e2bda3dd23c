/*
 * Drives the camera as a single shared instance. Each frame it eases the background colour toward
 * targetColor and the field of view toward fov, then picks one positioning mode. Auto-scroll
 * drifts at a fixed speed. An axis lock with a pending moveToPos glides to that point. Otherwise
 * the camera follows the player inside the min/max bounds, holding any locked axis and adding
 * shake; z is kept at -10 throughout.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public float max_x = 999999f;
    public float max_y = 999999f;
    public float min_x = -999999f;
    public float min_y = -999999f;
    public float fov = 5f;

    [HideInInspector] public bool lockX;
    [HideInInspector] public bool lockY;
    [HideInInspector] public Vector3 moveToPos;
    [HideInInspector] public bool cameraShake;
    [HideInInspector] public bool lockToPlayer;
    [HideInInspector] public bool reachedTarget = true;

    [HideInInspector] public Color targetColor;
    [HideInInspector] public Color defaultColor;
    public static CameraMovement instance;

    [HideInInspector] public bool autoScroll;
    [HideInInspector] public Vector2 autoScrollTarget;
    [HideInInspector] public Vector2 speed;
    Camera _camera;
    /// <summary>
    /// The first instance claims the static slot; any later copy destroys its own game object.
    /// </summary>
    private void Start()
    {
        _camera = GetComponent<Camera>();
        targetColor = _camera.backgroundColor;
        defaultColor = _camera.backgroundColor;
        if (instance == null)
        {
            instance = this;
        }
        if (instance != this)
        {
            Destroy(gameObject);
        }
    }
    void Update()
    {
        // A factor of 0.1 closes a tenth of the remaining gap each frame, so the colour approaches
        // the target without landing on it exactly.
        _camera.backgroundColor = Color.Lerp(_camera.backgroundColor, targetColor, 0.1f);
        if (lockToPlayer)
        {
            // Snaps straight to the player without clamping, and the early return further down
            // keeps the follow code from moving it again.
            transform.position = new Vector3(PlayerMovement.Instance.transform.position.x, PlayerMovement.Instance.transform.position.y, -10);
        }
        // Comparing hundredths stops the easing once it is close: with fov 5 and fieldOfView 5.004
        // both round to 500.
        if(Mathf.RoundToInt(fov * 100) != Mathf.RoundToInt(_camera.fieldOfView * 100)) {
            _camera.fieldOfView = Mathf.Lerp(_camera.fieldOfView, fov, 0.1f);
        }
        if (autoScroll)
        {
            // The return skips following, axis locks and shake while scrolling.
            transform.position = new Vector3(transform.position.x + (speed.x * Time.deltaTime), transform.position.y + (speed.y * Time.deltaTime), -10);
            return;
        }
        if (lockY || lockX)
        {
            // With reachedTarget true this block is skipped and the camera falls through to normal
            // following.
            if (!reachedTarget && !lockToPlayer)
            {
                // Arrival is a box of 0.2 on x and y; z is not compared, but the snap copies
                // moveToPos.z as well.
                if (moveToPos.x - 0.2f < transform.position.x && transform.position.x < moveToPos.x + 0.2f && moveToPos.y - 0.2f < transform.position.y && transform.position.y < moveToPos.y + 0.2f)
                {
                    transform.position = moveToPos;
                    reachedTarget = true;
                }
                else
                {
                    float moveSpeed = 0.1f;
                    // Above a field of view of 80 the glide covers half the gap per frame instead
                    // of a tenth.
                    if (fov > 80)
                    {
                        moveSpeed = 0.5f;
                    }
                    transform.position = Vector3.Lerp(transform.position, moveToPos, moveSpeed);
                }

                return;
            }
        }

        if (lockToPlayer) return;

        // Kept from before the lerp so locked axes can be restored afterwards.
        Vector3 pastPos = transform.position;
        Vector3 playerPos = PlayerMovement.Instance.transform.position;

        // For example, a player at x 12 with max_x 10 gives a target x of 10.
        Vector3 targetPosition = new Vector3(Mathf.Clamp(playerPos.x, min_x, max_x),Mathf.Clamp(playerPos.y, min_y, max_y), -10);

        transform.position = Vector3.Lerp(transform.position, targetPosition, 0.15f);
        if (lockX)
        {
            transform.position = new Vector3(pastPos.x, transform.position.y, -10);
        }
        if (lockY)
        {
            transform.position = new Vector3(transform.position.x, pastPos.y, -10);
        }
        if (cameraShake)
        {
            // The offset of up to 0.25 per axis is applied after following, so the next frame's
            // lerp starts from the shaken position.
            transform.position = new Vector3(transform.position.x + Random.Range(-0.25f, 0.25f), transform.position.y + Random.Range(-0.25f, 0.25f), -10);
        }
    }
}
