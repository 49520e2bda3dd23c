/*
 * When the player enters, either calls the earthquake's PlayerDead or starts its Destruction, as
 * chosen by isStopEarthquake.
 */
using UnityEngine;

public class EarthquakeTrigger : MonoBehaviour
{
    [SerializeField] private bool isStopEarthquake;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (isStopEarthquake)
                Earthquake.instance.PlayerDead();
            else
                Earthquake.instance.Destruction();
        }
    }
}
