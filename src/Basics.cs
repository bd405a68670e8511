/*
 * Moves two transforms back and forth forever with DOTween, once through the DOMove shortcut and
 * once through the generic getter/setter To call, each relative and yoyo-looped.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);

        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);
    }
}
