/*
 * A pickup that swaps to its collected sprite on player contact and queues itself as collected
 * after the last checkpoint, where Checkpoint later banks it.
 */
using TMPro;
using UnityEngine;

public class Collectable : MonoBehaviour
{
    [SerializeField] Sprite collectedSprite;
    [SerializeField] Sprite uncollectedSprite;
    [HideInInspector] public bool collected;
    SpriteRenderer _spriteRenderer;
    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }
    /// <summary>
    /// Fetches the renderer again so this works when called before this object's own Awake, as from
    /// another object's Awake.
    /// </summary>
    public void SetCollected(bool _collected= false)
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        collected = _collected;
        _spriteRenderer.sprite = collected ? collectedSprite : uncollectedSprite;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            PlayerMovement.Instance.collectedAfterCheck.Add(this);
            collected = true;
            _spriteRenderer.sprite = collectedSprite;
        }
    }
}
