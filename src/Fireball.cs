/*
 * A projectile that either homes in on the player or flies straight along its up direction. It
 * removes itself after five seconds, or as soon as the boss is disabled. Seeking projectiles also
 * vanish when they touch the Ground layer.
 */
using UnityEngine;

public class Fireball : MonoBehaviour
{
    [HideInInspector]
    public bool seek = true;
    [HideInInspector]
    public float speed = 0.1f;

    private void Start()
    {
        Destroy(gameObject, 5f);
    }

    private void Update()
    {
        if (!Boss.instance.enabled)
        {
            Destroy(gameObject);
        }

        var player = PlayerMovement.Instance.transform;
        if (seek)
        {
            Vector3 target = player.position - transform.position;
            float angle = Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg;
            var q = Quaternion.AngleAxis(angle, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 5);

            // Here speed is a step per frame, so the default 0.1 moves the projectile 0.1 units
            // every frame.
            transform.position = Vector2.MoveTowards(transform.position, player.position, speed);

            if (Physics2D.OverlapCircle(transform.position, 0.5f, LayerMask.GetMask("Ground")))
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // Straight flight is scaled by deltaTime: a speed of 1 covers 10 units per second.
            transform.position += transform.up * speed * 10 * Time.deltaTime;
        }
    }
}
