/*
 * Shows the trophies on each area page of a swipe-driven room and plays the reveal of newly earned
 * ones. OnEnable sets up each area from saved progress. An area with five collected and none
 * pending shows its unlocked panel; otherwise, each collected trophy that is not pending has its
 * child deactivated. When a page with pending trophies becomes current, swiping and UI input stay
 * locked until centering ends. OnCentered then triggers the Appear animations, clears and syncs
 * the pending list, and unlocks input after a delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TrophiesHandler : MonoBehaviour
{
    public EventSystem eventSystem;

    private SwipeManager swipeManager;
    private Transform[] _areas;


	#region Trophies distribution
    private void Awake()
    {
        // Needs a SwipeManager on a parent; it is used for both its target-changed and centered
        // events.
        swipeManager = GetComponentInParent<SwipeManager>();
        swipeManager.CurrentTargetChanged.AddListener(OnCurrentTargetChanged);
    }

	private void OnEnable()
    {
        // Rebuilt on every enable from the current children, whose names are passed to
        // Area.GetEnum.
        _areas = new Transform[transform.childCount];
        
        for (int i = 0; i < transform.childCount; i++)
            _areas[i] = transform.GetChild(i);

        for (int i = 0; i < _areas.Length; i++)
        {
            Area.Type type = Area.GetEnum(_areas[i].name);

            if (CognitoWrapper.PendingTrophiesForArea(type) == 0 && CognitoWrapper.AreTrophiesCollected(type, 5)) // Should unlock the interactable panel?
            {
                Transform unlocked   = _areas[i].Find("Unlocked");
                Transform artefacts  = _areas[i].Find("Artefacts");

                unlocked.gameObject.SetActive(true);
                artefacts.gameObject.SetActive(false);
            }
            else // Handle trophies
            {
                Transform trophies = _areas[i].Find("Artefacts/Trophies");

                for (int j = 0; j < trophies.childCount; j++)
                {
                    GameObject trophy = trophies.GetChild(j).gameObject;

                    // Trophy numbers are 1-based: child j stands for trophy j + 1, so child 0 is
                    // trophy 1.
                    if (CognitoWrapper.GetTrophiesForArea(type).Contains(j + 1))
                    { 
                        // Pending trophies are left active so OnCentered can animate them in.
                        if (!CognitoWrapper.GetPendingTrophiesForArea(type).Contains(j + 1))
                        {
                            trophy.SetActive(false);

                            if (j == 0 && type == Area.Type.Egypt && !CutsceneMansionIntroMain.IsStored())
                                ActorMansionIntroMansion.Instance.OnArtefactInitialized();
                           
                        }
                    }
                }
            }
        }
    }
    #endregion

    private void OnCurrentTargetChanged(Transform current, Transform previous)
    {
        Area.Type type = Area.GetEnum(current.gameObject.name);
        var pending = CognitoWrapper.GetPendingTrophiesForArea(type);

        if (pending.Count > 0)
        {
            // Locked before the slide ends so the player cannot leave during the reveal;
            // UnlockUIIn turns input back on.
            swipeManager.CanSwipe = false; // Disable swiping and inputs
            eventSystem.enabled = false;

            swipeManager.Centered.AddListener(OnCentered);
        }
    }

    private void OnCentered(Transform transform)
    {
        Area.Type type = Area.GetEnum(transform.gameObject.name);
        var pending = CognitoWrapper.GetPendingTrophiesForArea(type);

        // Tests the pending total across all areas, while the loop below uses this area's list.
        if (CognitoWrapper.PendingTrophies > 0)
        {
            Transform trophies = transform.Find("Artefacts/Trophies");

            for (int i = 0; i < trophies.childCount; i++)
            {
                if (pending.Contains(i + 1))
                {
                    GameObject trophy = trophies.GetChild(i).gameObject;
                    trophy.GetComponent<Animator>().SetTrigger(Strings.AnimatorParameters.Appear);
                }
            }
            
            
            
            // Cleared after the animations are triggered, then synced, so the reveal does not
            // replay on a later visit.
            CognitoWrapper.RemovePendingTrophiesForArea(type);

            AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, false);

            // A completed area runs the statue switch first, so input returns after 6.5 + 2 = 8.5
            // s; otherwise it returns after 6.5 s.
            if (CognitoWrapper.AreTrophiesCollected(type, 5))
            {
                Animator animator = transform.gameObject.GetComponent<Animator>();
                StartCoroutine(StatueGlow(animator));
            }
            else
            {
                StartCoroutine(UnlockUIIn(6.5f));
            }
        }

        // Removed whether or not anything was pending, so each subscription handles a single
        // centering.
        swipeManager.Centered.RemoveListener(OnCentered);
    }

    private IEnumerator UnlockUIIn(float duration)
    {
        yield return new WaitForSeconds(duration);

        swipeManager.CanSwipe = true; // Enable swiping
        eventSystem.enabled = true;
    }

    private IEnumerator StatueGlow(Animator animator)
    {
        yield return new WaitForSeconds(6.5f);
        animator.SetTrigger(Strings.AnimatorParameters.Switch);
        // Yielding the nested enumerator runs UnlockUIIn inside this coroutine, after the switch
        // trigger.
        yield return UnlockUIIn(2f);
    }
}
