/*
 * Makes the shared game camera shake at this state's speed on state entry and saves the camera's
 * previous speed. When the shake ends, the shake flag is cleared and that saved speed is restored.
 */
using UnityEngine;

public class CameraShake : StateMachineBehaviour {
    private GameCamera c;
    private float storedSpeed;

    public float shakeSpeed = 150;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        c = GameReferences.Instance.camera;
        c.IsShaking = true;

        storedSpeed = c.shakeSpeed;
        c.shakeSpeed = shakeSpeed;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Ends the shake early if the object goes inactive or time is paused; exit then skips
        // restoring again.
        if (!animator.gameObject.activeInHierarchy || Mathf.Approximately(Time.timeScale, 0)) {
            EndShake();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (c.IsShaking) EndShake();
    }

    void EndShake() {
        c.IsShaking = false;
        c.shakeSpeed = storedSpeed;
    }
}
