// Stand-in for UniRx (Reactive Extensions for Unity): the factories and operators that the game's
// scripts call. EveryUpdate and Timer run on the engine's frame loop (see FrameTicker); the operators
// hand on to System.Reactive.
using System;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Emits once a frame (0, 1, 2, ...), from the frame after it is subscribed.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return new FrameSource(null);
        }

        /// <summary>Emits 0 once when dueTime of game time has passed since it was subscribed, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new FrameSource(dueTime);
        }

        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.FirstAsync(source, predicate);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.Where(source, predicate);
        }

        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector)
        {
            return Rx.Select(source, selector);
        }

        public static IObservable<R> SelectMany<T, R>(this IObservable<T> source, Func<T, IObservable<R>> selector)
        {
            return Rx.SelectMany(source, selector);
        }

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
        {
            return Rx.TakeUntil(source, other);
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return Rx.Take(source, count);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }
    }
}
