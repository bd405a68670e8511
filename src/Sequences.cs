/*
 * Plays a sequence four times as a yoyo: the target rises while rotating, then flattens. A
 * relative X move inserted at time zero lasts the sequence's two seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Append(target.DOMoveY(2, 1));
        sequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        sequence.Append(target.DOScaleY(0.2f, 1));
        sequence.Insert(0, target.DOMoveX(4, sequence.Duration()).SetRelative());

        sequence.SetLoops(4, LoopType.Yoyo);
    }
}
