/*
 * Holds only a public speed value, 10 by default, for other scripts to read.
 */
using UnityEngine;

public class Dashers : MonoBehaviour
{
    public float speed = 10f;
}
