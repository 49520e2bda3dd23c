/*
 * When the player enters this zone, it copies its own camera settings onto the shared
 * CameraMovement instance. Bounds, zoom value, axis locks and the follow flag are copied on every
 * entry, and a target position, tint and autoscroll are copied when their flags are set. Each
 * entry overwrites what the previous zone set, so the last zone touched decides the camera.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CameraTrigger : MonoBehaviour
{
    #region Serialized Fields

    [Header("Boundaries")]
    [SerializeField] private float max_x = 999999.0f;
    [SerializeField] private float max_y = 999999.0f;
    [SerializeField] private float min_x = -999999.0f;
    [SerializeField] private float min_y = -999999.0f;

    [Header("Zoom and Lock")]
    [Space(10f)]
    [SerializeField] private float fov = 5.0f;
    public bool lockToPlayer;
    [SerializeField] private bool lockX;
    [SerializeField] private bool lockY;

    [Header("Set Position")]
    [Space(10f)]
    [SerializeField] private bool setPosition;
    [SerializeField] private Vector2 position;

    [Header("Color change")]
    [Space(10f)]
    [SerializeField] private bool changeColor;
    [SerializeField] private bool changeToDefault;
    [SerializeField] private Color color;

    [Header("Autoscroll")]
    [Space(10f)]
    [SerializeField] private bool autoScroll;
    [SerializeField] private Vector2 speed;
    [SerializeField] private Vector2 target;

    #endregion

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            CameraMovement.instance.max_y = max_y;
            CameraMovement.instance.max_x = max_x;
            CameraMovement.instance.min_y = min_y;
            CameraMovement.instance.min_x = min_x;
            CameraMovement.instance.fov = fov;
            CameraMovement.instance.lockX = lockX;
            CameraMovement.instance.lockY = lockY;
            CameraMovement.instance.lockToPlayer = lockToPlayer;

            if (setPosition)
            {
                // z is fixed at -10 to keep the camera in front of the 2D scene, and reachedTarget
                // is cleared so the new position counts as not yet reached.
                CameraMovement.instance.moveToPos = new Vector3(position.x, position.y, -10);
                CameraMovement.instance.reachedTarget = false;
            }

            // Without braces, the else belongs to the inner if: changeToDefault picks the camera's
            // defaultColor, and otherwise this zone's color is used.
            if (changeColor)
                if (changeToDefault)
                {
                    CameraMovement.instance.targetColor = CameraMovement.instance.defaultColor;
                }
                else
                    CameraMovement.instance.targetColor = color;
            // Autoscroll is switched off whenever this flag is clear, so a zone without it cancels
            // autoscroll started by an earlier zone.
            if (autoScroll)
            {
                CameraMovement.instance.autoScroll = true;
                CameraMovement.instance.speed = speed;
                CameraMovement.instance.autoScrollTarget = target;
            }
            else
            {
                CameraMovement.instance.autoScroll = false;
            }
        }
    }
}
