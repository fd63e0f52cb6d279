/*
 * Forwards collisions of the weapon's hit collider to its Weapon, except with objects tagged
 * Player. It then plays a random impact sound unless one is already playing. The collider is
 * enabled only while layer 0 of the weapon's Animator is in a state named Attack, so hits register
 * only during that animation.
 */
using DinoFracture;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponCollider : MonoBehaviour
{
    [SerializeField] private List<AudioClip> m_ImpactSounds;
    [SerializeField] private AudioSource m_ImpactAudioSource;
    [SerializeField] private Weapon m_Weapon;

    private Collider m_Collider;

    public Weapon Weapon { get { return m_Weapon; } }

    private void Awake()
    {
        m_Collider = GetComponent<Collider>();
        m_Collider.enabled = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag != "Player")
        {
            if (m_Weapon != null)
            {
                m_Weapon.OnHit(collision);
            }

            if (m_ImpactAudioSource.isPlaying)
            {
                return;
            }

            int _randomIndex = Random.Range(0, m_ImpactSounds.Count);
            m_ImpactAudioSource.clip = m_ImpactSounds[_randomIndex];
            m_ImpactAudioSource.Play();
        }
    }

    private void Update()
    {
        m_Collider.enabled = m_Weapon.Animator.GetCurrentAnimatorStateInfo(0).IsName("Attack");
    }

  
}
