/*
 * When the player enters, shows or hides the boss and sends it to bossPosition in both cases.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class BossTrigger : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField] private bool enableBoss;
    [SerializeField] private Vector2 bossPosition;
    [SerializeField] private bool fire;
    [SerializeField] private float reload;
    [SerializeField] private int amountEachShot;

    #endregion

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (enableBoss)
            {
                // Fire and reload are written only when enabling, so a disabling trigger leaves
                // them as the last enabling trigger set them.
                Boss.instance.Enable(true);
                Boss.instance.GoTo(bossPosition);
                Boss.instance.fire = fire;
                Boss.instance.reload = reload;
            }
            else
            {
                Boss.instance.Enable(false);
                Boss.instance.GoTo(bossPosition);
            }
        }
    }
}
