/*
 * Drives the 2D player. Update picks one path per frame: frozen, dying, launched by a dasher,
 * swimming or on ground, where jumps, dashes and coyote time are read from input; FixedUpdate then
 * applies the horizontal impulse, clamps velocity and adds wind. freezeMovement is shared with the
 * pause, finish and death code and turns the rigidbody's simulation off while set. Each contact
 * test is an OverlapCircleAll against one layer mask. A death uncollects items gathered since the
 * checkpoint and respawns there after a delay, and the finish triggers save the level before
 * PauseFinishManager.Finish runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerMovement : MonoBehaviour
{
    public static PlayerMovement Instance;

    /// <summary>
    /// Assigned in Start, so it is still null while other objects run Awake.
    /// </summary>
    public Rigidbody2D _rigidbody2D { get; private set; }

    [SerializeField] private float speed = 8.0f, jumpForce = 30.0f;
    [SerializeField] private float gravity = 10.0f;
    /// <summary>
    /// Speed magnitude while dashering; replaced by a Dashers component's speed when one is
    /// entered, otherwise the last value stays.
    /// </summary>
    private float _dashSpeed = 10.0f;
    private float _waterMultiplier = 0.005f;
    [HideInInspector]
    public List<Collectable> collectedAfterCheck = new();
    [HideInInspector]
    public List<Collectable> collectedBeforeCheck = new();

    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private LayerMask deathLayer;
    [SerializeField] private LayerMask dasher;
    [SerializeField] private LayerMask water;

    /// <summary>
    /// Set when a jump starts from the ground or within coyote time; allows one more air jump,
    /// which clears it.
    /// </summary>
    private bool _doubleJump;
    /// <summary>
    /// Seconds until the next dash; counts down four times faster while grounded.
    /// </summary>
    private float _dashCooldown;
    /// <summary>
    /// Remaining dash seconds; while positive, gravity is off and FixedUpdate skips its own
    /// movement.
    /// </summary>
    private float _dashTime;
    /// <summary>
    /// Grace period after leaving the ground: refilled to 0.5 every grounded frame and counted down
    /// in the air.
    /// </summary>
    private float _coyoteTime;

    private TrailRenderer _trail;
    private bool _startedDeathSequence;
    /// <summary>
    /// Set by a dasher launch and kept until a wall is touched; while set, Update skips all other
    /// handling.
    /// </summary>
    private bool _isDashering;

    /// <summary>
    /// Every death position; its Count is the death total on the results screen.
    /// </summary>
    [HideInInspector]
    public List<Vector2> deathPositions = new();

    /// <summary>
    /// Respawn point, starting at the spawn position.
    /// </summary>
    public Vector2 checkpoint;

    [HideInInspector]
    public bool freezeMovement;

    [HideInInspector]
    public bool startedMoving;

    #region Inputs
    private int _horizontalInput;
    private bool _isJumpPressed;
    #endregion

    private void Awake()
    {
        // Pause sets timeScale to 0 and scene loads keep that value, so a scene reloaded from the
        // pause screen would otherwise start frozen.
        Time.timeScale = 1;
        Instance = this;
    }

    private void Start()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _trail = GetComponent<TrailRenderer>();
        _rigidbody2D.gravityScale = gravity;
        _trail.emitting = false;
        checkpoint = transform.position;
    }

    private void Update()
    {
        // If player is frozen cancel the rest of the frame
        if (freezeMovement)
        {
            // Simulation is turned back on by Unpause through EnableMovement or at the end of
            // OnDead.
            _rigidbody2D.simulated = false;
            return;
        }
        // If player is dead cancel the rest of the frame
        if (_startedDeathSequence)
        {
            return;
        }

        // If touching dasher
        if (IsInDasher())
        {
            _trail.emitting = true;
            _isDashering = true;
            _rigidbody2D.gravityScale = 0.0f;
            _dashTime = 0.0f;
            _dashCooldown = 0.0f;
            _rigidbody2D.velocity = _rigidbody2D.velocity.normalized * _dashSpeed;
        }
        // While dashering cancel the rest of the frame
        if (_isDashering)
        {
            // TouchingWall uses the ground layer, so landing on a floor ends the launch too; death
            // and input checks wait until then.
            if (TouchingWall())
            {
                _trail.emitting = false;
                _isDashering = false;
            }
            return;
        }

        // If dead start dead sequence
        if (IsDead())
        {
            foreach (var item in collectedAfterCheck)
            {
                item.SetCollected(false);
            }
            collectedAfterCheck.Clear();
            _rigidbody2D.velocity = Vector2.zero;
            deathPositions.Add(transform.position);
            StartCoroutine(OnDead());
        }

        if (IsGrounded())
        {
            // Standing refills the grace window every frame.
            _coyoteTime = 0.5f;
        }
        else
        {
            _coyoteTime -= Time.deltaTime;
        }

        // If in water enable water movement
        if (IsInWater())
        {
            WaterMovement();
        }
        else // If not enable ground movement
        {
            GroundMovement();
        }
    }

    /// <summary>
    /// Swimming: gravity off, input nudges velocity by 0.15 horizontally and 0.2 vertically per
    /// frame up to ±speed, released axes decay to 75% per frame, and a 0.05 downward pull applies
    /// each frame. A dash triples velocity, clamped to ±30 on both axes, and ignores input for its
    /// 0.3 s.
    /// </summary>
    private void WaterMovement()
    {
        _rigidbody2D.gravityScale = 0.0f;
        if (_dashTime > 0)
        {
            _trail.emitting = true;
            _dashTime -= Time.deltaTime;
            return;
        }
        else
        {
            _trail.emitting = false;
        }
        _horizontalInput = (int)Input.GetAxisRaw("Horizontal");
        int verticalInput = (int)Input.GetAxisRaw("Vertical");

        if (_horizontalInput != 0)
        {
            _rigidbody2D.velocity = new Vector2(Mathf.Clamp(_rigidbody2D.velocity.x + (_horizontalInput * 0.15f), -speed, speed), _rigidbody2D.velocity.y);
        }
        else
        {
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x * 0.75f, _rigidbody2D.velocity.y);
        }

        if (verticalInput != 0)
        {
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, Mathf.Clamp(_rigidbody2D.velocity.y + (verticalInput * 0.2f), -speed, speed));
        }
        else
        {
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, _rigidbody2D.velocity.y * 0.75f);
        }

        _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, _rigidbody2D.velocity.y - 0.05f);
        _dashCooldown -= IsGrounded() ? Time.deltaTime * 4 : Time.deltaTime;
        if (Input.GetAxisRaw("Jump") != 0 && _dashCooldown <= 0)
        {
            _dashTime += 0.3f;
            _dashCooldown = 1.5f;
            _rigidbody2D.velocity *= 3;
            _rigidbody2D.velocity = new Vector2(Mathf.Clamp(_rigidbody2D.velocity.x, -30, 30), Mathf.Clamp(_rigidbody2D.velocity.y, -30, 30));
        }
    }

    /// <summary>
    /// Walking and jumping: the first horizontal or vertical input sets startedMoving, which starts
    /// the Timer. Up jumps only on the frame it goes down, because _isJumpPressed stays true while
    /// it is held.
    /// </summary>
    private void GroundMovement()
    {
        _rigidbody2D.gravityScale = gravity;
        _horizontalInput = (int)Input.GetAxisRaw("Horizontal");

        if (!startedMoving)
        {
            if (_horizontalInput != 0 || Input.GetAxisRaw("Vertical") != 0)
            {
                startedMoving = true;
            }
        }
        
        if (Input.GetAxisRaw("Vertical") > 0)
        {
            if (!_isJumpPressed)
            {
                if (Input.GetAxisRaw("Vertical") > 0)
                {
                    // A dash starts at 0.3 s, so jumping cancels it once at least 0.1 s has
                    // passed.
                    if (_dashTime > 0 && _dashTime < 0.2f)
                    {
                        _dashTime = 0.0f;
                    }
                }
                if (Input.GetAxisRaw("Vertical") > 0)
                {
                    // A ground jump sets _doubleJump; an airborne press while coyote time remains
                    // jumps and keeps it, so one more air jump follows; any other air jump clears
                    // it.
                    if (IsGrounded() || _doubleJump || _coyoteTime > 0)
                    {
                        if (IsGrounded())
                        {
                            _doubleJump = true;
                            _coyoteTime = 0.3f;
                        }
                        else if (!IsGrounded() && _coyoteTime > 0)
                        {
                            _doubleJump = true;
                            _coyoteTime = 0.0f;
                        }
                        else
                        {
                            _doubleJump = false;
                            _coyoteTime = 0.0f;
                        }
                        // FixedUpdate first clamps vertical speed to ±30, so a jumpForce above 30
                        // has no extra effect.
                        _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, jumpForce);
                    }
                }
            }

            _isJumpPressed = true;
        }
        else
        {
            _isJumpPressed = false;
        }

        if (_dashCooldown > 0)
        {
            _dashCooldown -= IsGrounded() ? Time.deltaTime * 4 : Time.deltaTime;
        }
        // Gravity is switched off for the length of a dash and restored afterwards.
        if (_dashTime > 0)
        {
            _rigidbody2D.gravityScale = 0.0f;
            _trail.emitting = true;
            _dashTime -= Time.deltaTime;
        }
        else
        {
            _rigidbody2D.gravityScale = gravity;
            _trail.emitting = false;
        }
        // Triples current velocity and clamps vertical speed to ±30; horizontal speed is clamped
        // to ±30 by the next FixedUpdate, so running at 8 dashes at 24.
        if (Input.GetAxisRaw("Jump") > 0 && _dashCooldown <= 0)
        {
            _dashTime += 0.3f;
            _dashCooldown = 1.5f;
            _rigidbody2D.velocity *= 3;
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, Mathf.Clamp(_rigidbody2D.velocity.y, -30, 30));
        }
    }

    /// <summary>
    /// The ±30 clamp applies every physics step. During a dash, a dasher launch or swimming the
    /// rest is skipped, so those speeds are not cut back to speed.
    /// </summary>
    private void FixedUpdate()
    {
        _rigidbody2D.velocity = new Vector2(Mathf.Clamp(_rigidbody2D.velocity.x, -30, 30), Mathf.Clamp(_rigidbody2D.velocity.y, -30, 30));
        // If dashing, dashering or in water cancel the rest of the frame
        if (_dashTime > 0 || _isDashering || IsInWater())
        {
            return;
        }
        // Horizontal movement
        if (_horizontalInput != 0)
        {
            // The impulse is clamped to ±speed below, so input never pushes horizontal speed past
            // speed before wind.
            _rigidbody2D.AddForce(new Vector2(speed * _horizontalInput, 0), ForceMode2D.Impulse);
        }
        else
        {
            // Without input, horizontal speed shrinks to 75% each physics step.
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x * 0.75f, _rigidbody2D.velocity.y);
        }

        _rigidbody2D.velocity = new Vector2(Mathf.Clamp(_rigidbody2D.velocity.x, -speed, speed), Mathf.Clamp(_rigidbody2D.velocity.y, -30, 50));

        // Wind is added after the clamp, so it can carry the player past speed: at speed 8 a wind
        // x of 2 gives 10.
        if (Environment.instance != null)
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x + Environment.instance.windDirection.x, _rigidbody2D.velocity.y + Environment.instance.windDirection.y);
    }

    /// <summary>
    /// Tests a circle around each direct child transform, not the player's own position; any
    /// ground-layer collider on another object counts. With no children it is always false.
    /// </summary>
    private bool IsGrounded(float radius = 0.4f)
    {
        foreach (Transform item in transform)
        {
            Collider2D[] colliders = Physics2D.OverlapCircleAll(item.position, radius, groundLayer);
            foreach (var collider in colliders)
            {
                if (collider.gameObject != gameObject)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// One wider circle at the center on the ground layer, so floors and ceilings count as walls
    /// too.
    /// </summary>
    private bool TouchingWall()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 0.6f, groundLayer);
        foreach (var collider in colliders)
        {
            if (collider.gameObject != gameObject)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the first overlapping collider other than the player is looked at. It reports true only
    /// while dashing and not already launched, and in that case plays particles and takes the
    /// dasher's speed.
    /// </summary>
    private bool IsInDasher()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 0.4f, dasher);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
            {
                if (_dashTime > 0 && !_isDashering)
                {
                    Particles.instance.PlayParticle(ParticleType.Dasher, transform.position);
                    Dashers dashers = colliders[i].gameObject.GetComponent<Dashers>();
                    if (dashers != null)
                    {
                        _dashSpeed = dashers.speed;
                    }
                }
                return _dashTime > 0 && !_isDashering;
            }
        }
        return false;
    }

    /// <summary>
    /// Death-layer contact within 0.45, or falling below y = -100.
    /// </summary>
    private bool IsDead()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 0.45f, deathLayer);
        foreach (var collider in colliders)
        {
            if (collider.gameObject != gameObject)
            {
                return true;
            }
        }

        if (gameObject.transform.position.y < -100)
        {
            return true;
        }

        return false;
    }

    private bool IsInWater()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 0.45f, water);
        foreach (var collider in colliders)
        {
            if (collider.gameObject != gameObject)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Both exits save before Finish runs; they differ only in the first SaveLevel argument, true
    /// for AltFinish.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Finish"))
        {
            Level level = LevelLoader.instance.SaveLevel(false, false);
            SaveLoadSystem.instance.Save(PlayerPrefs.GetInt("level"), level);
            PauseFinishManager.instance.Finish();
        }

        if (other.gameObject.CompareTag("AltFinish"))
        {
            Level level = LevelLoader.instance.SaveLevel(true, false);
            SaveLoadSystem.instance.Save(PlayerPrefs.GetInt("level"), level);
            PauseFinishManager.instance.Finish();
        }
    }

    /// <summary>
    /// Hides the player for 1.43 scaled seconds, then respawns at the checkpoint. Clearing
    /// startedMoving stops the Timer until the next input.
    /// </summary>
    private IEnumerator OnDead()
    {
        freezeMovement = true;
        _rigidbody2D.velocity = Vector2.zero;
        _rigidbody2D.simulated = false;
        _startedDeathSequence = true;
        GetComponent<SpriteRenderer>().enabled = false;
        Particles.instance.PlayParticle(ParticleType.Death, transform.position);
        yield return new WaitForSeconds(1.43f);
        GetComponent<SpriteRenderer>().enabled = true;
        transform.position = checkpoint;
        _startedDeathSequence = false;
        _rigidbody2D.simulated = true;
        freezeMovement = false;
        startedMoving = false;
    }

    public void EnableMovement() => _rigidbody2D.simulated = true;
    /// <summary>
    /// Clearing the cooldown lets a dash start on the next frame Jump is held.
    /// </summary>
    public void ResetDash() => _dashCooldown = 0;
    public void ResetDoubleJump() => _doubleJump = true;
}
