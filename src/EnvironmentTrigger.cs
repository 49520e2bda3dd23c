/*
 * When the player enters, always sets the shared wind direction and, unless
 * keepPreviousSnowSettings is on, also replaces whether it snows and the snow spawn rate.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class EnvironmentTrigger : MonoBehaviour
{
    #region Serialized Fields
    
    [SerializeField] private Vector2 windDirection = Vector2.zero;
    
    /// <summary>
    /// Lets values saved under the name keepPreviousSettings keep loading into this field.
    /// </summary>
    [FormerlySerializedAs("keepPreviousSettings")]
    [Header("Snow")]
    [SerializeField] private bool keepPreviousSnowSettings;
    [SerializeField] private bool snowing;
    [SerializeField] private float snowParticleSpawnRate = .1f;

    #endregion

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Environment.instance.windDirection = windDirection;

            if (!keepPreviousSnowSettings)
            {
                Environment.instance.snowing = snowing;
                Environment.instance.snowParticleSpawnRate = snowParticleSpawnRate;
            }
        }
    }
}
