/*
 * On Start, builds one DOTween sequence on this transform that repeats endlessly: grow to
 * m_MaxScale, shake in place, shrink back to scale 1, then wait.
 */
using DG.Tweening;
using UnityEngine;

public class AnimateGameTitle : MonoBehaviour
{
    [SerializeField]
    private float m_MaxScale;

    [SerializeField]
    private float m_ScaleDuration;

    private void Start()
    {
        AnimateTitle();
    }

    private void AnimateTitle()
    {
        Sequence titleSequence = DOTween.Sequence();

        titleSequence.Append(transform.DOScale(m_MaxScale, m_ScaleDuration));
        // One second of shaking with strength 3 and vibrato 10.
        titleSequence.Append(transform.DOShakePosition(1, 3, 10));
        titleSequence.Append(transform.DOScale(1, m_ScaleDuration));
        titleSequence.AppendInterval(0.3f);
        titleSequence.SetLoops(-1);
    }
}
