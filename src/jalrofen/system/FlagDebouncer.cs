using System;
using System.Runtime.CompilerServices;
using System.Threading;
using jalrofen.util.logging;

namespace jalrofen.system
{
	/// <summary>
	/// Class used to manage and debounce a thread safe flag/boolean value.  Useful for managing a resource that can
	/// only be held by a single thread, but which multiple points of code may want to access / gain control over.
	/// </summary>
	class FlagDebouncer
	{
		/// <summary>
		/// _flag is 0 when down and 1 when up. _raisers and _lowerers count threads inside a
		/// transition attempt. _flagTransitioning is nonzero during a change. _flagHolds counts
		/// threads inside a change or a state check.
		/// </summary>
		long _flag;
		long _raisers;
		long _lowerers;
		long _flagTransitioning;
		long _flagHolds;

		readonly Lockable lockable;

		public FlagDebouncer(string nickname)
		{
			Conditions.assert.notEmpty(nickname, code: "fd-fd-constr");

			lockable = new Lockable(nickname);
		}
		
		/// <summary>
		/// If flag is down and one or more threads attempt to raise the flag (calling raiseFlagMutex()), only the first thread
		/// to attempt to raise the flag will raise it (from down to up)
		/// </summary>
		/// <param name="callbackIfChange">Optional mutex'd callback to invoke if flag status is changed by this
		/// method call; the mutex lock is per-instance</param>
		/// <returns>True if flag status was changed by this method call, otherwise false</returns>
		public bool raiseFlagMutex(Action callbackIfChange = null)
		{
			return _flagTransitionMutex(ref _raisers, 0, 1, callbackIfChange);
		}

		/// <summary>
		/// If flag is up and one or more threads attempt to clear the flag (calling clearFlagMutex()), only
		/// the first thread to attempt to clear the flag will lower it (from up to down)
		/// </summary>
		/// <param name="callbackIfChange">Optional mutex'd callback to invoke if flag status is changed by this
		/// method call; the mutex lock is per-instance</param>
		/// <returns>True if flag status was changed by this method call, otherwise false</returns>
		public bool clearFlagMutex(Action callbackIfChange = null)
		{
			return _flagTransitionMutex(ref _lowerers, 1, -1, callbackIfChange);
		}

		bool _flagTransitionMutex(ref long threadsOfSameType, long desiredInitialFlagState, long desiredFlagChange,
			Action callbackIfChange)
		{
			if (Interlocked.Read(ref _flag) == desiredInitialFlagState)
			{
				try
				{
					// Only the thread that takes the counter to 1, and still sees the starting
					// state, changes the flag. The others return false.
					if (Interlocked.Add(ref threadsOfSameType, 1) == 1 &&
					    Interlocked.Read(ref _flag) == desiredInitialFlagState)
					{
						Interlocked.Add(ref _flagTransitioning, 1);
						var numFlagHolds = Interlocked.Add(ref _flagHolds, 1);
						try
						{
							// With no other holder the callback runs unlocked; otherwise it runs
							// under this instance's mutex.
							if (numFlagHolds == 1)
							{
								callbackIfChange?.Invoke();
							}
							else 
							{
								lockable.mutex(() => callbackIfChange?.Invoke());
							}
						}
						finally
						{
							// Runs in finally, so the flag flips even when the callback throws;
							// the exception still propagates.
							Interlocked.Add(ref _flag, desiredFlagChange);
							Interlocked.Add(ref _flagHolds, -1);
							Interlocked.Add(ref _flagTransitioning, -1);
						}

						return true;
					}
				}
				finally
				{
					// Losers also decrement, so a later attempt can win.
					Interlocked.Add(ref threadsOfSameType, -1);
				}
			}

			return false;
		}
		
		public bool flagIsUpMutex(Action a = null) => _flagInStateMutex(a, 1);

		public bool flagIsDownMutex(Action a = null) => _flagInStateMutex(a, 0);

		bool _flagInStateMutex(Action callback, int desiredFlagState)
		{
			// Raising _flagHolds makes a concurrent transition run its callback under the mutex.
			Interlocked.Add(ref _flagHolds, 1);

			try
			{
				// Reports false while a transition is running, even if _flag already holds the
				// desired state.
				if (Interlocked.Read(ref _flag) == desiredFlagState &&
				    Interlocked.Read(ref _flagTransitioning) == 0)
				{
					if (callback != null)
					{
						LockUtils.mutex(lockable, () =>
						{
							// Rechecked under the lock because the flag may have changed since the
							// first read.
							if (Interlocked.Read(ref _flag) == desiredFlagState)
							{
								callback();
							}
						});
					}

					return true;
				}
			}
			finally
			{
				Interlocked.Add(ref _flagHolds, -1);
			}

			return false;
		}
		
		/// <summary>
		/// Coerces flagIsDownMutex into returning an inline value if you provide a function that does that
		/// </summary>
		public bool flagIsDownMutex(Func<bool> f)
			=> magicOpt(flagIsDownMutex, f);
		
		/// <summary>
		/// Captures funkyOne's result through the Action. It yields default(T) when nonFunc does
		/// not run the callback, so flagIsDownMutex(f) gives false unless the flag is down.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static T magicOpt<T>(Func<Action, bool> nonFunc, Func<T> funkyOne)
		{
			T ret = default(T);
			nonFunc(() => ret = funkyOne());
			return ret;
		}	
	}
}
