/*
 * Runs a scripted chase in which the camera auto-scrolls upward and the boss, taken off its own
 * control, follows the player, lunges, retreats, centres and then throws fans of projectiles.
 * StartChase sets up the shared state and launches the Chase coroutine. Chase only changes the
 * current BossMethod, the volleys and the scroll speed over time. Update turns the current method
 * into a target on one axis and moves the boss toward it each frame. While chasing, a death object
 * is kept 25 units below the camera. StopChase gives control back to Boss, hides the boss and the
 * death object, and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossChase : MonoBehaviour
{
    /// <summary>
    /// Each method picks one axis and a target on it; Update moves the boss only along that axis.
    /// </summary>
    private enum BossMethod
    {
        Follow = 0,
        Pounce = 1,
        Return = 2,
        Center = 3
    }

    public static BossChase instance;
    private bool chasing = false;
    private float scrollSpeed = 0f;
    [SerializeField]
    private Vector2 initialLocation;
    [SerializeField]
    private Transform death;
    /// <summary>
    /// When true, the boss moves toward target on x and keeps its y; when false, it moves toward
    /// target on y and keeps its x.
    /// </summary>
    private bool movingX;
    /// <summary>
    /// Chase sets this true at its start and false near its end. It gates both the upward drift
    /// with the scroll and the per-axis movement.
    /// </summary>
    private bool moving;
    private float target;
    private float speed;
    /// <summary>
    /// Chase sets this just before each ThrowProjectiles call, and the call clears it, so a call
    /// without a fresh set throws nothing.
    /// </summary>
    private bool canFire;
    BossMethod method = BossMethod.Follow;
    
    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (chasing)
        {
            // Written every frame while chasing, so the camera picks up each new scrollSpeed as
            // soon as Chase raises it.
            CameraMovement.instance.autoScroll = true;
            CameraMovement.instance.speed = new Vector2(0, scrollSpeed);

            if (moving)
            {
                // Adds the scroll's upward drift to the boss, so the per-axis moves below happen
                // on top of it.
                Boss.instance.transform.position += Vector3.up * scrollSpeed * Time.deltaTime;
            }

            death.position = new Vector2(death.position.x, CameraMovement.instance.transform.position.y - 25);
            switch (method)
            {
                case BossMethod.Follow:
                    {
                        target = PlayerMovement.Instance.transform.position.x;
                        speed = 0.2f;
                        movingX = true;
                        break;
                    }
                case BossMethod.Pounce:
                    {
                        // Pounce aims 15 units above the camera; Return aims 10 units below it.
                        target = CameraMovement.instance.transform.position.y + 15;
                        speed = 0.5f;
                        movingX = false;
                        break;
                    }
                case BossMethod.Return:
                    {
                        target = CameraMovement.instance.transform.position.y - 10;
                        speed = 0.5f;
                        movingX = false;
                        break;
                    }
                case BossMethod.Center:
                    {
                        // Centring has two phases. The boss first matches the camera's x, compared
                        // after rounding to whole units, and then moves to the camera's y. For
                        // example, a boss at x 3.4 and a camera at 2.6 both round to 3, so the
                        // boss switches to the y phase.
                        if (Mathf.RoundToInt(Boss.instance.transform.position.x) != Mathf.RoundToInt(CameraMovement.instance.transform.position.x))
                        {
                            target = CameraMovement.instance.transform.position.x;
                            movingX = true;
                        }
                        else
                        {
                            target = CameraMovement.instance.transform.position.y;
                            movingX = false;
                        }
                        speed = 1f;
                        break;
                    }
            }
        }
        // This sits outside the chasing block, so it runs whenever moving is true, whether or not
        // a chase is on.
        if (moving)
        {
            var boss = Boss.instance.transform;
            if (movingX)
            {
                // Steps are per frame and not scaled by deltaTime: 0.2 units for Follow, 0.5 for
                // Pounce and Return, and 1 for Center.
                boss.position = Vector2.MoveTowards(boss.position, new Vector2(target, boss.position.y), speed);
            }
            else
            {
                boss.position = Vector2.MoveTowards(boss.position, new Vector2(boss.position.x, target), speed);
            }
        }
    }

    public void StartChase()
    {
        // With autoControl off, Boss.Update neither moves nor fires, so this script alone
        // positions the boss.
        Boss.instance.autoControl = false;
        Boss.instance.transform.position = initialLocation;
        death.gameObject.SetActive(true);
        chasing = true;
        scrollSpeed = 3f;
        Boss.instance.Enable();
        // The coroutine is started by name so StopChase can stop it with the same string.
        StartCoroutine("Chase");
    }

    public void StopChase()
    {
        Boss.instance.autoControl = true;
        // Puts the death object back at y 0 before hiding it.
        death.transform.position = new Vector2(death.position.x, 0f);
        death.gameObject.SetActive(false);
        chasing = false;
        scrollSpeed = 0f;
        Boss.instance.Enable(false);
        CameraMovement.instance.autoScroll = false;
        StopCoroutine("Chase");
    }

    /// <summary>
    /// The timeline first switches the method between follows, two pounces, two returns and a final
    /// centring, about 24 seconds in all. Fans of projectiles follow, with shorter gaps and higher
    /// speeds as it goes on. Then the boss stops moving, and the scroll speed rises from 3 to 5,
    /// 7.5 and 9.
    /// </summary>
    IEnumerator Chase()
    {
        Boss.instance.transform.position = initialLocation;
        // This speed is overwritten by Update's switch on the next frame of the chase.
        speed = 0.1f;
        moving = true;
        method = BossMethod.Follow;
        yield return new WaitForSeconds(5f);
        yield return new WaitForSeconds(0.5f);
        method = BossMethod.Pounce;
        yield return new WaitForSeconds(3);
        method = BossMethod.Follow;
        yield return new WaitForSeconds(3f);
        yield return new WaitForSeconds(0.5f);
        method = BossMethod.Return;
        yield return new WaitForSeconds(2.5f);
        method = BossMethod.Follow;
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(0.5f);
        method = BossMethod.Pounce;
        yield return new WaitForSeconds(2f);
        method = BossMethod.Follow;
        yield return new WaitForSeconds(2.5f);
        method = BossMethod.Return;
        yield return new WaitForSeconds(2.5f);
        method = BossMethod.Center;
        yield return new WaitForSeconds(3f);
        canFire = true;
        ThrowProjectiles();
        yield return new WaitForSeconds(3f);
        canFire = true;
        ThrowProjectiles();
        yield return new WaitForSeconds(3f);
        canFire = true;
        ThrowProjectiles(false);
        yield return new WaitForSeconds(2f);
        canFire = true;
        ThrowProjectiles();
        yield return new WaitForSeconds(2f);
        canFire = true;
        ThrowProjectiles(false);
        yield return new WaitForSeconds(2f);
        canFire = true;
        ThrowProjectiles(false);
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles();
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles(false);
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles(_speed: 2);
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles(false, 2);
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles(_speed: 3);
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles(false, 2);
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles(_speed: 5);
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles(false, 5);
        yield return new WaitForSeconds(1f);
        canFire = true;
        ThrowProjectiles(false, 5);
        yield return new WaitForSeconds(3f);
        canFire = true;
        ThrowProjectiles(_speed: 3);
        yield return new WaitForSeconds(5f);
        canFire = true;
        ThrowProjectiles(_speed: 5);
        yield return new WaitForSeconds(1f);
        // After the last fan, the boss no longer drifts with the scroll or heads for targets.
        moving = false;
        yield return new WaitForSeconds(1f);
        scrollSpeed = 5f;
        yield return new WaitForSeconds(10f);
        scrollSpeed = 7.5f;
        yield return new WaitForSeconds(13f);
        scrollSpeed = 9f;
    }

    /// <summary>
    /// Throws a fan of seven non-seeking projectiles from the boss's position, using this object's
    /// rotation as a scratch angle. A left throw starts at 150 degrees and turns 20 degrees per
    /// shot, giving 150, 130 and so on down to 30. A right throw mirrors this from -150. Fireball
    /// moves straight shots at _speed times 10 units per second.
    /// </summary>
    private void ThrowProjectiles(bool throwLeft = true, float _speed = 1f)
    {
        if (canFire == false)
        {
            return;
        }
        // The rotation is reset first so every fan starts from the same angle, whatever the
        // previous fan left behind.
        transform.rotation = Quaternion.identity;
        this.transform.rotation *= Quaternion.Euler(new Vector3(0, 0, throwLeft ? 150 : -150));
        for (int i = 0; i < 7; i++)
        {
            GameObject bullet = Instantiate(Boss.instance.projectile, Boss.instance.transform.position, transform.rotation);
            Fireball fireball = bullet.GetComponent<Fireball>();
            fireball.seek = false;
            fireball.speed = _speed;
            this.transform.rotation *= Quaternion.Euler(new Vector3(0, 0, throwLeft ? -20 : 20));
        }

        canFire = false;
    }
}
