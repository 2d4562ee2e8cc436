/*
 * Hides every child animator at start, then shows them one at a time. Start does the hiding and
 * launches OffsetTime, which waits startDelay seconds and then switches each animator back on with
 * a further delay seconds between them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OffsetAnimation : MonoBehaviour
{
    public Animator[] controllers;
    public float delay;
    public float startDelay;
    // Start is called before the first frame update
    void Start()
    {
        // Replaces any array set in the Inspector; GetComponentsInChildren skips children that are
        // already inactive, so those never take part.
        controllers = GetComponentsInChildren<Animator>();
        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i].enabled = false;
            controllers[i].gameObject.SetActive(false);
        }
        StartCoroutine(OffsetTime());
    }

    IEnumerator OffsetTime()
    {
        yield return new WaitForSeconds(startDelay);
        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i].enabled = true;
            controllers[i].gameObject.SetActive(true);
            // For example, startDelay 1 and delay 0.5 with three animators turn them on at 1, 1.5
            // and 2 seconds.
            yield return new WaitForSeconds(delay);
        }
    }
}
