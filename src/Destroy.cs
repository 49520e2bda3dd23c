/*
 * Destroys its game object destroyAfter seconds after Start, one second by default.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    [SerializeField]
    private float destroyAfter = 1f;

    private void Start()
    {
        Destroy(gameObject, destroyAfter);
    }
}
