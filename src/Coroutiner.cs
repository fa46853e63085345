/*
 * Gives plain classes a static way to run coroutines on a GameObject named Coroutiner, created on
 * first use and then reused. StartCoroutineReturnInstance creates a separate host on every call,
 * and Clear stops only the shared host's coroutines.
 */
using System.Collections;
using UnityEngine;

public class Coroutiner
{
    static CoroutinerInstance _instance;

    static CoroutinerInstance Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("Coroutiner");
                _instance = go.AddComponent<CoroutinerInstance>();
            }

            return _instance;
        }
    }

    public static Coroutine StartCoroutine(IEnumerator iterationResult)
    {
        return Instance.StartCoroutine(iterationResult);
    }

    public static CoroutinerInstance StartCoroutineReturnInstance(IEnumerator iterationResult)
    {
        Debug.Log("StartCoroutineReturnInstance");
        var go = new GameObject("Coroutiner");
        var coroutinerInstance = go.AddComponent<CoroutinerInstance>();
        coroutinerInstance.ProcessWork(iterationResult);

        return coroutinerInstance;
    }

    public static void Clear()
    {
        Instance.StopAllCoroutines();
    }
}
