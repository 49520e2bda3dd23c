/*
 * Moves any Player-tagged object that enters this trigger to the target: with moveX only x is
 * copied, otherwise with moveY only y, and with neither the full position; moveX wins when both
 * are set.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour
{
    [SerializeField] private Transform teleportTo;
    [SerializeField] private bool moveX;
    [SerializeField] private bool moveY;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (moveX)
            {
                // Assigning a Vector2 sets z to 0.
                other.transform.position = new Vector2(teleportTo.position.x, other.transform.position.y);
            }
            else if (moveY)
            {
                other.transform.position = new Vector2(other.transform.position.x, teleportTo.position.y);
            }
            else
            {
                other.transform.position = teleportTo.position;
            }
        }
    }
}
