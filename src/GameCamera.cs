/*
 * Keeps an orthographic camera on the player, moving it only vertically. The x position stays at
 * 2.5 plus any shake offset, and y is the player's height plus yOffset, clamped to the range minY
 * to maxY. LateUpdate eases toward that target, but only once ScrollingFinished is true and no
 * teleport is running. On a level's first play, outside the level creator and for levels other
 * than 1 to 3, Start runs ScrollThroughLevel first. Setting IsTeleporting to true starts
 * LerpToPosition, which clears the flag again when it arrives.
 */
using System.Collections;
using UnityEngine;

public class GameCamera : MonoBehaviour {
  Camera cam;
  internal Transform player;
  float yOffset;
  internal float minY, maxY;

  internal bool ScrollingInterrupted;
  bool _teleporting = false;
  bool _reachedTheTop = false;

  int _currentLevel;

  #region Shaking
  public Vector2 maxShakeAmplitude;
  public float shakeSpeed;

  Vector2 currentShakeAmplitude;
  Vector2 targetShakeAmplitude;
  #endregion

  bool _shaking = false;

  public ObservedValue<bool> ScrollingFinished = new ObservedValue<bool>(false);

  public bool IsTeleporting {
    get => _teleporting;
    set {
      _teleporting = value;

      if (value) {
        StartCoroutine(LerpToPosition(player.position));
      }
    }
  }

  void Start() {
    cam = GetComponent<Camera>();

    player = Player.instance.transform;

    IsTeleporting = false;
    IsShaking = false;
    // With an orthographic size of 5 this is -1, so the camera centres one unit below the player.
    yOffset = -cam.orthographicSize / 5;
    // The view's bottom edge is minY minus the orthographic size, so at the lowest camera position
    // it sits 0.75 below the deepest ground or player altitude.
    minY = Level.Instance.model.DeepestGroundOrPlayerAltitude + cam.orthographicSize - 0.75f;
    maxY = Level.Instance.model.Height - 3f;

    _currentLevel = ApplicationManager.Instance.selectedLevelIndex;

    transform.position = new Vector3(2.5f, 1000, -10);
    // A lerp intensity of 1 returns the target itself, so the far-off y of 1000 set just above is
    // replaced at once by the clamped player position.
    SetPosition(player.position, 1);

    if (ApplicationManager.TimesPlayedThisLevel == 1 && !LevelCreator.isCreating && _currentLevel != 1 && _currentLevel != 2 && _currentLevel != 3) {
      StartCoroutine(ScrollThroughLevel());
    } else {
      ScrollingFinished.Value = true;
    }
  }

  public void LateUpdate() {
    if (player != null && ScrollingFinished.Value && !IsTeleporting) {
      SetPosition(player.position, 1.5f * Time.deltaTime);
    }

    if (IsShaking) {
      // Each axis moves toward its target at shakeSpeed, and reaching the target flips its sign:
      // with a maximum of 0.2, the x offset runs 0, 0.2, -0.2, 0.2 and so on.
      currentShakeAmplitude.x = Mathf.MoveTowards(currentShakeAmplitude.x, targetShakeAmplitude.x, shakeSpeed * Time.deltaTime);
      currentShakeAmplitude.y = Mathf.MoveTowards(currentShakeAmplitude.y, targetShakeAmplitude.y, shakeSpeed * Time.deltaTime);

      if (currentShakeAmplitude.x == targetShakeAmplitude.x) {
        targetShakeAmplitude.x = -targetShakeAmplitude.x;
      }
      if (currentShakeAmplitude.y == targetShakeAmplitude.y) {
        targetShakeAmplitude.y = -targetShakeAmplitude.y;
      }
    }
  }

  public bool IsShaking {
    get => _shaking;
    set {
      _shaking = value;
      // Turning shaking on or off both reset the swing, so turning it off leaves a zero offset in
      // SetPosition rather than a frozen one.
      targetShakeAmplitude = maxShakeAmplitude;
      currentShakeAmplitude = Vector2.zero;
    }
  }

  public void SetPosition(Vector2 target, float lerpIntensity) {
    Vector3 pos = Vector3.Lerp(transform.position,
      new Vector3(2.5f + currentShakeAmplitude.x,
      Mathf.Clamp(target.y + yOffset + currentShakeAmplitude.y, minY, maxY),
      -150), lerpIntensity);

    transform.position = pos;
  }

  internal bool ScrollingCanBeInterrupted => maxY > 9 && !_reachedTheTop && !ScrollingFinished.Value && !UIManager.Instance.isFadingIn;
  internal bool waitingToFadeIn, fadedInFromScrollInterruption = false;

  public IEnumerator ScrollThroughLevel() {
    transform.position = new Vector3(transform.position.x, minY, transform.position.z);
    yield return new WaitForSecondsRealtime(.4f);
    while (transform.position.y < maxY) {
      // Interruption is a handshake: this asks the UI to fade out once, and scrolling continues
      // until fadedInFromScrollInterruption becomes true, which snaps the camera to the player and
      // ends the loop.
      if (ApplicationManager.ScrollingInterrupted && !waitingToFadeIn) {
        waitingToFadeIn = true;
        UIManager.Instance.FadeOutOnScrollInterrupted();
      } else if (fadedInFromScrollInterruption) {
        var pos = transform.position;
        pos.y = Mathf.Clamp(player.position.y + yOffset, minY, maxY);
        transform.position = pos;
        waitingToFadeIn = false;
        break;
      }
      transform.position = new Vector3(transform.position.x,
        Mathf.Clamp(transform.position.y + 4f * Time.unscaledDeltaTime, minY, maxY),
        transform.position.z);
      yield return null;
    }
    _reachedTheTop = true;
    if (!fadedInFromScrollInterruption) {
      while (!transform.position.y.IsApproximatelyEqual(Mathf.Clamp(player.position.y + yOffset, minY, maxY), 0.8f)) {
        SetPosition(player.position, 2.5f * Time.unscaledDeltaTime);
        yield return null;
      }
    } else {
      fadedInFromScrollInterruption = false;
    }
    ScrollingFinished.Value = true;
  }

  public IEnumerator LerpToPosition(Vector2 targetPosition) {
    // Unscaled time lets this approach advance even when Time.timeScale is zero; it stops once
    // within 1.5 units of the clamped target.
    while (!transform.position.y.IsApproximatelyEqual(Mathf.Clamp(targetPosition.y + yOffset, minY, maxY), 1.5f)) {
      SetPosition(targetPosition, 2.5f * Time.unscaledDeltaTime);
      yield return null;
    }

    if (GameManager.IsPaused) {
      GameManager.IsPaused = false;
    }
    if (IsTeleporting) {
      IsTeleporting = false;
    }
    GameAudio.Instance.PlayTeleportExit();
  }
}
