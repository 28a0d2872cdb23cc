// Stand-in for UniRx's Unity bridge (UnityEngineBridge/, left out of the build): AddTo(GameObject)
// and a scheduler that runs due work on the engine's frame loop in game time. Not UniRx's code.
using System;
using UnityEngine;

namespace UniRx {

	public static partial class DisposableExtensions {
		/// <summary>Disposes when the object is destroyed, a scene change included.</summary>
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable {
			if (gameObject == null) {
				disposable.Dispose();
				return disposable;
			}
			var holder = gameObject.GetComponent<DisposeOnDestroy>() ?? gameObject.AddComponent<DisposeOnDestroy>();
			holder.disposables.Add(disposable);
			return disposable;
		}
	}

	public class DisposeOnDestroy : MonoBehaviour {
		internal readonly CompositeDisposable disposables = new CompositeDisposable();
		void OnDestroy() { disposables.Dispose(); }
	}

	/// <summary>Set as Scheduler.DefaultSchedulers.TimeBasedOperations before the first scene.</summary>
	public class FrameScheduler : IScheduler, ISchedulerPeriodic {
		public DateTimeOffset Now { get { return DateTimeOffset.UnixEpoch.AddSeconds(Time.time); } }
		public IDisposable Schedule(Action action) { return Schedule(TimeSpan.Zero, action); }
		public IDisposable Schedule(TimeSpan dueTime, Action action) { return Engine.Schedule((float)dueTime.TotalSeconds, 0f, action); }
		public IDisposable SchedulePeriodic(TimeSpan period, Action action) { return Engine.Schedule((float)period.TotalSeconds, (float)period.TotalSeconds, action); }
	}
}
