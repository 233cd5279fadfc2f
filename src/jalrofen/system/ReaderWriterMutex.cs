/*
 * Wraps a ReaderWriterLockSlim that allows recursion. Read runs an action under the shared lock so
 * readers can overlap, write runs it under the exclusive lock, and both release the lock even if
 * the action throws. The generic forms hand read or write, together with the function, to magic.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using jalrofen.utils;
using static jalrofen.utils.EventUtils;

namespace jalrofen.system
{
	class ReaderWriterMutex
	{
		public int TimeOutMilliseconds { get; set; }
				
		readonly ReaderWriterLockSlim _lock = 
			new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		public ReaderWriterMutex()
		{
			// The default is infinite, so the try-enter calls wait until they get the lock. With a
			// finite timeout, a failed wait goes to thisNeverHappens instead of running the
			// action.
			TimeOutMilliseconds = Timeout.Infinite; // time to wait for lock
		}
		
		public void read(Action a)
		{
			if (_lock.TryEnterReadLock(TimeOutMilliseconds))
			{
				try
				{
					InvokeEvent(a);
				} 
				finally
				{
					_lock.ExitReadLock();
				}
			}
			else
			{
				// Reached only after a timeout. With throwing disabled, the action is skipped and
				// read returns normally.
				Conditions.assert.thisNeverHappens(code: "rwm-r-3");
			}
		}
		
		public T read<T>(Func<T> a)
		{
			return magic(read, a);
		}
		
		public void write(Action a)
		{
			if (_lock.TryEnterWriteLock(TimeOutMilliseconds))
			{
				try
				{
					InvokeEvent(a);
				} 
				finally
				{
					_lock.ExitWriteLock();
				}
			}
			else
			{
				Conditions.assert.thisNeverHappens(code: "rwm-w-3");
			}
		}
		
		public T write<T>(Func<T> a)
		{
			return magic(write, a);
		}
	}
}
