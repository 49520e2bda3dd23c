using System.Globalization;
using UnityEngine;

public class MapCameraBehaviour : MonoBehaviour
{
    public static MapCameraBehaviour instance;

    private void Awake()
    {
        instance = this;
        // Expects three comma-separated floats, "x,y,z", written with the invariant culture; with
        // none stored yet, the camera opens at the new-game start spot.
        float[] cameraPosition = System.Array.ConvertAll(PlayerPrefs.GetString("cameraPosition", "-5,-10,-10").Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
        transform.position = new Vector3(cameraPosition[0], cameraPosition[1], cameraPosition[2]);
    }

    private void Start()
    {

    }

    private void Update()
    {
        SavePosition();
    }

    /// <summary>
    /// Runs every frame: it keeps the camera within ±100 and z at -10, then stores the position for
    /// the next visit.
    /// </summary>
    private void SavePosition()
    {
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, -100f, 100f), Mathf.Clamp(transform.position.y, -100f, 100f), -10);
        string pos = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", transform.position.x, transform.position.y, transform.position.z);
        PlayerPrefs.SetString("cameraPosition", pos);
    }
}
