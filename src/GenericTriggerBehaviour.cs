/*
 * Routes player enter and exit events of a trigger collider to RunEnter and RunExit of this
 * partial class. Any exception they throw is caught and logged as a warning rather than escaping
 * the physics callback.
 */
using UnityEngine;
using UnityEngine.Events;

public partial class GenericTriggerBehaviour : MonoBehaviour
{
    [SerializeField] private UnityEvent onEnter;
    [SerializeField] private UnityEvent onExit;

    private void RunEnter() => onEnter.Invoke();

    private void RunExit() => onExit.Invoke();

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            try
            {
                RunEnter();
            }
            catch
            {
                Debug.LogWarning("RunEnter() not implemented");
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            try
            {
                RunExit();
            }
            catch
            {
                Debug.LogWarning("RunExit() not implemented");
            }
        }
    }
}
