/*
 * Initialises DOTween, then loops both cubes back and forth by a relative (-2, 2, 0) offset each
 * second: cubeA uses DOMove, and cubeB uses the generic DOTween.To.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;
    private void Start()
    {
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		       
		// Let's animate our cubes a little
		cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
		DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
