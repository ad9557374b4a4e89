/*
 * Removes its game object two seconds after it starts.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    float wait = 2f;
    void Start()
    {
        Destroy(gameObject, wait);
    }
}
