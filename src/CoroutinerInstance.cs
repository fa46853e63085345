/*
 * Hosts coroutines: ProcessWork runs the given enumerator as a nested coroutine that finishes when
 * the inner one does, and quitting stops them.
 */
using System.Collections;
using UnityEngine;

public class CoroutinerInstance : MonoBehaviour
{
    public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }

    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        yield return StartCoroutine(iterationResult);
    }


    void OnApplicationQuit()
    {

        this.StopAllCoroutines();
    }
}
