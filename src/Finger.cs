/*
 * Handles a finger poke on a rigidbody. The force is scaled by the hit layer's multiplier, then
 * passed to the base class fracture attempt. A direct impulse is applied only if nothing
 * fractured.
 */
using DinoFracture;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Finger : Weapon
{
    [SerializeField] private float explosionForce = 5f;

    protected override void OnAttack()
    {

    }

    public override void OnHit(Collision collision)
    {
        if (collision.rigidbody == null)
        {
            return; //The collision has no rigidbody, so we can't apply a force.
        }

        float _explosionForce = explosionForce;
        Vector3 _impactPoint = collision.GetContact(0).point;
        Vector3 _impactDirection = (collision.transform.position - _impactPoint).normalized;

        if (layerPowerDictionary.ContainsKey(collision.gameObject.layer))
        {
            // With explosionForce 5 and the default layer 6 multiplier of 5, the force handed on
            // is 25; a layer without an entry keeps 5.
            _explosionForce *= layerPowerDictionary[collision.gameObject.layer];
        }

        bool _isFracturing = TryFracture(collision.rigidbody, _impactPoint, _impactDirection, _explosionForce);

        if (!_isFracturing)
        {
            collision.rigidbody.AddForceAtPosition(_impactDirection * _explosionForce, _impactPoint, ForceMode.Impulse);
        }
    }
}
