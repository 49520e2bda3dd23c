/*
 * Plays one of three preassigned particle systems at a given spot through a single instance that
 * survives scene loads. Playing is skipped entirely when particles are disabled in settings.
 */
using UnityEngine;

public enum ParticleType
{
    Dasher,
    ResetDash,
    Death
}

public class Particles : MonoBehaviour
{
    public static Particles instance;
    [Header("Particles")]
    [SerializeField] private ParticleSystem dasherParticles;
    [SerializeField] private ParticleSystem resetDashParticles;
    [SerializeField] private ParticleSystem deathParticles;
    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        if (instance != this)
        {
            Destroy(gameObject);
        }
        // Keeps the particle systems alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }
    public void PlayParticle(ParticleType particleType, Vector2? position = null)
    {
        if (!SettingsManager.instance.GetSettings().showParticles) return;

        // A missing position means the world origin.
        position ??= Vector2.zero;
        // Each type has one system, so playing a type again moves that same system to the new
        // spot.
        switch (particleType)
        {
            case ParticleType.Dasher:
                dasherParticles.transform.position = (Vector2)position;
                dasherParticles.Play();
                break;
            case ParticleType.ResetDash:
                resetDashParticles.transform.position = (Vector2)position;
                resetDashParticles.Play();
                break;
            case ParticleType.Death:
                deathParticles.transform.position = (Vector2)position;
                deathParticles.Play();
                break;
        }
    }
}
