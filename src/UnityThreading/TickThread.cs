/*
 * Runs an action repeatedly on a ThreadBase, waiting up to tickLengthInMilliseconds between calls
 * and stopping once exitEvent is signalled. The InterWaitOne extensions call WaitOne with
 * exitContext set to false.
 */
namespace UnityThreading
{
	using System;
	using System.Collections;
	using System.Threading;

	public sealed class TickThread : ThreadBase
	{
		private Action action;
		private int tickLengthInMilliseconds;
		private ManualResetEvent tickEvent = new ManualResetEvent(false);

		public TickThread(Action action, int tickLengthInMilliseconds)
			: this(action, tickLengthInMilliseconds, true)
		{
		}

		public TickThread(Action action, int tickLengthInMilliseconds, bool autoStartThread)
			: base("TickThread", Dispatcher.CurrentNoThrow, false)
		{
			this.tickLengthInMilliseconds = tickLengthInMilliseconds;
			this.action = action;
			if (autoStartThread)
			{
				this.Start();
			}
		}

		protected override IEnumerator Do()
		{
			while (!exitEvent.InterWaitOne(0))
			{
				action();
				// WaitAny returns 0 when exitEvent is set, which ends Do at once. A timeout or a
				// tickEvent signal loops to the next call. For example, with 100 ms the action
				// runs about every 100 ms plus its own run time.
				int handle = WaitHandle.WaitAny(new WaitHandle[] { exitEvent, tickEvent }, tickLengthInMilliseconds);
				if (handle == 0)
				{
					return null;
				}
			}

			return null;
		}
	}

	public static class WaitOneExtension
	{
		public static bool InterWaitOne(this ManualResetEvent that, int ms)
		{
			return that.WaitOne(ms, false);
		}

		public static bool InterWaitOne(this ManualResetEvent that, TimeSpan duration)
		{
			return that.WaitOne(duration, false);
		}
	}
}
