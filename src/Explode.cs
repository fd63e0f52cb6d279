/*
 * Component with empty Start and Update, so it has no effect at runtime.
 */
using UnityEngine;

public class Explode : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
