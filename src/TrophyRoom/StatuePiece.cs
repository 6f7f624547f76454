using Gamelogic.Extensions;
using UnityEngine;

namespace TrophyRoom
{
	[System.Serializable]
	public class StatuePiece
	{
		internal Status status;
		internal Transform transform;
		public ObjectComponents components;
		public Vector2 startingPosition;        // the starting position in parent space
		internal Vector2 finalPosition;         // the ending position
		[Tooltip ("Local - relative to the parent!")]
		public float axisRotation;
		internal Quaternion finalRotation;
		internal Quaternion startingRotation;
		private float startingDistance;
		internal Vector3 defaultScale;

		internal Color startTint = new Color (0, 0, 0, 0);
		internal Color finalTint = new Color (1, 1, 1, 0);

		internal Renderer mainRenderer;
		private Animator mainAnimator;
		internal float triggerTime = 0;
		internal bool isLightingUp = false;
		internal bool shouldGloss = false;
		internal bool shouldActivate;
		internal bool shouldAssemble;

		private StateMachine<State> sm;

		/// <summary>
		/// The piece's place in the prefab is where it ends up; it starts at startingPosition, turned
		/// by axisRotation. Pieces not yet lit up share one dark-tinted copy of the material per
		/// statue, made by the first of them.
		/// </summary>
		internal void Setup (Transform initialPosition, Status status, ref Material material)
		{
			transform = initialPosition;
			this.status = status;
			components = new ObjectComponents (transform);
			mainRenderer = components.main.GetComponent<Renderer> ();
			mainAnimator = components.main.GetComponent<Animator> ();
			defaultScale = transform.localScale;

			finalPosition = transform.localPosition;
			finalRotation = transform.localRotation;
			transform.localPosition = startingPosition;
			transform.localRotation = Quaternion.Euler (0, 0, axisRotation);
			startingRotation = transform.rotation;

			if (status != Status.Initialized)
			{
				if (material == null)
				{
					material = UnityEngine.Object.Instantiate (mainRenderer.material);
					material.SetColor ("_TintColor", startTint);
				}

				mainRenderer.material = material;
			}

			SetupStateMachine ();
		}

		public void Update ()
		{
			sm.Update ();
		}

		public bool HasLitUp
		{
			get
			{
				return mainAnimator.GetBool (Strings.AnimatorParameters.HasLitUp);
			}
		}

		public bool CanChurn
		{
			get
			{
				// && binds tighter than ||. A piece can churn when it has a transform but no state
				// machine yet, or when it is not assembling.
				return transform != null && sm == null || sm != null && sm.CurrentState != State.Assembling;
			}
		}

		internal void SetupStateMachine ()
		{
			sm = new StateMachine<State> ();
			// The lambdas capture this counter and nothing resets it, so the trigger delay is
			// measured from the first Activating update only.
			float timeElapsed = 0f;
			sm.AddState (
				State.Activating,
				() =>
				{
					// The material is copied before the tint is animated, so other renderers
					// sharing the material keep their colour.
					mainRenderer.material = UnityEngine.Object.Instantiate (mainRenderer.material);
				},
				() =>
				{
					// The light-up waits until triggerTime seconds have elapsed. Glossing can only
					// start after the light-up has been triggered and shouldGloss is set.
					if (triggerTime < timeElapsed)
					{
						if (!isLightingUp)
						{
							mainAnimator.SetTrigger (Strings.AnimatorParameters.LightUp);
							isLightingUp = true;
						}
						else if (shouldGloss)
						{
							sm.CurrentState = State.Glossing;
						}
					}

					timeElapsed += Time.deltaTime;
				},
				() =>
				{
				}
				);

			const float minSpeed = 5500f;
			const float maxSpeed = 6000f;
			sm.AddState (
				State.Glossing,
				() =>
				{
					mainAnimator.SetTrigger (Strings.AnimatorParameters.Gloss);
				},
				() =>
				{
					if (mainAnimator.GetBool (Strings.AnimatorParameters.HasGlossedOver))
					{
						// Initialized is what lets the None state move on to Assembling.
						status = Status.Initialized;
						sm.CurrentState = State.None;
					}
				},
				() =>
				{

				}
				);

			sm.AddState (
				State.Assembling,
				() =>
				{
					// this is to get the actual position of the statue piece relative to the parent
					// we only do this here, because the parent is not in its final state at the start of the game
					// as a result the final position would be wrong at the start
					finalPosition = transform.parent.TransformPoint (finalPosition);
					startingDistance = Vector2.Distance (transform.position, finalPosition);
				},
				() =>
				{
					float distance = Vector2.Distance (transform.position, finalPosition);
					// Speed scales with the remaining distance but is clamped to 5500..6000 units
					// per second, so the slowdown is slight: halfway there 6000 * 0.5 = 3000 is
					// raised to 5500.
					float factor = Mathf.Clamp (maxSpeed * (distance / startingDistance), minSpeed, maxSpeed);
					transform.position = Vector3.MoveTowards (transform.position, finalPosition, Time.deltaTime * factor);

					// this if-else.if is here to close the distance between two floats 
					// that are not WOW! perfect equal 
					if (transform.position.IsApproximatelyEqual (finalPosition, 0.01f))
					{
						sm.CurrentState = State.None;
					}
					else
					{
						// This is 1 at the start and 0 on arrival, so the lerps run from the
						// starting rotation and tint towards the final ones as the piece closes
						// in.
						float factor2 = Mathf.Clamp01 (distance / startingDistance);
						transform.rotation = Quaternion.Lerp (finalRotation, startingRotation, factor2);
						mainRenderer.material.SetColor ("_TintColor", Color.Lerp (finalTint, startTint, factor2));
					}
				},
				() =>
				{
					// Leaving Assembling always marks the piece Final, so the None state never
					// starts it again.
					status = Status.Final;
				}
				);

			sm.AddState (
				State.None,
				() =>
				{

				},
				() =>
				{
					// None is the idle hub. A piece goes Pending to Activating, then Initialized
					// to Assembling, each only when its flag is set.
					if (status == Status.Pending && shouldActivate)
					{
						sm.CurrentState = State.Activating;
					}
					else if (status == Status.Initialized && shouldAssemble)
					{
						sm.CurrentState = State.Assembling;
					}
				},
				() =>
				{

				});

			// This enters the hub state, so nothing plays until a status and flag allow it.
			sm.CurrentState = State.None;
		}


	}
}
