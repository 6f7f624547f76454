/*
 * After each enable, waits a random time between min and max, then fires a random trigger from
 * triggers and repeats, until Stop or disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomIntervalAnimation : MonoBehaviour
{
    [System.Serializable]
    public struct RandomAnimationItem
    {
        public string name;
        public bool setLayer;
        public int layer;
    }

    public string[] triggers;

    [Header("Intervals")]
    public float min;
    public float max;

    internal bool isInHeadTurn;

    private Coroutine anim;

    void OnEnable()
    {
        anim = StartCoroutine(RandomIntervalTrigger());
    }

    IEnumerator RandomIntervalTrigger()
    {
        // Float Random.Range includes both min and max.
        yield return new WaitForSeconds(Random.Range(min, max));
        while (true)
        {
            // The integer range excludes triggers.Length, so the index is valid. An empty array
            // gives index 0 and throws.
            GetComponent<Animator>().SetTrigger(triggers[Random.Range(0, triggers.Length)]);
            yield return new WaitForSeconds(Random.Range(min, max));
        }
    }

    internal void Stop()
    {
        // Stops only the coroutine started by the last OnEnable, using the stored handle.
        StopCoroutine(anim);
        anim = null;
    }
}
