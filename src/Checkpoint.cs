/*
 * Marks a spot where the player respawns and locks in collectables. On player contact it moves
 * pending pickups into the banked list and records its position as the player's checkpoint; each
 * frame it tints itself by whether it is that current checkpoint.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    Color normalColor = new Color(255, 255, 255);
    Color activatedColor = new Color(0, 255, 0);
    [SerializeField] bool isInvisible;
    SpriteRenderer _spriteRenderer;
    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }
    private void Update()
    {
        if (!isInvisible)
        {
            // Exact Vector2 equality, so only the checkpoint whose position was last stored shows
            // the activated colour.
            _spriteRenderer.color = PlayerMovement.Instance.checkpoint == (Vector2)transform.position ? activatedColor : normalColor;
        }
        else
        {
            _spriteRenderer.color = new Color(0, 0, 0, 0);
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Pickups gathered since the last checkpoint become permanent here; the list is
            // cleared only after the loop so it is not changed while enumerating.
            foreach(Collectable x in PlayerMovement.Instance.collectedAfterCheck)
            {
                x.SetCollected(true);
                PlayerMovement.Instance.collectedBeforeCheck.Add(x);
            }
            PlayerMovement.Instance.collectedAfterCheck.Clear();

            PlayerMovement.Instance.checkpoint = transform.position;

        }
    }
}
