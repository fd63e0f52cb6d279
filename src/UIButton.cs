using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Responsible for containg all the logic each button on the game will utalise throughout the project
/// All button logic will be implemented on this script, and make their own button script to inherit from UIButton class
/// </summary>
public class UIButton : UIHoverable,IPointerUpHandler
{
    [SerializeField]
    private AudioClip m_OnClickSound;

    [SerializeField]
    private Color m_HoverColor = Color.green;

    [SerializeField]
    private float m_MaxScaleSize = 1.2f;

    [SerializeField]
    private float m_TweenTime = 0.5f;


    protected Button m_Button;
    protected TextMeshProUGUI m_ButtonText;

    private UISoundManager m_SoundManager;

    private Color m_DefaultColor;

    private Sequence m_ButtonSequence;

    /// <summary>
    /// When Mouse Hovers over the button as per the event in the UIHoverable class
    /// </summary>
    private void OnButtonHover()
    {
        if (!m_Button.interactable) { return; }

        m_ButtonSequence = DOTween.Sequence();
        // SetUpdate(true) runs hover tweens on unscaled time so buttons still animate while the
        // game is paused.
        m_ButtonSequence.SetUpdate(true);
        m_ButtonSequence.Append(m_Button.transform.DOScale(m_MaxScaleSize, m_TweenTime).SetUpdate(true))
            .Join(m_Button.image.DOColor(m_HoverColor, m_TweenTime).SetUpdate(true));

        //This is to allow button that have a text component attached to also animate the text component
        if (m_ButtonText == null) { return; }
        // Text is scaled on top of the button's own scale, so a child label grows by both.
        m_ButtonSequence.Join(m_ButtonText.DOScale(m_MaxScaleSize, m_TweenTime).SetUpdate(true));
    }

    /// <summary>
    /// When mouse hover exits the button area as per the event in the UIHoverable class
    /// </summary>
    private void OnButtonHoverExit()
    {
        // A new exit sequence starts without killing the hover one, so both may tween the same
        // values briefly.
        m_ButtonSequence = DOTween.Sequence();
        m_ButtonSequence.SetUpdate(true);
        m_ButtonSequence.Append(m_Button.transform.DOScale(1, m_TweenTime).SetUpdate(true))
            .Join(m_Button.image.DOColor(m_DefaultColor, m_TweenTime).SetUpdate(true));

        //This is to allow button that have a text component attached to also animate the text component
        if (m_ButtonText == null) { return; }
        m_ButtonSequence.Join(m_ButtonText.DOScale(1, m_TweenTime).SetUpdate(true));
    }

    protected virtual void Awake()
    {
        m_Button = GetComponent<Button>();
        m_ButtonText = GetComponentInChildren<TextMeshProUGUI>();
        m_SoundManager = FindObjectOfType<UISoundManager>();

        // Colour captured once at Awake; later changes to the image colour are not restored.
        m_DefaultColor = m_Button.image.color;

        onHover.AddListener(OnButtonHover);
        onHoverExit.AddListener(OnButtonHoverExit);
    }

    private void OnDestroy()
    {
        onHover.RemoveListener(OnButtonHover);
        onHoverExit.RemoveListener(OnButtonHoverExit);
    }

    /// <summary>
    /// Implements the OnPointUp interface from the IPointerUpHandler Interface
    /// Plays the assigned audio clip when button is clicked
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        // Sound plays on pointer up anywhere over the button, even if it is not interactable.
        m_SoundManager.PlaySound(m_OnClickSound);
    }

    private void OnDisable()
    {
        // Stops a running hover tween so it doesn't keep scaling a hidden button.
        if(m_ButtonSequence != null && m_ButtonSequence.IsPlaying())
        {
            m_ButtonSequence.Kill();
        }

        m_Button.image.color = m_DefaultColor;
        // Resets scale with a short tween, which uses scaled time unlike the hover tweens.
        m_Button.transform.DOScale(1, 0.1f);

    }
}
