using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RocketLauncher : Weapon
{
    [SerializeField] private float rocketSpeed = 20f;
    [SerializeField] private float explosionRadius = 20f;
    [SerializeField] private float explosionForce = 20f;
    [SerializeField] private Transform rocketSpawn;
    [SerializeField] private Rigidbody rocketPrefab;

    protected override void OnAttack()
    {
        FireProjectile();
    }

    private void FireProjectile()
    {
        //Spawn the rocket at the firing point
        Rigidbody _rocket = Instantiate(rocketPrefab);
        _rocket.transform.position = rocketSpawn.position;
        _rocket.transform.localRotation = rocketSpawn.rotation;
        _rocket.velocity = rocketSpawn.forward * rocketSpeed;

        StartCoroutine(RocketCoroutine(_rocket));
    }

    IEnumerator RocketCoroutine(Rigidbody rocket)
    {
        bool _isFiring = true;
        Vector3 _previousPosition = rocket.transform.position;

        //Loop until we hit something
        while (_isFiring)
        {
            // Checking after each physics step keeps the linecast in step with the rigidbody's
            // motion.
            yield return new WaitForFixedUpdate();

            //Rocket rotation should point it in the correct direction - rotation is controlled by ballistic forces!
            rocket.transform.forward = rocket.velocity;

            //The position of the end of the rocket based on velocity
            Vector3 _rocketPosition = rocket.position + (rocket.velocity.normalized * rocket.transform.localScale.z * 0.5f);
            Debug.DrawLine(_previousPosition, _rocketPosition, Color.red);

            //Check for collisions!
            if (Physics.Linecast(_previousPosition, _rocketPosition, out RaycastHit _hitInfo, m_HitMask))
            {
                DebugExtension.DebugWireSphere(_hitInfo.point, Color.white, explosionRadius);

                //Apply the explosion force to everything in the explosion radius
                Collider[] _hitColliders = Physics.OverlapSphere(_hitInfo.point, explosionRadius, m_HitMask);

                foreach (var _collider in _hitColliders)
                {
                    //Has to have a rigidbody...
                    Rigidbody _rigidbody = _collider.attachedRigidbody;
                    if (_rigidbody == null) continue;

                    //The direction of the impact
                    Vector3 _impactPosition = _collider.ClosestPoint(_hitInfo.point);
                    Vector3 _impactDirection = (_impactPosition - _hitInfo.point).normalized;

                    //If we're too close to the center of the explosion, the direction might be zero, so just use the rocket velocity instead
                    float _distancePower = 1f;
                    if (Mathf.Approximately(_impactDirection.magnitude, 0.0f))
                    {
                        _impactDirection = rocket.velocity.normalized;
                    }
                    else //Quadratic falloff. Tweak in the inspector.
                    {
                        // At distance 5 with radius 20 the power is (15/20)^2 = 0.5625; it falls
                        // to 0 at the edge.
                        _distancePower = Mathf.Pow((explosionRadius - Vector3.Distance(_hitInfo.point, _impactPosition)) / explosionRadius, 2.0f);
                    }

                    if (layerPowerDictionary.ContainsKey(_rigidbody.gameObject.layer))
                    {
                        _distancePower *= layerPowerDictionary[_rigidbody.gameObject.layer];
                    }


                    // The fracture threshold is compared against the same scaled force that would
                    // be applied.
                    bool _isFracturing = TryFracture(_rigidbody, _impactPosition, _impactDirection, _distancePower * explosionForce);

                    if (!_isFracturing)
                    {
                        _rigidbody.AddForceAtPosition(_impactDirection * _distancePower * explosionForce, _impactPosition, ForceMode.Impulse);
                    }

                    //Draw a line so we can see the impact(s) the explosion has
                    Debug.DrawLine(_hitInfo.point, _impactPosition, Color.blue, 1.0f);

                }

                Destroy(rocket.gameObject);
                // Ends the loop after one explosion; the coroutine also stops once the rocket is
                // destroyed.
                _isFiring = false;

            }

            // Taken after the check so the next step sweeps only new ground.
            _previousPosition = rocket.position;
        }

        yield break;
    }
}
