/*
 * Wraps a delegate as a ThreadBase whose Do runs it once, passing the thread itself, and returns
 * null. The one-argument constructor starts the thread immediately.
 */
namespace UnityThreading
{
	using System;
	using System.Collections;

	public sealed class ActionThread : ThreadBase
	{
		private Action<ActionThread> action;

		public ActionThread(Action<ActionThread> action)
			: this(action, true)
		{
		}

		public ActionThread(Action<ActionThread> action, bool autoStartThread)
			: base("ActionThread", Dispatcher.Current, false)
		{
			this.action = action;
			if (autoStartThread)
			{
				this.Start();
			}
		}

		protected override IEnumerator Do()
		{
			action(this);
			return null;
		}
	}
}
