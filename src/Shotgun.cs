using System;
using UnityEngine;

public class Shotgun : Weapon
{
    [SerializeField] private Transform bulletSpawn;
    [SerializeField] private int maxRange = 10;
    [SerializeField] private int projectileCount = 12;
    [SerializeField] private float centerBias = 1f;
    [SerializeField] private float maxSpread = 1f;

    [Header("VFX")]
    [SerializeField] private GameObject fireVFX;
    [SerializeField] private BulletImpact impactPrefab;

    [SerializeField] private float impactExplosionRadius = 0.5f;
    [SerializeField] private float impactExplosionForce = 10.0f;
    

    protected override void OnAttack()
    {
        //Fire each projectile within our spread
        for (int i = 0; i < projectileCount; i++)
        {
            // Pellet i gets spread maxSpread * (i/count)^centerBias; with 12 pellets the first is
            // dead centre and the last reaches 11/12 of the bias curve.
            float _currentSpread = Mathf.Lerp(0.0f, maxSpread, Mathf.Pow((float)i / projectileCount, centerBias));

            //Generate direction based on spread
            Vector3 _spread = (Vector3)UnityEngine.Random.insideUnitCircle * _currentSpread;
            _spread.z = 1.0f;

            //Fire the ray
            FireProjectile(bulletSpawn.TransformDirection(_spread).normalized);
        }
    }

    private void FireProjectile(Vector3 direction)
    {
        //Debug visualisation of the bullet
        Debug.DrawRay(bulletSpawn.position, direction * maxRange, Color.red, 1.0f);

        //Raycast to detect collisions
        if (Physics.Raycast(bulletSpawn.position, direction, out RaycastHit _hitInfo, maxRange, m_HitMask))
        {
            //Instantiate a bullet impact
            BulletImpact _impact = Instantiate(impactPrefab);
            // The impact decal removes itself at once when it lands on something tagged "Dice".
            _impact.Initialise(_hitInfo);

            //Ray has visually hit something. Connect with the end of the barrel
            Debug.DrawRay(bulletSpawn.position, direction * _hitInfo.distance, Color.green, 1.0f);

            //Use the explosion approach - although multiple rays can affect a single point

            //Apply the explosion force to everything in the explosion radius
            Collider[] _hitColliders = Physics.OverlapSphere(_hitInfo.point, impactExplosionRadius, m_HitMask);

            foreach (var _collider in _hitColliders)
            {
                //Has to have a rigidbody...
                Rigidbody _rigidbody = _collider.attachedRigidbody;
                if (_rigidbody == null) continue;

                //The direction of the impact
                Vector3 _impactPosition = _collider.ClosestPoint(_hitInfo.point);
                Vector3 _impactDirection = (_impactPosition - _hitInfo.point).normalized;

                //If we're too close to the center of the explosion, the direction might be zero, so just use the shot direction instead
                float _distancePower = 1f;
                if (Mathf.Approximately(_impactDirection.magnitude, 0.0f))
                {
                    _impactDirection = direction;
                }
                else //Quadratic falloff. Tweak in the inspector.
                {
                    // At distance 0.25 with radius 0.5 the power is (0.25/0.5)^2 = 0.25.
                    _distancePower = Mathf.Pow((impactExplosionRadius - Vector3.Distance(_hitInfo.point, _impactPosition)) / impactExplosionRadius, 2.0f);
                }

                if (layerPowerDictionary.ContainsKey(_rigidbody.gameObject.layer))
                {
                    _distancePower *= layerPowerDictionary[_rigidbody.gameObject.layer];
                }


                bool _isFracturing = TryFracture(_rigidbody, _impactPosition, _impactDirection, _distancePower*impactExplosionForce);

                if (!_isFracturing)
                {
                    _rigidbody.AddForceAtPosition(_impactDirection * _distancePower * impactExplosionForce, _impactPosition, ForceMode.Impulse);
                }

                //Draw a line so we can see the impact(s) the explosion has
                Debug.DrawLine(_hitInfo.point, _impactPosition, Color.blue, 1.0f);

                DebugExtension.DebugWireSphere(_hitInfo.point, Color.white, impactExplosionRadius);

            }


        }
    }

    protected override void PlayAttackAnimation()
    {
        // Picks "Attack0", "Attack1" or "Attack2"; the animator needs all three states.
        string _selectedAnimation = "Attack" + UnityEngine.Random.Range(0, 3);

        m_Animator.Play(_selectedAnimation);
    }
    
}
