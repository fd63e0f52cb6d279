/*
 * Handles a bat strike on a rigidbody. The configured force is scaled by the hit layer's
 * multiplier, and the base class tries to fracture the object. The bat pushes the object with an
 * impulse only when no fracture happened.
 */
using UnityEngine;

public class BaseballBat : Weapon
{
    [SerializeField] private float explosionForce = 1f;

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
        // Points from the first contact toward the hit object's origin, so the push drives the
        // object away from the bat.
        Vector3 _impactDirection = (collision.transform.position - _impactPoint).normalized;

        if (layerPowerDictionary.ContainsKey(collision.gameObject.layer))
        {
            _explosionForce *= layerPowerDictionary[collision.gameObject.layer];
        }

        bool _isFracturing = TryFracture(collision.rigidbody, _impactPoint, _impactDirection, _explosionForce);

        if (!_isFracturing)
        {
            collision.rigidbody.AddForceAtPosition(_impactDirection * _explosionForce, _impactPoint, ForceMode.Impulse);
        }
    }
}
