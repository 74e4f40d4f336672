/*
 * Exercises HOTween sequences. Awake queues a relative move of the transform by 100 units on x
 * over half a second. A self-restarting coroutine then runs once per second: it replaces a
 * finished sequence, appends another such move and plays it.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class HotweenTest : MonoBehaviour
{
    public Sequence Sequence;

    public void Awake()
    {
        Sequence = new Sequence();

        Sequence.Append(HOTween.To(transform, 0.5f, "position", new Vector3(100, 0,0), true));
        StartCoroutine(TestCor());
    }

    public IEnumerator TestCor()
    {
        yield return new WaitForSeconds(1);

        if (Sequence.isComplete)
        {
            Sequence = new Sequence();
        }

        Sequence.Append(HOTween.To(transform, 0.5f, "position", new Vector3(100, 0, 0), true));
        Sequence.Play();
        Sequence.Play();
        Sequence.Play();
        Sequence.Play();

        StartCoroutine(TestCor());
    }
}
