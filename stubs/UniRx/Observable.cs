// Stands in for UniRx's Observable operators that the game uses (Timeout, OnErrorRetry, Subscribe), handing
// on to System.Reactive. What reaches the game's callbacks runs on the engine's frame loop (Engine.Post),
// and nothing of a run that an Engine.Reset ended.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx {
	public static class Observable {
		public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime) {
			return Rx.Timeout(source, dueTime);
		}

		// On each error: onError runs, then the source is subscribed again after delay, retryCount
		// subscriptions in all; the last error goes on.
		public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount, TimeSpan delay)
			where TException : Exception {
			return Rx.Defer(() => {
				int count = 0, run = Engine.Generation;
				IObservable<T> self = null;
				self = Rx.Catch(source, (TException ex) => {
					Engine.Post(() => { if (run == Engine.Generation) onError(ex); });
					return ++count < retryCount ? Rx.DelaySubscription(self, delay) : Rx.Throw<T>(ex);
				});
				return self;
			});
		}
	}

	public static class ObservableExtensions {
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) {
			int run = Engine.Generation;
			return System.ObservableExtensions.Subscribe(source,
				x => Engine.Post(() => { if (run == Engine.Generation) onNext(x); }),
				ex => Engine.Post(() => { if (run == Engine.Generation) onError(ex); }));
		}
	}
}
