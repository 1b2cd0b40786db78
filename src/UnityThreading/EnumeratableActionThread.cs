/*
 * Wraps a function as a ThreadBase whose Do returns the enumerator that the function builds for
 * this thread. The one-argument constructor starts the thread at once, while the two-argument form
 * lets the caller delay Start.
 */
namespace UnityThreading
{
	using System;
	using System.Collections;

	public sealed class EnumeratableActionThread : ThreadBase
	{
		private Func<ThreadBase, IEnumerator> enumeratableAction;

		public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction)
			: this(enumeratableAction, true)
		{
		}

		public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction, bool autoStartThread)
			: base("EnumeratableActionThread", Dispatcher.Current, false)
		{
			this.enumeratableAction = enumeratableAction;
			if (autoStartThread)
			{
				this.Start();
			}
		}

		protected override IEnumerator Do()
		{
			return enumeratableAction(this);
		}
	}
}
