using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Responsible for handling task that should be completed when the coresponding level is completed
/// Activiates the corsesponding LevelCompleteMenu for efficiency and memory purposes
/// </summary>
public class LevelCompletedMenu : MonoBehaviour
{
    [Header("Button References"), Space(5)]
    [SerializeField]
    private GameObject m_MenuContainer;

    [SerializeField]
    private Button m_NextLevelButton;

    [SerializeField]
    private Button m_RestartLevelButton;

    [SerializeField]
    private Button m_MainMenuButton;


    [Header("UI Element Animation Targets"), Space(5)]
    [SerializeField]
    private Transform m_LevelCompletedBanner;

    [SerializeField]
    private Transform m_LevelCompletedTextTarget;

    [SerializeField]
    private Transform m_ButtonContainer;

    [SerializeField]
    private Transform m_RewardsContainer;


    [Header("Reward Text"),Space(5)]
    [SerializeField]
    private TextMeshProUGUI m_RewardText;


    [Header("Audio Components"), Space(5)]
    [SerializeField]
    private AudioSource m_MusicAudioSource;

    [SerializeField]
    private AudioSource m_LevelCompleteAudioSource;

    [SerializeField]
    private AudioClip m_LevelCompleteAudio;

    private LevelManager m_LevelManager;
    private PlayerFunds m_PlayerFunds;
    private LevelLoader m_LevelLoader;

    private bool m_LevelCompleted;

    /// <summary>
    /// Shows the Level completed menu once the Level is completed, also plays and fades in/out required audio clips
    /// </summary>
    private void ShowLevelCompletedMenu()
    {
        // Guards against a second level-completed event paying the reward and starting the
        // animations twice.
        if (m_LevelCompleted) { return; }
        m_LevelCompleted = true;
        FadeAudio();

        // A negative reward means damages exceeded it; it is clamped to 0 so no funds are ever
        // taken away here.
        if (m_LevelManager.FinalReward < 0)
        {
            // Writes the clamped value back to LevelManager so later readers also see 0, not the
            // negative figure.
            m_LevelManager.FinalReward = 0;
            m_RewardText.text = $"After paying $<color=#E02700>{m_LevelManager.EnvironmentDamageCost}</color>" +
                $" in damages you received a reward of $0";
        }
        else
        {
            m_RewardText.text = $"After paying $<color=#E02700>{m_LevelManager.EnvironmentDamageCost}</color>" +
            $" in damages you received a reward of $<color=#18E000>{m_LevelManager.FinalReward}</color>";

            //Add the award to the players balance
            m_PlayerFunds.AddFunds(m_LevelManager.FinalReward);
        }
  
        // The container is activated before the tweens start, so the animated children are visible
        // while they move.
        m_MenuContainer.SetActive(true);

        //Level completed menu animation
        Sequence levelCompleteSequence = DOTween.Sequence();
        // Banner drops in over 0.8 s, then after 0.5 s the buttons and rewards scale to 1
        // together; the looping pulse starts only after that.
        levelCompleteSequence.Append(m_LevelCompletedBanner.DOMove(m_LevelCompletedTextTarget.position, 0.8f).SetEase(Ease.OutBounce))
            .AppendInterval(0.5f)
            .Append(m_ButtonContainer.DOScale(1, 1).SetEase(Ease.OutBounce))
            .Join(m_RewardsContainer.DOScale(1, 1).SetEase(Ease.OutBounce))
            .AppendCallback(AnimateCompletionText);

        // Frees the cursor so the menu buttons can be clicked.
        m_LevelManager.LockMouse(false);
    }

    /// <summary>
    /// Fades out the music AudioSource and plays the victory sound byte
    /// </summary>
    private void FadeAudio()
    {
        Sequence audioSequence = DOTween.Sequence();
        // Music dips over 0.2 s, the victory clip plays, and after 1 s the music returns; the clip
        // is not waited on.
        audioSequence.Append(m_MusicAudioSource.DOFade(0, 0.2f))
            .AppendCallback(() => { m_LevelCompleteAudioSource.Play(); })
            .AppendInterval(1)
            .Append(m_MusicAudioSource.DOFade(1, 0.2f));
    }

    /// <summary>
    /// Responsible for the scaling animation that is looped on the congratulations banner
    /// </summary>
    private void AnimateCompletionText()
    {
        Sequence completionTextSequence = DOTween.Sequence();
        completionTextSequence
            .Append(m_LevelCompletedBanner.DOScale(1.2f, 0.5f))
            .AppendInterval(2)
            .Append(m_LevelCompletedBanner.DOScale(1, 0.5f))
            .AppendInterval(2)
            .SetLoops(-1);
    }

    private void Start()
    {
        // Start, not Awake, so these scene objects have had their own Awake before being used.
        m_LevelLoader = FindObjectOfType<LevelLoader>();
        m_LevelManager = FindObjectOfType<LevelManager>();
        m_PlayerFunds = FindObjectOfType<PlayerFunds>();

        //Subscribes the ShowLevevlCompletedMenu() to the event OnlevelCompleted
        m_LevelManager.onLevelCompleted += ShowLevelCompletedMenu;

        //subscribes to button clicl events 
        m_RestartLevelButton.onClick.AddListener(() =>
        {
            m_LevelLoader.ReloadLevel();
        });

        m_NextLevelButton.onClick.AddListener(() =>
        {
            m_LevelLoader.LoadNextLevel();
        });

        //The main menu at the moment is the firest scnen in the build settings list 
        m_MainMenuButton.onClick.AddListener(() =>
        {
            // Scene index 0 is taken to be the main menu.
            m_LevelLoader.LoadSpecificLevel(0);
        });

        //Disables the next level button once the current level is the last level of the game
        m_NextLevelButton.interactable = m_LevelLoader.CanLoadNextLevel();
    }

    private void OnDestroy()
    {
        m_LevelManager.onLevelCompleted -= ShowLevelCompletedMenu;
    }
}
