/*
 * Controls a single boss object. While under automatic control, it glides toward the point given
 * to GoTo and spawns projectiles on a timer, but only while both firing and shown. Other scripts
 * reach it through the static instance. BossChase turns autoControl off so it can drive the boss
 * itself. Projectiles seek the player by default; when changeProjectile is set, their speed and
 * seeking come from projectileSpeed and projectileSeek instead.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last Boss to wake is the one every other script uses.
    /// </summary>
    public static Boss instance;
    public GameObject projectile;

    [HideInInspector]
    public bool enabled = false;
    [HideInInspector]
    public bool fire = false;
    [HideInInspector]
    public float reload;
    [HideInInspector]
    public float projectileSpeed = 0.1f;

    [HideInInspector]
    public bool changeProjectile = false;
    [HideInInspector]
    public bool projectileSeek = false;
    [HideInInspector]
    public bool autoControl = true;
    private Vector2 _targetPosition;
    private float countdown;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (!autoControl)
        {
            return;
        }

        // The boss moves up to 0.5 units per frame, not scaled by deltaTime, and stops once it is
        // within 0.1 units of the target.
        if (Vector2.Distance(transform.position, _targetPosition) > 0.1f)
        {
            transform.position = Vector2.MoveTowards(transform.position, _targetPosition, 0.5f);
        }

        // Only a shown boss fires; Enable(false) hides it and holds its fire.
        if (fire && enabled)
        {
            countdown -= Time.deltaTime;
            // The countdown reloads to reload after each shot, so a reload of 0 spawns a
            // projectile on every frame.
            if (countdown < 0)
            {
                countdown = reload;
                GameObject bullet = Instantiate(projectile, transform.position, Quaternion.identity);
                Fireball fireball = bullet.GetComponent<Fireball>();
                fireball.seek = true;

                if (changeProjectile)
                {
                    fireball.speed = projectileSpeed;
                    fireball.seek = projectileSeek;
                }
            }
        }
    }

    public void GoTo(Vector2 position)
    {
        _targetPosition = position;
    }

    public void Enable(bool enable = true)
    {
        gameObject.GetComponent<SpriteRenderer>().enabled = enable;
        enabled = enable;
    }

    /// <summary>
    /// Physics simulation is on only when true is passed; calling with no argument switches it off.
    /// </summary>
    public void IsDeath(bool isDeath = false)
    {
        gameObject.GetComponent<Rigidbody2D>().simulated = isDeath;
    }
}
