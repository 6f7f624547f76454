/*
 * Shows a floating "+N" score popup and adds the same amount to the level score. Initialize looks
 * up the settings for the given type, styles the text, adds the points and records the starting
 * colour and position. It then starts a coroutine that lifts and fades the text, hides the object
 * and restores those starting values so the popup can be shown again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using TMPro;

public class PlayTimeScore : MonoBehaviour
{
    public enum Types
    {
        None,
        Dig,
        Coin,
        Trap,
        Enemy,
        BonusPickup,
        Chest,
        CoinBag
    }

    [System.Serializable]
    public struct ScoreSettings
    {
        public Types type;
        public int score;
        public TMP_ColorGradient gradient;
    }

    public List<ScoreSettings> scoreSettings;

    private Color _initialColor;
    private Vector2 _initialPosition;

    public void Initialize(Types type, int bonus)
    {
        // First throws if no entry has this type, so every type passed in needs a settings entry.
        var ss = scoreSettings.First(s => s.type == type);
        var text = GetComponentInChildren<TextMeshPro>();
        text.colorGradientPreset = ss.gradient;
        // The shown number includes the bonus, and the same total is added to the level score
        // below.
        text.text = $"+{ss.score + bonus}";

        switch (type)
        {
            case Types.Dig:
                text.fontSize = 4f;
                break;
            case Types.Chest:
                text.fontSize = 5.2f;
                break;
            default:
                text.fontSize = 4.8f;
                break;
        }

        Level.Instance.score.Value += ss.score + bonus;

        _initialColor = text.color;
        _initialPosition = transform.position;

        StartCoroutine(PlaytimeScoreAnimation(text, transform.position));
    }

    private IEnumerator PlaytimeScoreAnimation(TextMeshPro tm, Vector3 pos)
    {
        float alpha = tm.color.a;
        while (alpha > 0)
        {
            transform.position = new Vector2(transform.position.x, transform.position.y + Time.unscaledDeltaTime);
            // Alpha drops 0.02 per frame, so text that starts fully opaque is gone after 50
            // frames. The rise uses unscaled time, about one unit per real second, whatever the
            // time scale.
            alpha -= 0.02f;
            var col = tm.color;
            col.a = alpha;
            tm.color = col;

            yield return new WaitForEndOfFrame();
        }

        gameObject.SetActive(false);
        tm.color = _initialColor;
        transform.position = _initialPosition;
    }

}
