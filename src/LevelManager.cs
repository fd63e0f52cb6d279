/*
 * Runs one dice level. Awake sets each die's starting face. It then starts the level at once or,
 * when the menu scene is loaded beside it, waits for LevelLoader.LevelStartRequested. Starting
 * spawns the level core, equips the weapon, hooks every die's onRollFinished, computes the maximum
 * reward and saves. Each landing checks the win rule: either the faces sum to m_TargetValue, or
 * every listed specific value shows on some die and, if enabled, every die is inside the target
 * area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public event Action onLevelStart;
    public event Action onLevelCompleted;
    public event Action<float, float> onEnvironmentDamaged;

    [SerializeField]
    private int m_TargetValue = 6;

    /// <summary>
    /// With m_UseSpecificValues set, these faces are kept off the top at the start and must all
    /// show at the end.
    /// </summary>
    [SerializeField]
    private List<int> m_SpecificValues = new List<int>();

    [SerializeField]
    private List<Dice> m_Dice = new List<Dice>();

    [SerializeField]
    private GameObject levelCorePrefab;

    [SerializeField]
    private Weapon weaponPrefab;

    [SerializeField]
    private GameObject m_LevelCompleteParticle;

    Dictionary<int, bool> m_ValuesDictionary = new Dictionary<int, bool>();

    PlayerController m_PlayerController;

    [SerializeField]
    bool m_HasTargetArea;

    [SerializeField]
    bool m_UseSpecificValues;

    int m_EnvironmentDamageCost;

    int m_Reward;

    /// <summary>
    /// Records the subscription to the static delegate, so OnDestroy removes only a handler that
    /// was actually added.
    /// </summary>
    bool m_LevelStartEventAssigned;

    public int EnvironmentDamageCost => m_EnvironmentDamageCost;
    public int Reward => m_Reward;
    public int TargetValue => m_TargetValue;
    public int DiceInLevel => m_Dice.Count;
    public bool UseSpecificValues => m_UseSpecificValues;
    public bool HasTargetArea => m_HasTargetArea;
    public List<int> SpecificValues => m_SpecificValues;

    /// <summary>
    /// Reading gives the reward minus damage. Writing sets the base reward so that reading gives
    /// back the value written.
    /// </summary>
    public int FinalReward { get => m_Reward - EnvironmentDamageCost; set => m_Reward = value + EnvironmentDamageCost; }

    private void Awake()
    {
        if (m_UseSpecificValues)
        {
            foreach (Dice die in m_Dice)
            {
                die.InitialiseRotation(m_SpecificValues.ToArray());
            }
        }
        else
        {
            // Rerolls all dice until their starting sum differs from the target, so the level does
            // not open already solved. Example: with target 6, two dice showing 2 and 4 sum to 6
            // and roll again, while 3 and 5 sum to 8 and stop.
            bool canBeComplete = false;

            while (!canBeComplete)
            {
                int collectiveValues = 0;

                foreach (Dice die in m_Dice)
                {
                    collectiveValues += die.InitialiseRotation(new int[0]);
                }

                if (collectiveValues != m_TargetValue)
                {
                    canBeComplete = true;
                }
            }
        }


        // When the menu is loaded additively over the level, the start waits for the menu's start
        // button, which calls LevelLoader.StartLevel.
        if (SceneManager.GetSceneByName("Main_Menu").isLoaded)
        {
            LevelLoader.LevelStartRequested += OnLevelStart;
            m_LevelStartEventAssigned = true;
        }
        else
        {
            OnLevelStart();
        }

    }

    private void OnDestroy()
    {
        if (m_LevelStartEventAssigned)
        {
            LevelLoader.LevelStartRequested -= OnLevelStart;
        }
    }

    private void OnLevelStart()
    {
        // Clears any pause and frozen time left over from the menu or an earlier scene.
        PauseGame.IsPaused = false;

        Time.timeScale = 1;

        Instantiate(levelCorePrefab, transform);

        // Needs a PlayerController in the loaded scenes, and it is looked up after the core prefab
        // has been spawned.
        m_PlayerController = FindObjectOfType<PlayerController>();
        m_PlayerController.EquipWeapon(weaponPrefab);

        foreach (Dice die in m_Dice)
        {
            // Every landing of any die re-checks the whole level, until LevelComplete unsubscribes.
            die.onRollFinished += OnDiceLanded;

            if (m_HasTargetArea)
            {
                die.ShouldBeInTargetArea = true;
            }
        }

        LockMouse(true);

        // Damage resets before the reward is computed, so FinalReward starts equal to the full
        // reward.
        m_EnvironmentDamageCost = 0;

        CalculateMaxReward();

        onLevelStart?.Invoke();

        UnlockedLevels.UnlockedLevelsList.Add(gameObject.scene.buildIndex);
        
        SaveSystem.Save();
    }

    /// <summary>
    /// The maximum reward is the sum of DamageCost over every active Destructable in the loaded
    /// scenes.
    /// </summary>
    private void CalculateMaxReward()
    {
        m_Reward = 0;

        Destructable[] destructibles = FindObjectsOfType<Destructable>();

        foreach (Destructable destructible in destructibles)
        {
            m_Reward += destructible.DamageCost;
        }
    }

    void OnDiceLanded()
    {

        int collectiveValues = 0;

        // Sum mode ignores the target area. Example: dice showing 2 and 4 with target 6 complete
        // the level.
        if (!m_UseSpecificValues)
        {
            foreach (Dice die in m_Dice)
            {
                collectiveValues += die.SideFacingUp;
            }

            if (collectiveValues == m_TargetValue)
            {
                LevelComplete();
            }
        }
        else
        {
            // Rebuilt on each landing. A repeated entry in m_SpecificValues is one key.
            m_ValuesDictionary.Clear();

            foreach (int key in m_SpecificValues)
            {
                m_ValuesDictionary[key] = false;
            }

            // Example: with values 3 and 5, dice showing 3 and 3 leave key 5 false, while dice
            // showing 5 and 3 set both keys true.
            foreach (Dice die in m_Dice)
            {
                foreach (int key in m_SpecificValues)
                {
                    if (die.SideFacingUp == key)
                    {
                        m_ValuesDictionary[key] = true;
                    }
                }
            }

            // An empty m_SpecificValues gives no keys, so this stays true and the first landing
            // can complete the level.
            bool valuesAreMatching = true;

            foreach (int key in m_ValuesDictionary.Keys)
            {
                if (!m_ValuesDictionary[key])
                {
                    valuesAreMatching = false;
                }
            }

            if (m_HasTargetArea)
            {
                foreach (Dice die in m_Dice)
                {
                }
            }

            if (valuesAreMatching)
            {
                if (m_HasTargetArea)
                {
                    bool allDiceInTargetArea = true;

                    foreach (Dice die in m_Dice)
                    {
                        if (!die.IsInTargetArea)
                        {
                            allDiceInTargetArea = false;
                        }
                    }

                    if (allDiceInTargetArea)
                    {
                        LevelComplete();
                    }
                }
                else
                {
                    LevelComplete();
                }
            }
        }
    }

    /// <summary>
    /// Costs add up, and the event passes both the latest increment and the new total.
    /// </summary>
    public void ChangeEnvironmentDamageCost(int damageCost)
    {
        m_EnvironmentDamageCost += damageCost;

        onEnvironmentDamaged?.Invoke(damageCost, m_EnvironmentDamageCost);
    }

    void LevelComplete()
    {
        foreach (Dice die in m_Dice)
        {
            die.onRollFinished -= OnDiceLanded;
        }

        onLevelCompleted?.Invoke();

        // The particle is placed at the player and parented to it, so it follows the player.
        GameObject levelCompleteParticleInstance = Instantiate(m_LevelCompleteParticle);
        levelCompleteParticleInstance.transform.position = m_PlayerController.transform.position;
        levelCompleteParticleInstance.transform.SetParent(m_PlayerController.transform);
    }

    /// <summary>
    /// Passing true locks and hides the cursor for play, and passing false frees and shows it,
    /// which is what PauseGame does when pausing.
    /// </summary>
    public void LockMouse(bool hide)
    {
        Cursor.lockState = hide ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = !hide;
    }
}
