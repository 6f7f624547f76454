/*
 * Shows one statue made of collectable pieces. Setup reads the collected and pending trophies for
 * the statue's area. A fully collected statue with nothing pending jumps straight to its
 * assembled, glowing final look. Otherwise each piece gets its own status, and the statue becomes
 * Pending if any piece is pending. Initialize runs a per-frame loop that drives a state machine
 * through Initializing (pending pieces light up, then the pending records are cleared and synced)
 * and Glossing. If every piece is collected, it goes on to Assembling (pieces fall into place with
 * a tinted material) and Activating (the whole object replaces the pieces, with a burst and a
 * shake), ending Final. Input is disabled through Cycle.Instance for the whole run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Gamelogic.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TrophyRoom
{
    /// <summary>
    /// DESCRIPTION: Main class for a statue.
    /// </summary>
    public class Statue : MonoBehaviour
    {
        public ObjectComponents components;
        public StatuePiece[] pieces;

        /// <summary>
        /// Set by StatueInitializer.Create before Setup. Every trophy lookup in Setup uses it.
        /// </summary>
        internal Area.Type area;

        /// <summary>
        /// The scroll point this statue sits under. Cycle matches statues to focused points by this
        /// reference.
        /// </summary>
        internal RectTransform parentPoint;

        internal ColorSettings backgroundColors;

        internal Status status;

        /// <summary>
        /// The pieces still to light up in the current run. Filled in Setup and emptied by the
        /// Initializing state.
        /// </summary>
        List<StatuePiece> pendingPieces;
        bool allPiecesCollected;

        private StateMachine<State> sm;

        private Quaternion finalRotation;
        private Animator mainAnimator;
        private Animator wholeAnimator;
        private Transform core;
        
        private bool isInitializing;

        private void Awake()
        {
            // Children 0 to pieces.Length-1 are the piece start positions used in Setup. The child
            // right after them holds the whole assembled object.
            components = new ObjectComponents(transform.GetChild(pieces.Length));
            Vector3 rotationVec = transform.rotation.eulerAngles;
            // The final pose is the prefab rotation turned 18 degrees further around z. Both the
            // instant final branch and the end of assembly use it.
            rotationVec.z += 18f;
            finalRotation = Quaternion.Euler(rotationVec);
            mainAnimator = GetComponent<Animator>();
            wholeAnimator = components.main.GetComponent<Animator>();
            core = transform.Find("Core");
        }

        public void Setup()
        {
            SetupStateMachine();

            allPiecesCollected = CognitoWrapper.AreTrophiesCollected(area, pieces.Length);

            // Only a statue with every piece collected and nothing pending skips the animation and
            // shows the assembled, glowing object at once.
            if (CognitoWrapper.PendingTrophiesForArea(area) == 0 && allPiecesCollected)
            {
                mainAnimator.enabled = false;
                transform.rotation = finalRotation;
                components.main.SetActive(true);
                wholeAnimator.SetTrigger(Strings.AnimatorParameters.Glow);
                Glitter();

                status = Status.Final;
            }
            else
            {
                pendingPieces = new List<StatuePiece>();
                Material tintMaterial = null;

                for (int i = 0; i < pieces.Length; i++)
                {
                    // Trophy numbers are 1-based, so piece i matches trophy i + 1.
                    bool isCollected = CognitoWrapper.GetTrophiesForArea(area).Contains(i + 1);
                    bool isPending = CognitoWrapper.GetPendingTrophiesForArea(area).Contains(i + 1);
                    
                    // Collected and pending gives Pending. Collected and not pending gives
                    // Initialized. Anything not collected gives None.
                    Status initialStatus = isCollected ? (isPending ? Status.Pending : Status.Initialized) : Status.None; 
                    
                    if (isPending)
                        pendingPieces.Add(pieces[i]);

                    // One tintMaterial variable, starting as null, is passed by reference to every
                    // piece's Setup in turn.
                    pieces[i].Setup(initialPosition: transform.GetChild(i), status: initialStatus, ref tintMaterial);
                }

                // With no pending pieces, status keeps its current value.
                if (pendingPieces.Count > 0)
                    status = Status.Pending;
            }
        }

        private bool ShouldPlayTutorial(int pieceIndex)
        {
            return ActorTrophyRoomIntroTrophyRoom.Instance != null
                && pieceIndex == 0
                && area == Area.Type.Egypt
                && !CutsceneTrophyRoomIntroMain.IsStored()
                && CognitoWrapper.GetLastLevelPassed() == 5;
        }

        public void Initialize()
        {
            // isInitializing is never reset, so the sequence can run at most once per statue.
            if (!isInitializing)
                StartCoroutine(InitializeCoroutine());
        }

        // used to interrupt the churn animation
        public void RestartChurning()
        {
            // Replays the churn state from its start on the default layer, cutting off whatever
            // was playing.
            mainAnimator.Play(Strings.AnimatorParameters.Churn, -1, 0);
        }

        /// <summary>
        /// Pending pieces are staggered half a second apart: the first fires at 0.5 s, the second
        /// at 1.0 s, the third at 1.5 s. The state machine advances only here, once per frame.
        /// Input comes back when the loop ends.
        /// </summary>
        private IEnumerator InitializeCoroutine()
        {
            isInitializing = true;
            Cycle.Instance.eventSystem.SetActive(false);
            sm.CurrentState = State.Initializing;

            for (int i = 0; i < pendingPieces.Count; i++)
            {
                pendingPieces[i].triggerTime = (i + 1) * 0.5f;
                pendingPieces[i].shouldActivate = true;
            }

            // A partly collected statue stops once Glossing's exit sets Initialized. A fully
            // collected one waits until Activating's exit sets Final.
            while ((!allPiecesCollected && status != Status.Initialized) || (allPiecesCollected && status != Status.Final))
            {
                sm.Update();
                yield return new WaitForEndOfFrame();
            }
            
            Cycle.Instance.eventSystem.SetActive(true);
        }

        /// <summary>
        /// Resets every piece that reports CanChurn to its starting rotation.
        /// </summary>
        public void ChurnPieces()
        {
            foreach (StatuePiece piece in this.pieces)
            {
                if (piece.CanChurn)
                {
                    piece.transform.rotation = piece.startingRotation;
                }
            }
        }

        /// <summary>
        /// The locals declared here are captured by the state lambdas. They are shared between
        /// states and made fresh each time Setup calls this.
        /// </summary>
        private void SetupStateMachine()
        {
            this.sm = new StateMachine<State>();
            this.sm.AddState(label: State.None);

            List<StatuePiece> piecesToGlossOver = new List<StatuePiece>();

            this.sm.AddState(
                label: State.Initializing,
                onEnter: () => {  },
                onUpdate: () => 
                {
                    // Walking backwards lets RemoveAt drop finished pieces without skipping the
                    // next one.
                    for (int i = pendingPieces.Count - 1; 0 <= i ; i--)
                    {
                        pendingPieces[i].Update();

                        if (pendingPieces[i].HasLitUp)
                        {
                            piecesToGlossOver.Add(pendingPieces[i]);
                            pendingPieces.RemoveAt(i);
                        }
                    }

                    if (pendingPieces.Count == 0)
                        this.sm.CurrentState = State.Glossing;
                },
                onExit: () =>
                {
                    // Runs only when leaving Initializing, that is after every pending piece has
                    // lit up. The pending trophies are cleared and progress is synced.
                    CognitoWrapper.RemovePendingTrophiesForArea(area);
                    AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, false);
                }
            );

            this.sm.AddState(
                label: State.Glossing,
                onEnter: () =>
                {
                    foreach (StatuePiece piece in piecesToGlossOver)
                    {
                        piece.shouldGloss = true;
                    }
                },
                onUpdate: () =>
                {
                    for (int i = piecesToGlossOver.Count - 1; 0 <= i; i--)
                    {
                        piecesToGlossOver[i].Update();

                        if (piecesToGlossOver[i].status == Status.Initialized)
                            piecesToGlossOver.RemoveAt(i);
                    }

                    if (piecesToGlossOver.Count == 0)
                        this.sm.CurrentState = allPiecesCollected ? State.Assembling : State.None;
                },
                onExit: () =>
                {
                    this.status = Status.Initialized;
                }
            );

            int assembledPiecesCount = 0;
            bool inPlace = false;
            // The churn speed starts at 0.15 and grows by 50 per second. The value sent to the
            // animator is clamped to 0–100, so after one second it is 50.15 and it hits the cap
            // after about two seconds.
            float churnSpeed = 0.15f;
            float churnAccelerationFactor = 50;

            this.sm.AddState(
                label: State.Assembling,
                onEnter: () =>
                {
                    this.mainAnimator.SetTrigger(Strings.AnimatorParameters.Swirl);

                    // prepare trails for each statue piece
                    foreach (StatuePiece piece in pieces)
                    {
                        Transform trail = piece.components.main.transform.Find("trail");
                        
                        if (trail != null)
                            trail.gameObject.SetActive(true);
                    }
                },
                onUpdate: () =>
                {   
                    if (!inPlace)
                    {
                        churnSpeed += Time.deltaTime * churnAccelerationFactor;
                        this.mainAnimator.SetFloat(Strings.AnimatorParameters.ChurnSpeed, Mathf.Clamp(value: churnSpeed, 0, 100));

                        // The animator raises IsInPlace when the swirl ends. From then on the
                        // pieces move under their own Update calls.
                        if (mainAnimator.GetBool(Strings.AnimatorParameters.IsInPlace))
                        {
                            this.transform.rotation = this.finalRotation;

                            // begin the fall of the pieces
                            foreach (StatuePiece piece in pieces)
                            {
                                Vector2 finalPosition = piece.finalPosition;

                                // make piece spin if the base object is rotated
                                Vector3 baseZRot = this.transform.rotation.eulerAngles;
                                Vector3 pieceZRot = piece.finalRotation.eulerAngles;
                                // Adds the statue's z rotation to each piece's target rotation, so
                                // the pieces land matching the rotated base.
                                pieceZRot.z += baseZRot.z;
                                piece.finalRotation.eulerAngles = pieceZRot;

                                // applies new tinted material associated to the area of the statue
                                Material tintMaterial = MonoBehaviour.Instantiate(Cycle.Instance.tintMaterial);
                                tintMaterial.mainTexture = piece.mainRenderer.material.mainTexture;
                                piece.mainRenderer.material = tintMaterial;

                                piece.shouldAssemble = true;
                            }

                            // Stops the animator so it no longer drives the transform set above.
                            this.mainAnimator.enabled = false;

                            inPlace = true;
                        }
                        
                    }
                    else
                    {
                        // Counted from zero each frame, so the switch to Activating happens only
                        // in a frame where every piece is Final.
                        assembledPiecesCount = 0;

                        for (int i = 0; i < pieces.Length; i++)
                        {
                            pieces[i].Update();

                            // Counts the pieces that are Final in this frame.
                            if (pieces[i].status == Status.Final)
                            {
                                assembledPiecesCount++;

                                if (assembledPiecesCount == pieces.Length)
                                    this.sm.CurrentState = State.Activating;
                            }
                        }
                    }
                },
                onExit: () =>
                {
                }
            );

            // waitFusion starts at 0, so the onEnter below makes it equal to the time Activating
            // was entered.
            float waitFusion = 0;
            bool deactivated = false;

            this.sm.AddState(
                label: State.Activating,
                onEnter: () =>
                {
                    // wait after the collision to create the final shape
                    waitFusion += Time.time;
                },
                onUpdate: () =>
                {
                    if (Time.time > waitFusion)
                    {
                        // In the first frame past the wait, the whole object replaces the pieces,
                        // glosses, bursts and shakes the room. Later frames wait for
                        // HasGlossedOver before ending in None.
                        if (!deactivated)
                        {
                            this.components.main.SetActive(true);
                            this.wholeAnimator.SetTrigger(Strings.AnimatorParameters.Gloss);

                            foreach (StatuePiece piece in this.pieces)
                                piece.transform.gameObject.SetActive(false);

                            deactivated = true;
                            Burst();
                            Cycle.Instance.Shake();
                        }
                        else
                        {
                            if (this.wholeAnimator.GetBool(Strings.AnimatorParameters.HasGlossedOver))
                                this.sm.CurrentState = State.None;
                        }
                    }
                },
                onExit: () =>
                {
                    // Leaving Activating is what marks the statue Final and starts the lasting
                    // glitter.
                    Glitter();
                    this.status = Status.Final;
                }
            );

            this.sm.CurrentState = State.None;
        }

        /// <summary>
        /// true lets the search include inactive objects, so a hidden effect is found, activated
        /// and played.
        /// </summary>
        private void Glitter()
        {
            ParticleSystem main = components.main.transform.Find("glitter").GetComponentInChildren<ParticleSystem>(true);
            main.gameObject.SetActive(true);
            main.Play();
        }

        /// <summary>
        /// Plays the burst effect and then its nested burstSmoke effect, activating each first.
        /// </summary>
        private void Burst()
        {
            ParticleSystem father = components.main.transform.Find("burst").GetComponentInChildren<ParticleSystem>(true);
            father.gameObject.SetActive(true);
            father.Play();
            ParticleSystem son = father.transform.Find("burstSmoke").GetComponentInChildren<ParticleSystem>(true);
            son.gameObject.SetActive(true);
            son.Play();
        }

        /// <summary>
        /// Per-statue colours. Cycle uses light for the background and dark for the vignette
        /// images.
        /// </summary>
        [Serializable]
        public struct ColorSettings
        {
            public Color light;
            public Color dark;
        }
        

    }
}
