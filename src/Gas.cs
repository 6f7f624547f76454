/*
 * Gas area that blocks nearby teleports and poisons players. On start it finds teleports on the
 * parent trap's row within its left and right ranges, deactivates them and keeps them in a list.
 * While active, a Player entering the area is poisoned. ShutDown disables the collider,
 * reactivates the listed teleports, then fades the particles and hiss before destroying the
 * object.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Gas : MonoBehaviour, IAreaEffect, IDisablable
{
    AudioSource _audioSource;

    GasTrapGround parentTrap;
    List<Teleport> teleportsInRange = new List<Teleport>();

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        parentTrap = GetComponentInParent<GasTrapGround>();
        Teleport[] allTeleports = GameObject.FindObjectsOfType<Teleport>();
        foreach (var t in allTeleports)
        {
            Coordinates tpPos = new Coordinates(t.transform.position);
            // Only teleports on exactly the same row as the parent trap are considered.
            if (tpPos.y == parentTrap.Location.y)
            {
                if (tpPos.x < parentTrap.Location.x)
                {
                    // The left edge is excluded: with Location.x 5 and leftRange 3, teleports at x
                    // 3 and 4 qualify but x 2 does not.
                    if (tpPos.x > parentTrap.Location.x - parentTrap.leftRange)
                    {
                        t.IsActive = false;
                        t.isInGasRange = true;
                        if (!teleportsInRange.Contains(t))
                            teleportsInRange.Add(t);
                    }
                }
                if (tpPos.x > parentTrap.Location.x)
                {
                    // The right edge is included: with Location.x 5 and rightRange 2, teleports at
                    // x 6 and 7 qualify.
                    if (tpPos.x <= parentTrap.rightRange + parentTrap.Location.x)
                    {
                        t.IsActive = false;
                        if (!teleportsInRange.Contains(t))
                            teleportsInRange.Add(t);
                    }
                }
            }
        }
    }

    public void OnAreaEnter(Character c)
    {
        if (c is Player)
            (c as Player).Poisoned(0.25f);
    }
    public void OnAreaExit(Character c) { }

    public void ShutDown()
    {
        GetComponent<Collider2D>().enabled = false;
        StartCoroutine(ShutDownCoroutine());
        foreach (var teleport in teleportsInRange)
        {
            teleport.IsActive = true;
        }
    }

    IEnumerator ShutDownCoroutine()
    {
        Coroutine audioCR = StartCoroutine(GameAudio.Instance.StopHiss(_audioSource));

        ParticleSystem[] syss = GetComponentsInChildren<ParticleSystem>();
        float alpha = 1;
        // One gradient, taken from the first particle system, is reused for every child system.
        Gradient grad = syss[0].colorOverLifetime.color.gradient;
        grad.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0) };

        while (alpha > 0)
        {
            // Fading at 2 per second takes alpha from 1 to 0 in about half a second.
            alpha = Mathf.MoveTowards(alpha, 0, 2 * Time.deltaTime);
            grad.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0) };
            foreach (var sys in syss)
            {
                var col = sys.colorOverLifetime;
                col.color = grad;
            }
            yield return new WaitForEndOfFrame();
        }

        // Destruction waits for the hiss to finish stopping, since the audio source lives on this
        // object.
        yield return audioCR;
        Destroy(gameObject);
    }
}
