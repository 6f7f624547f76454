/*
 * While enabled, sets a random blinkType on the animator after each wait, but only when the
 * animator's canBlink bool is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomBlink : MonoBehaviour {
    private Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    IEnumerator Blink()
    {
        // Integer Random.Range excludes its upper bound: the first wait is 0 to 3 seconds,
        // blinkType is 0 to 2, and later waits are 2 or 3 seconds.
        yield return new WaitForSeconds(Random.Range(0, 4));
        while (true)
        {
            if(animator.GetBool("canBlink"))
                animator.SetInteger("blinkType",Random.Range(0,3));
            yield return new WaitForSeconds(Random.Range(2, 4));
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void OnEnable()
    {
        StartCoroutine("Blink");
    }

}
