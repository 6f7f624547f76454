/*
 * Builds one indicator circle per swipe target when enabled and destroys them all when disabled.
 * It listens for target changes to move the emphasis: the old circle gets a Decrease trigger and
 * the new one an Increase trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollCircles : MonoBehaviour
{
    public SwipeManager swipeManager;
    public GameObject circlePrefab;
    public Transform circleParent;

    private int _circlesToSpawn;
    private List<GameObject> _circles;
    private Animator[] _animatorControllers;
    private int _currentlyEmphasizedCircleIndex;

    private float _targetSize = 1.8f;
    private float _deltaTimeAdjustment = 3f;

    void OnEnable()
    {
        swipeManager.CurrentTargetChanged.AddListener(OnCurrentTargetChanged);

        _circlesToSpawn = swipeManager.targets.Count;
        _circles = new List<GameObject>();
        // The animator array runs parallel to the circle list, so index i addresses the circle for
        // target i.
        _animatorControllers = new Animator[_circlesToSpawn];

        for (int i = 0; i < _circlesToSpawn; i++)
        {
            GameObject circle = Instantiate(circlePrefab, circleParent);
            circle.transform.localScale = new Vector2(1, 1);
            _circles.Add(circle);

            _animatorControllers[i] = circle.GetComponent<Animator>();
        }

        // The emphasized circle starts at the current target's position in the list, for example
        // index 2 of 4 circles.
        int index = swipeManager.targets.IndexOf(swipeManager.currentTarget);
        _currentlyEmphasizedCircleIndex = index;
        Emphasize(index);
    }

    void OnDisable()
    {
        // The listener is removed and the circles destroyed here, so re-enabling rebuilds them
        // fresh and the handler is not registered twice.
        swipeManager.CurrentTargetChanged.RemoveListener(OnCurrentTargetChanged);

        for (int i = 0; i < _circles.Count; i++)
        {
            Destroy(_circles[i]);
        }
    }

    /// <summary>
    /// Moving from target 2 to target 3 fires Decrease on circle 2, then Increase on circle 3.
    /// </summary>
    private void OnCurrentTargetChanged(Transform current, Transform previous)
    {
        int index = swipeManager.targets.IndexOf(current);

        Unemphasize(_currentlyEmphasizedCircleIndex);
        _currentlyEmphasizedCircleIndex = index;
        Emphasize(_currentlyEmphasizedCircleIndex);
    }

    private void Emphasize(int circleToEmphasize)
    {
        _animatorControllers[circleToEmphasize].SetTrigger(Strings.AnimatorParameters.Increase);
    }

    private void Unemphasize(int circleToUnemphasize)
    {
        _animatorControllers[circleToUnemphasize].SetTrigger(Strings.AnimatorParameters.Decrease);
    }
}
