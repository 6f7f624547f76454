/*
 * Drives a homing firework rocket through three states: a straight upward launch slowed by
 * gravity, a flight that steers toward the player, and an explosion that ends the game as a loss.
 * Each FixedUpdate runs the current state's update first, then integrates position and gravity, so
 * a state's velocity change applies in the same step.
 */
using Gamelogic.Extensions;
using UnityEngine;

public class FireworksRocket : MonoBehaviour
{
    public float startSpeed;
    public float rotationSpeed;
    public float acceleration;
    public GameObject explosion;
    public Vector3 gravity;

    private Vector3 velocity = Vector3.zero;
    private StateMachine<State> sMachine = new StateMachine<State>();
    
    enum State
    {
        Launching, Flying, Exploding
    }

    private void Start()
    {
        SetUpStateMachines();
    }

    private void FixedUpdate()
    {
        sMachine.Update();

        transform.position += velocity * Time.deltaTime;

        velocity += gravity * Time.deltaTime;
    }

    private void SetUpStateMachines()
    {
        sMachine.AddState(State.Launching,
            () =>
            {
                GameAudio.Instance.PlayRocket3Launch();
                // Launch speed is fixed at 10 units upward. With downward gravity the speed falls
                // until it drops under 2, which switches the rocket to Flying.
                velocity = new Vector3(0, 10f);
            },
            () =>
            {
                // go Flying state when we reach the peak of the launch trajectory
                if (velocity.magnitude < 2f)
                {
                    sMachine.CurrentState = State.Flying;
                }
            });

        sMachine.AddState(State.Flying,
            () =>
            {
                GameAudio.Instance.PlayRocket3Fall();
            },
            () =>
            {
                // The Vector2 conversion drops the z difference, so steering and the 1-unit
                // explosion range work in the XY plane.
                Vector2 directionToTarget = Player.instance.transform.position - transform.position;

                // weaken rocket boost when pointing away from the player
                var dot = (180 - Vector3.Angle(velocity, directionToTarget)) / 180;

                // dot is 1 when velocity points at the player and 0 when it points straight away,
                // so an angle of 90 degrees gives half the boost. transform.up still holds the
                // previous step's heading here.
                velocity += transform.up * acceleration * dot * Time.deltaTime;

                // rotate
                velocity = Vector3.RotateTowards(velocity, directionToTarget, rotationSpeed * Time.deltaTime, 0f);

                // rotate the sprite and possibly particle effects
                transform.up = velocity;

                // check for explosion
                if (directionToTarget.magnitude < 1f)
                {
                    sMachine.CurrentState = State.Exploding;
                }
            });

        // Both Exploding callbacks capture endTime, so the update compares against the value the
        // enter action set. The game finishes 1.5 seconds after impact.
        float endTime = 0f;
        sMachine.AddState(State.Exploding,
            () =>
            {
                GameAudio.Instance.PlayRocket3Explode();
                // remove sprite
                GetComponentInChildren<SpriteRenderer>().gameObject.SetActive(false);

                explosion.transform.position = transform.position;
                explosion.SetActive(true);

                // game over
                Player.instance.FireworksHitByRocket();
                GameReferences.Instance.camera.IsShaking = false;
                endTime = Time.time + 1.5f;
            },
            () =>
            {
                if (Time.time > endTime)
                {
                    gameObject.SetActive(false);
                    GameManager.instance.FinishGame(false);
                }
            });

        sMachine.CurrentState = State.Launching;
    }
}
