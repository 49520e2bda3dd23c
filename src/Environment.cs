/*
 * Spawns snow around the player while snowing is on and particles are enabled in settings. Each
 * flake drifts with the wind every frame. Turning either switch off destroys every spawned flake.
 */
using System.Collections.Generic;
using UnityEngine;

public class Environment : MonoBehaviour
{
    public static Environment instance;

    [Header("Snow")]
    public bool snowing = false;
    public GameObject snowParticle;
    public Vector2 windDirection = Vector2.zero;
    List<GameObject> snowParticles = new List<GameObject>();
    public float snowParticleSpawnRate = 0.1f;
    private float snowParticleSpawnTimer;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    private void Update()
    {
        // Runs every frame while the setting is off, whether or not it is snowing.
        if(!SettingsManager.instance.GetSettings().showParticles)
        {
            foreach(GameObject x in snowParticles)
            {
                Destroy(x);
            }
            snowParticles.Clear();

            return;
        }
        if (snowing)
        {
            Vector2 playerPos = PlayerMovement.Instance.transform.position;
            snowParticleSpawnTimer += Time.deltaTime;
            // The field is a spawn interval in seconds. With 0.1 at 60 frames per second, a flake
            // appears about every sixth frame, and resetting to 0 drops the leftover time so at
            // most one spawns per frame.
            if (snowParticleSpawnTimer >= snowParticleSpawnRate)
            {
                snowParticleSpawnTimer = 0;
                // A random point in a 100 by 100 square centred on the player.
                GameObject snowParticleInstance = Instantiate(snowParticle, new Vector3(Random.Range(playerPos.x - 50, playerPos.x + 50), Random.Range(playerPos.y - 50, playerPos.y + 50), 0), Quaternion.identity);
                snowParticles.Add(snowParticleInstance);
            }

            foreach(GameObject x in snowParticles)
            {
                // Moves 1.5 times the wind vector per second; this list only shrinks when snow or
                // particles are switched off.
                x.transform.position += new Vector3(windDirection.x, windDirection.y, 0) * Time.deltaTime * 1.5f;
            }
        }
        else
        {
            foreach (GameObject x in snowParticles)
            {
                Destroy(x);
            }
            snowParticles.Clear();

            return;
        }
    }
}
