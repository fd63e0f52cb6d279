/*
 * Base for player weapons. Each frame, while unpaused, it advances a cooldown timer, and a left
 * click runs the subclass attack with its animation, particle, sound and camera shake. Subclasses
 * call TryFracture on hits. It fractures a target that has the fracture components, destroys one
 * that has only Destructable, or leaves the caller to push it. Forces are scaled per layer through
 * layerPowerDictionary, which is filled in Awake. Start replaces every material on the weapon
 * renderer with the equipped skin for the weapon type.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DinoFracture;

public abstract class Weapon : MonoBehaviour
{
    [SerializeField] private float m_AttackCooldown;
    [SerializeField] protected LayerMask m_HitMask;
    [SerializeField] protected GameObject m_AttackParticle;
    [SerializeField] protected Transform m_ParticleSpawn;
    [SerializeField] protected Animator m_Animator;
    [SerializeField] protected WeaponTypes m_WeaponType;
    [SerializeField] protected Unlockables m_Unlockable;
    [SerializeField] protected Material m_UnlockableMaterial;
    [SerializeField] protected MeshRenderer m_WeaponRenderer;
    [SerializeField] protected float m_DicePowerMultiplier = 5;
    [SerializeField] protected float m_EnvironmentPowerMultiplier = 1;

    protected AudioSource m_WeaponAudioSource;

    protected UnlockableManager m_UnlockableManager;

    /// <summary>
    /// Maps layer index to a force multiplier; callers check ContainsKey first, so layers without
    /// an entry keep a multiplier of 1.
    /// </summary>
    protected Dictionary<int, float> layerPowerDictionary = new Dictionary<int, float>();

    /// <summary>
    /// Starts at infinity so the first Attack passes the cooldown check however long the cooldown
    /// is.
    /// </summary>
    private float m_TimeSinceLastAttack = Mathf.Infinity;

    public Animator Animator { get { return m_Animator; } }
    public float EnvironmentPowerMultiplier { get { return m_EnvironmentPowerMultiplier; } }

    protected abstract void OnAttack();


    public void Attack()
    {
        // Blocks the attack until elapsed time reaches the cooldown; with a cooldown of 0.5 and
        // 0.3 seconds elapsed it returns.
        if (m_AttackCooldown > m_TimeSinceLastAttack)
        {
            return;
        }

        OnAttack();
        PlayAttackAnimation();
        SpawnAttackParticle();
        m_WeaponAudioSource.Play();

        m_TimeSinceLastAttack = 0;

        Camera.main.DOShakePosition(.3f, .4f, 10, 50, true);
    }

    protected bool TryFracture(Rigidbody target, Vector3 impactPoint, Vector3 impactDirection, float force)
    {
        Destructable _destructable = target.GetComponent<Destructable>();
        FractureGeometry _fractureGeometry = target.GetComponent<FractureGeometry>();
        FractureOnCollision _fractureOnCollision = target.GetComponent<FractureOnCollision>();

        //The target has no destructable, so we do not want to fracture it.
        if (_destructable == null)
        {
            return false;
        }

        //The target has a destructable but is missing one of the other two component that are required for fracturing, so we just destory it.
        if (_fractureGeometry == null || _fractureOnCollision == null)
        {
            _destructable.OnDestruct();
            return false;
        }

        // Below the component's threshold nothing breaks, and false lets the caller push the
        // object whole.
        if (force < _fractureOnCollision.ForceThreshold)
        {
            return false; //The object is not fractured, so we will let the caller apply a collision force.
        }

        AsyncFractureResult _fractureResult = _fractureGeometry.Fracture(impactPoint);

        //We might already have fractured the target, so we have to null check the async fracture.
        if (_fractureResult != null)
        {
            // Pieces exist only after the async fracture finishes, so the impulse is deferred to
            // this callback using the values captured here.
            _fractureResult.OnFractureComplete += (OnFractureEventArgs args) =>
            {
                OnFractureComplete(args, impactPoint, impactDirection, force);
            };
        }

        return true; //We have fractured the object, so the caller should not apply a collision force.
    }

    private void OnFractureComplete(OnFractureEventArgs args, Vector3 impactPoint, Vector3 impactDirection, float force)
    {
        // Iterates only the direct children of the pieces root; children without a Rigidbody are
        // skipped.
        foreach (Transform _pieceTransform in args.FracturePiecesRootObject.transform)
        {
            Rigidbody _pieceRigidbody = _pieceTransform.GetComponent<Rigidbody>();

            if (_pieceRigidbody == null)
            {
                continue;
            }

            _pieceRigidbody.AddForceAtPosition(impactDirection * force, impactPoint, ForceMode.Impulse);
        }
    }

    private void SpawnAttackParticle()
    {
        if (m_AttackParticle == null)
        {
            return;
        }

        GameObject _hitVFX = Instantiate(m_AttackParticle);
        _hitVFX.transform.parent = this.transform;
        _hitVFX.transform.position = m_ParticleSpawn.position;
        _hitVFX.transform.rotation = transform.rotation;
        Destroy(_hitVFX, 1.5f);
    }

    protected virtual void PlayAttackAnimation()
    {
        m_Animator.Play("Attack");
    }

    public virtual void OnHit(Collision collision)
    {

    }

    private void Awake()
    {
        m_WeaponAudioSource = GetComponent<AudioSource>();

        m_UnlockableManager = FindObjectOfType<UnlockableManager>();

        // Read once here, so changing the multiplier fields afterwards does not change the applied
        // forces.
        layerPowerDictionary.Add(0, m_EnvironmentPowerMultiplier); //Environment
        layerPowerDictionary.Add(6, m_DicePowerMultiplier); //Dice

    }

    protected virtual void Start()
    {
        if (m_WeaponRenderer == null)
        {
            return;
        }

        // GetEquippedSkin is called again for each slot, and every slot gets the same material.
        if (m_UnlockableManager.GetEquippedSkin(m_WeaponType) != null)
        {
            Debug.Log("Material is not null");

            Material[] _materials = m_WeaponRenderer.materials;
            for (int i = 0; i < _materials.Length; i++)
            {
                _materials[i] = m_UnlockableManager.GetEquippedSkin(m_WeaponType);
            }

            m_WeaponRenderer.materials = _materials;
        }

    }

    private void Update()
    {
        if (PauseGame.IsPaused)
        {
            return;
        }

        // Skipped while paused, so the cooldown does not run down during a pause.
        m_TimeSinceLastAttack += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            Attack();
        }
    }
}
