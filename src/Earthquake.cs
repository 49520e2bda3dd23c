/*
 * Runs a collapse of a rectangle of level tiles and can undo it. Destruction snapshots the ground,
 * death and easy-death tilemaps as inactive copies, turns on camera shake and starts
 * DestroyBlocks. That coroutine sweeps rows top to bottom, clears tiles, spawns loose bricks and
 * spikes in their place and moves the death area down with it. PlayerDead stops the sweep,
 * destroys what it spawned and rebuilds the live maps from the snapshots. The single iterator
 * field is replaced after each stop, because a stopped iterator cannot start over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Earthquake : MonoBehaviour
{
    public static Earthquake instance;
    [SerializeField] private GameObject groundMap;
    [SerializeField] private GameObject deathMap;
    [SerializeField] private GameObject easyDeathMap;
    [SerializeField] private Vector2 topLeft;
    [SerializeField] private Vector2 bottomRight;
    [SerializeField] private GameObject deathArea;
    [SerializeField] private float timeBetweenShakes = 0.1f;
    private GameObject cloneGround;
    private GameObject cloneDeath;
    private GameObject cloneEasyDeath;
    List<GameObject> generatedBlocks = new List<GameObject>();

    private IEnumerator destroyBlocks;

    private bool isEasyMode;
    private void Awake()
    {
        if (instance == null)
        {
            // Kept as a field so StopCoroutine stops the same iterator StartCoroutine was given.
            destroyBlocks = DestroyBlocks();
            instance = this;
        }
    }
    public void Destruction()
    {
        // A quake that is running or has run holds its copies of the untouched maps, so entering
        // the start again keeps them and starts nothing.
        if (cloneGround != null)
        {
            return;
        }
        // Read once here so the restore in PlayerDead uses the same mode.
        isEasyMode = SaveLoadSystem.instance.IsEasyMode();

        cloneGround = Instantiate(groundMap);
        // The copies share the original's parent so they sit in the same grid.
        cloneGround.transform.parent = groundMap.transform.parent;

        cloneDeath = Instantiate(deathMap);
        cloneDeath.transform.parent = deathMap.transform.parent;

        cloneEasyDeath = Instantiate(easyDeathMap);
        cloneEasyDeath.transform.parent = easyDeathMap.transform.parent;

        // Inactive so the snapshots neither render nor collide while the sweep runs.
        cloneGround.SetActive(false);
        cloneDeath.SetActive(false);
        cloneEasyDeath.SetActive(false);
        CameraMovement.instance.cameraShake = true;
        StartCoroutine(destroyBlocks);
    }
    public void PlayerDead()
    {
        // Without copies, before a quake or after one is restored, there is nothing to restore.
        if (cloneGround == null)
        {
            return;
        }
        CameraMovement.instance.cameraShake = false;
        foreach (GameObject obj in generatedBlocks)
        {
            Destroy(obj);
        }
        generatedBlocks.Clear();
        StopCoroutine(destroyBlocks);
        // A fresh iterator for the next Destruction.
        destroyBlocks = DestroyBlocks();
        Destroy(groundMap);
        Destroy(deathMap);
        Destroy(easyDeathMap);

        deathMap = Instantiate(cloneDeath);
        groundMap = Instantiate(cloneGround);
        easyDeathMap = Instantiate(cloneEasyDeath);

        groundMap.transform.parent = cloneGround.transform.parent;
        deathMap.transform.parent = cloneDeath.transform.parent;
        easyDeathMap.transform.parent = cloneEasyDeath.transform.parent;

        deathMap.SetActive(true);
        groundMap.SetActive(true);
        easyDeathMap.SetActive(true);

        // All three maps are activated first; the easy-death map then stays visible only outside
        // easy mode.
        easyDeathMap.SetActive(!isEasyMode);

        // Instantiate appends "(Clone)" to names, so the expected names are set again.
        deathMap.name = "Death";
        groundMap.name = "Ground";
        easyDeathMap.name = "EasyDeath";

        // The copies are used up here; the next Destruction takes new ones.
        Destroy(cloneDeath);
        Destroy(cloneGround);
        Destroy(cloneEasyDeath);
        // Returns the death area to the top row of the rectangle.
        deathArea.transform.position = new Vector3(deathArea.transform.position.x, topLeft.y, 0);
    }
    private IEnumerator DestroyBlocks()
    {
        // Counts removed ground tiles across rows, so every ninth one becomes a StoneBrick: tiles
        // one to eight vanish, the ninth spawns a brick and the count starts again.
        int leftBeforeGenerated = 9;
        // Rows run from the rounded topLeft.y down to bottomRight.y, which is excluded, and
        // columns run likewise from left to right. For example topLeft.y 5 and bottomRight.y 2
        // sweep rows 5, 4 and 3.
        for (int y = Mathf.RoundToInt(topLeft.y); y > bottomRight.y; y--)
        {
            for (int x = Mathf.RoundToInt(topLeft.x); x < bottomRight.x; x++)
            {
                Vector3Int position = new Vector3Int(x, y, 0);
                // Checks the snapshot, so the test follows the original layout and not the
                // half-cleared live map.
                if (cloneGround.GetComponent<Tilemap>().GetTile(position) != null)
                {
                    leftBeforeGenerated--;
                    groundMap.GetComponent<Tilemap>().SetTile(position, null);
                    if(leftBeforeGenerated == 0)
                    {
                        var stoneBrick = Instantiate(Resources.Load("Prefabs/StoneBrick")) as GameObject;
                        stoneBrick.transform.position = new Vector3(x, y, 0);
                        generatedBlocks.Add(stoneBrick);

                        leftBeforeGenerated = 9;
                    }
                }
                if (cloneDeath.GetComponent<Tilemap>().GetTile(position) != null)
                {
                    deathMap.GetComponent<Tilemap>().SetTile(position, null);
                    var spike = Instantiate(Resources.Load("Prefabs/Spike")) as GameObject;
                    spike.transform.position = new Vector3(x, y, 0);
                    generatedBlocks.Add(spike);
                }
                // Checked on the live map and only while it is active, so the easy-death tiles are
                // skipped when that map is hidden.
                if (easyDeathMap.activeSelf && easyDeathMap.GetComponent<Tilemap>().GetTile(position) != null)
                {
                    easyDeathMap.GetComponent<Tilemap>().SetTile(position, null);
                    var spike = Instantiate(Resources.Load("Prefabs/Spike")) as GameObject;
                    spike.transform.position = new Vector3(x, y, 0);
                    generatedBlocks.Add(spike);
                }
            }
            // The death area follows the row just cleared, and each row waits half a second.
            deathArea.transform.position = new Vector3(deathArea.transform.position.x, y, 0);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
