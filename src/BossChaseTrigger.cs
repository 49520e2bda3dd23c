/*
 * When the player enters this trigger zone, it starts or stops the boss chase, depending on the
 * startChase flag set in the inspector.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class BossChaseTrigger : MonoBehaviour
{
    [SerializeField] private bool startChase = false;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (startChase)
                BossChase.instance.StartChase();
            else
                BossChase.instance.StopChase();
        }
    }
}
