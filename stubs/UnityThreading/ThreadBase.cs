// Stands in for the rest of the Unity Thread Helper library whose thread classes the game carries in
// src/UnityThreading: ThreadBase runs Do() (and the enumerator it returns) on a background thread;
// Dispatcher is the main-thread dispatcher the threads are given.
using System.Collections;
using System.Threading;

namespace UnityThreading
{
	public class Dispatcher
	{
		private static readonly Dispatcher main = new Dispatcher();

		public static Dispatcher Current { get { return main; } }
		public static Dispatcher CurrentNoThrow { get { return main; } }
	}

	public abstract class ThreadBase
	{
		protected ManualResetEvent exitEvent = new ManualResetEvent(false);
		private readonly string name;

		protected ThreadBase(string threadName, Dispatcher targetDispatcher, bool autoStartThread)
		{
			name = threadName;
			if (autoStartThread)
				Start();
		}

		public void Start()
		{
			Thread thread = new Thread(() =>
			{
				IEnumerator e = Do();
				while (e != null && !exitEvent.WaitOne(0) && e.MoveNext()) { }
			});
			thread.Name = name;
			thread.IsBackground = true;
			thread.Start();
		}

		protected abstract IEnumerator Do();
	}
}
