/*
 * Fades the player's skinned model toward a second material when this stun effect appears, and
 * fades it back once the base class flags the stun's end. Each fade is a coroutine that blends
 * every sprite-state renderer over destroyDelay seconds and then sets the target material
 * outright; it does nothing in level-creation mode.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MagicEffectOnPlayer : StunObjectOnPlayer
{
    [Header("Lerp")]
    public Material playerMaterial;
    public Material lerpToMaterial;

    internal override void Start()
    {
        base.Start();

        StartCoroutine(LerpMaterials(playerMaterial, lerpToMaterial));
    }

    internal override void Update()
    {
        base.Update();

        if (isEnding)
        {
            // Cleared at once so the reverse fade starts only on the first frame after the base
            // class sets the flag.
            isEnding = false;

            StartCoroutine(LerpMaterials(lerpToMaterial, playerMaterial));
        }
    }

    private IEnumerator LerpMaterials(Material from, Material to)
    {
        if (LevelCreator.isCreating)
        {
            yield break;
        }

        float elapsed = 0f;
        float endTime = Time.time + destroyDelay;

        var animators = Player.instance.mainAnimator.transform.GetComponent<ModelSprites>().spriteStates;
        var smr = new List<SkinnedMeshRenderer>();
        foreach (var animator in animators)
        {
            smr.Add(animator.GetComponent<SkinnedMeshRenderer>());
        }

        while (Time.time < endTime)
        {
            elapsed += Time.deltaTime;
            // Fraction of the fade done; for example, destroyDelay 2 with 0.5 s elapsed gives
            // 0.25.
            float t = elapsed / destroyDelay;
            foreach (SkinnedMeshRenderer renderer in smr)
            {
                renderer.material.Lerp(from, to, t);
            }

            yield return new WaitForEndOfFrame();
        }

        foreach (SkinnedMeshRenderer renderer in smr)
        {
            renderer.material = to;
        }
    }
}
