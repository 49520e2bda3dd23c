/*
 * Tints the sprite every frame, either by cycling through a gradient over duration seconds or with
 * a fixed colour, as useGradient selects. The cycle position keeps advancing in both modes and
 * wraps to 0 once it passes duration.
 */
using UnityEngine;

public class BossDeathColorChange : MonoBehaviour
{
    [SerializeField]
    private Gradient gradient;
    [SerializeField]
    private float duration = 10f;
    [HideInInspector]
    public bool useGradient = true;
    [HideInInspector]
    public Color color = Color.yellow;
    private SpriteRenderer _spriteRenderer;
    private float count = 0;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (useGradient)
        {
            // count / duration runs from 0 up to just over 1 before it wraps.
            _spriteRenderer.color = gradient.Evaluate(count / duration);
        }
        else
        {
            _spriteRenderer.color = color;
        }

        count += Time.deltaTime;
        if (count > duration)
        {
            count = 0;
        }
    }
}
