/*
 * Collects one-shot callbacks and releases them after a wrapped action runs.
 */
namespace jalrofen.view
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using jalrofen.system;
	using jalrofen.util;
	using jalrofen.utils;

	internal class ListenersLauncher
	{
		List<Action> listeners = new List<Action>();

		public void enqueueListenerFromMainThread(Action a)
		{
			listeners.Add(a);
		}

		/// <summary>
		/// Runs wrapped, then empties the queue and runs the taken listeners on a separate task,
		/// each silenced so one failure does not stop the rest; listeners added later wait for the
		/// next call.
		/// </summary>
		public void listenersWrapperFromMainThread(Action wrapped)
		{
			ExceptionFlow.system.silence(wrapped, detail: "ll-lw-1");
			ExceptionFlow.system.silence(() =>
			{
				var listenersClone = listeners.ToArray();
				listeners.Clear();
				if(listenersClone.Length > 0)
				{
					TaskUtils.separateTask(() =>
					{
						foreach(var l in listenersClone)
							ExceptionFlow.system.silence(l, detail: "ll-lw-2");
					});
				}
			}, detail: "ll-lw-3");
		}
	}
}
