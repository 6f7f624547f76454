/*
 * Keeps only the swipe manager's current target active. It hides every other target once the view
 * centers, and shows each new current target as soon as it changes.
 */
using UnityEngine;

[RequireComponent(typeof(SwipeManager))]
public class Culler : MonoBehaviour
{
    private SwipeManager _swipeManager;

    // Use this for initialization
    void Start()
    {
        _swipeManager = GetComponent<SwipeManager>();

        _swipeManager.Centered.AddListener(DisableInvisibleTargets);
        _swipeManager.CurrentTargetChanged.AddListener(EnableAppropiateTarget);

        // Hides the non-current targets at startup, before any centering event has fired.
        DisableInvisibleTargets();
    }

    /// <summary>
    /// The optional argument is ignored, since the current target is always read from the swipe
    /// manager.
    /// </summary>
    private void DisableInvisibleTargets(Transform targetTransform = null)
    {
        for (int i = 0; i < _swipeManager.targets.Count; i++)
        {
            if (_swipeManager.targets[i] != _swipeManager.currentTarget)
            {
                _swipeManager.targets[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The previous target stays active until the next centering hides it.
    /// </summary>
    private void EnableAppropiateTarget(Transform current, Transform previous)
    {
        current.gameObject.SetActive(true);
    }
}
