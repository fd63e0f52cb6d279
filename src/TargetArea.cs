/*
 * Trigger that marks colliders tagged "Dice" as inside or outside the area. The tagged object must
 * carry a Dice component.
 */
using UnityEngine;

public class TargetArea : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Dice")
        {
            other.GetComponent<Dice>().IsInTargetArea = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Dice")
        {
            other.GetComponent<Dice>().IsInTargetArea = false;
        }
    }
}
