// Stand-in for UniRx's frame driver: a helper MonoBehaviour, kept across scene loads, that feeds
// Observable.EveryUpdate and Observable.Timer from the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    // EveryUpdate (due == null) or Timer (due set); FrameTicker feeds each subscription.
    internal sealed class FrameSource : IObservable<long>
    {
        private readonly TimeSpan? due;

        public FrameSource(TimeSpan? due)
        {
            this.due = due;
        }

        public IDisposable Subscribe(IObserver<long> observer)
        {
            var sub = new Subscription(observer, due);
            FrameTicker.Add(sub);
            return sub;
        }
    }

    internal sealed class Subscription : IDisposable
    {
        private readonly IObserver<long> observer;
        private readonly TimeSpan? due;
        private readonly float start = Time.time;
        private long count;
        public readonly int Frame = Time.frameCount;  // fed from the frame after this one
        public bool Done;

        public Subscription(IObserver<long> observer, TimeSpan? due)
        {
            this.observer = observer;
            this.due = due;
        }

        public void Tick()
        {
            if (due == null)
            {
                observer.OnNext(count++);
            }
            else if (Time.time - start >= due.Value.TotalSeconds - 1e-4)
            {
                Done = true;
                observer.OnNext(0L);
                observer.OnCompleted();
            }
        }

        public void Dispose()
        {
            Done = true;
        }
    }

    internal sealed class FrameTicker : MonoBehaviour
    {
        private static FrameTicker instance;

        private readonly List<Subscription> subs = new List<Subscription>();

        public static void Add(Subscription sub)
        {
            if (instance == null)
            {
                var go = new GameObject("UniRx FrameTicker");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FrameTicker>();
            }
            instance.subs.Add(sub);
        }

        private void Update()
        {
            foreach (var sub in subs.ToArray())
            {
                if (sub.Done || sub.Frame >= Time.frameCount) continue;
                try
                {
                    sub.Tick();
                }
                catch (Exception e)
                {
                    // A subscriber that throws ends its subscription, as in Rx; the others go on.
                    sub.Done = true;
                    Debug.LogException(e);
                }
            }
            subs.RemoveAll(s => s.Done);
        }
    }
}
