/*
 * Places an impact mark at a raycast hit. It faces along the surface normal, spins randomly about
 * it and is parented to the hit object so it follows it. Hits on objects tagged Dice discard it
 * instead.
 */
using UnityEngine;

public class BulletImpact : MonoBehaviour
{
    private LayerMask ignoreMask;

    private void Awake()
    {
        ignoreMask = LayerMask.GetMask("Dice");
    }

    public void Initialise(RaycastHit hit)
    {
        //If the bullet hit the dice, simply destory the game object and exit
        if (hit.collider.tag == "Dice")
        {
            Destroy(gameObject);
            return;
        }

        transform.position = hit.point + hit.normal * 0.0f;
        transform.rotation = Quaternion.LookRotation(hit.normal);
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Random.Range(0f,360f));
        transform.SetParent(hit.transform, true);
    }
   
}
