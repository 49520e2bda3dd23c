/*
 * When touched while charged, this pickup restores the player's dash and double jump and plays a
 * particle burst. It then recharges over cooldown seconds, swapping between two sprites to show
 * whether it is charged.
 */
using UnityEngine;

public class ResetDashTrigger : MonoBehaviour
{
    #region Serialized Fields

    [Space(5f)]
    [Header("Variables")]
    [SerializeField] private float cooldown = 1f;
    
    [Header("Sprites")]
    [SerializeField] private Sprite chargedSprite;
    [SerializeField] private Sprite unchargedSprite;

    #endregion

    private float _timer;
    private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        _spriteRenderer.sprite = chargedSprite;
        // Starting the timer at cooldown means the pickup begins uncharged: with cooldown 1, the
        // first Update shows unchargedSprite and the trigger ignores the player for about one
        // second.
        _timer = cooldown;
    }

    private void Update()
    {
        _timer -= Time.deltaTime;
        if (_timer > 0f)
        {
            _spriteRenderer.sprite = unchargedSprite;
            return;
        }

        _spriteRenderer.sprite = chargedSprite;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The timer check stops repeated touches from resetting the player again until the pickup
        // has recharged.
        if (other.gameObject.CompareTag("Player") && _timer <= 0f)
        {
            PlayerMovement.Instance.ResetDash();
            PlayerMovement.Instance.ResetDoubleJump();
            _timer = cooldown;
            Particles.instance.PlayParticle(ParticleType.ResetDash, transform.position);
        }
    }
}
