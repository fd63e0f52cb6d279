using UnityEngine;

/// <summary>
/// Responsible for handling the interaction of unlocking all things skins, weapons, maps, ect. 
/// </summary>
public class UnlockableButton : UIButton
{
    [SerializeField]
    private Unlockables m_Unlockable;

    [SerializeField]
    private string m_UnlockableName;

    [SerializeField]
    private int m_UnlockableCost;


    private UnlockableManager m_UnlockableManager;
    private PlayerFunds m_PlayerFunds;
    
    private bool m_IsEquipped;
    private bool m_IsUnlocked;

    /// <summary>
    /// Updates the button state after each transaction based on: if the player can afford it, if the player has already unlocked or equipped it
    /// </summary>
    private void UpdateButtonState()
    {
        // State is read back from UnlockableManager every time, not kept only on the button.
        m_IsUnlocked = m_UnlockableManager.GetUnlockableState(m_Unlockable);
        m_IsEquipped = m_UnlockableManager.SkinIsEquipped(m_Unlockable);

        if(m_IsUnlocked && !m_IsEquipped)
        {
            //Player has bought but not equipped the skin
            m_ButtonText.text = $"Equip {m_UnlockableName}" ;
            m_Button.interactable = true;
        }
        else if(m_IsUnlocked && m_IsEquipped)
        {
            //Player has bought and equipped the skin 
            m_ButtonText.text = $"{m_UnlockableName} equipped";
            // An equipped skin can't be clicked, so it can't be re-equipped or bought again.
            m_Button.interactable = false;
        }
        else
        {
            //Players balance against unlockable cost to determine if they can afford it
            m_ButtonText.text = $"Unlock {m_UnlockableName} for ${m_UnlockableCost}";
            // Affordable when funds equal the cost exactly, e.g. 100 funds and cost 100.
            if(m_PlayerFunds.Funds - m_UnlockableCost < 0)
            {
                m_Button.interactable = false;
            }
            else
            {
                m_Button.interactable = true;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        m_UnlockableManager = FindObjectOfType<UnlockableManager>();
        m_PlayerFunds = FindObjectOfType<PlayerFunds>();

        m_Button.onClick.AddListener(()=> { UnlockableButtonClick(); });
        m_UnlockableManager.onUnlock += UpdateButtonState;
    }

    private void Start()
    {
        UpdateButtonState();
    }

    /// <summary>
    /// Logic behind the button on click action
    /// </summary>
    public void UnlockableButtonClick()
    {
        if (!m_IsUnlocked)
        {
            // Pays before unlocking; Unlock also equips the new skin and saves.
            m_PlayerFunds.SubtractFunds(m_UnlockableCost);
            m_UnlockableManager.Unlock(m_Unlockable);
        }
        else
        {
            // The skin lookup returns null for an unknown type, which EquipSkin would dereference.
            m_UnlockableManager.EquipSkin(m_UnlockableManager.GetSkinByUnlockableType(m_Unlockable));
        }

        // Refreshes in case no onUnlock fires, though Unlock and EquipSkin both raise it.
        UpdateButtonState();
    }

    protected new void OnDestroy()
    {
        m_UnlockableManager.onUnlock -= UpdateButtonState;
    }
}
