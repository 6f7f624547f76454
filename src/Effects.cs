/*
 * Inspector-assigned effect prefabs and materials, plus a static helper that plays the dig effect
 * at a position.
 */
using UnityEngine;

public class Effects : MonoBehaviour
{
    public GameObject fallDeathDust;
    public GameObject drowsyStars;
    public GameObject rumbleCloud;
    public GameObject rumbleCloudDestroy;
    public GameObject thorsDestruct;
    public GameObject playerFireDeath;
    [Space]
    public GameObject boulderModel;
    [Space]
    public Material materialLerpFrom;
    public Material materialLerpTo;

    public static void Dig(Vector3 pos, bool playAudio = true)
    {
        if (playAudio)
        {
            GameAudio.Instance.PlayDigSound();
        }

        // The cast to Vector2 drops the z component, and the instance comes from the player
        // controller's shared pool.
        var dig = PlayerController.digEffectPool.GetInstance((Vector2)pos);
    }
}
