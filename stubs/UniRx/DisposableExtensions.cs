// Stand-in for UniRx's AddTo: ties a subscription to a component's GameObject, which disposes it
// when it is destroyed (a helper component's OnDestroy, on the engine stand-in's life cycle).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            var trigger = gameObjectComponent.GetComponent<DestroyTrigger>();
            if (trigger == null) trigger = gameObjectComponent.gameObject.AddComponent<DestroyTrigger>();
            trigger.disposables.Add(disposable);
            return disposable;
        }
    }

    internal sealed class DestroyTrigger : MonoBehaviour
    {
        internal readonly List<IDisposable> disposables = new List<IDisposable>();

        private void OnDestroy()
        {
            foreach (var d in disposables) d.Dispose();
        }
    }
}
