using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs delayed actions for code that is not a MonoBehaviour (GameState, StorageController).
/// Without a host, the action waits on a shared runner object made on first use (and made again
/// if it was destroyed); actions that fall due in the same frame run in the order of their due
/// times, then of scheduling. With a host, the wait is a coroutine on the host, so destroying or
/// disabling the host drops the call. Delays are in game seconds.
/// </summary>
public class CoroutineRunner : MonoBehaviour
{
    private class Pending
    {
        public float Due;
        public long Order;
        public Action Action;
    }

    private static CoroutineRunner _instance;
    private static long _scheduled;

    private readonly List<Pending> _pending = new List<Pending>();

    private static CoroutineRunner Instance
    {
        get
        {
            if (_instance == null)
            {
                var runnerObject = new GameObject("CoroutineRunner");
                DontDestroyOnLoad(runnerObject);
                _instance = runnerObject.AddComponent<CoroutineRunner>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Calls action after delay seconds; disposing the returned handle first cancels the call.
    /// </summary>
    public static IDisposable Run(MonoBehaviour host, float delay, Action action)
    {
        if (host != null)
        {
            Coroutine coroutine = host.StartCoroutine(RunAfter(delay, action));
            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                if (host != null) host.StopCoroutine(coroutine);
            });
        }

        CoroutineRunner runner = Instance;
        var pending = new Pending { Due = UnityEngine.Time.time + delay, Order = _scheduled++, Action = action };
        runner._pending.Add(pending);
        return System.Reactive.Disposables.Disposable.Create(() => runner._pending.Remove(pending));
    }

    private static IEnumerator RunAfter(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    private void Update()
    {
        // Small tolerance, as for WaitForSeconds, so a delay of exactly N frames is not a frame late.
        float now = UnityEngine.Time.time + 1e-4f;
        List<Pending> due = _pending.FindAll(p => p.Due <= now);
        if (due.Count == 0) return;
        due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Order.CompareTo(b.Order));
        foreach (Pending pending in due)
        {
            // A cancelled entry, or one an earlier action cancelled, is skipped.
            if (!_pending.Remove(pending)) continue;
            try
            {
                pending.Action();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }
}
