/*
 * Turns its object off after its child particle systems finish. Each time it is enabled it waits
 * in real time for the longest main duration, so a changed time scale does not shorten or stretch
 * the wait.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class DirtDigEffect : MonoBehaviour
{
    private ParticleSystem[] _particleSystems;
    private float[] _durations;
    private float _maxDuration;

    private void Awake()
    {
        _particleSystems = GetComponentsInChildren<ParticleSystem>();
        _durations = _particleSystems.Select(p => p.main.duration).ToArray();
        _maxDuration = _durations.Max();
    }

    private void OnEnable()
    {
        StartCoroutine(DeactivateCoroutine(_maxDuration));
    }

    IEnumerator DeactivateCoroutine(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        gameObject.SetActive(false);
    }
}
