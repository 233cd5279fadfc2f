/*
 * Runs actions under the monitor lock of a Lockable and keeps optional lock diagnostics. The
 * diagnostic helpers act only when configuration enables lock logging. They count pending and held
 * locks per object in two shared dictionaries, guard them with one static lock, and log both
 * tables with each event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using jalrofen.app;
using jalrofen.util.collections;
using jalrofen.util.logging;

namespace jalrofen.system
{
	class LockUtils
	{
		/// <summary>
		/// Maps each Lockable to its count of waiting requests and its full nickname; an entry is
		/// removed when its count reaches zero.
		/// </summary>
		static readonly Dictionary<object, Tuple<int, string>> pendingLockRequests = 
			new Dictionary<object, Tuple<int, string>>();
		
		static readonly Dictionary<object, Tuple<int, string>> locksInFlight = 
			new Dictionary<object, Tuple<int, string>>();

		private static readonly object staticLockObject = new object();

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void mutex(Lockable o, Action action)
		{
			// Monitor locks are reentrant for the same thread, so a nested mutex on the same
			// Lockable does not deadlock, and the lock is released even if the action throws.
			lock (o) 
			{
				action();
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T mutex<T>(Lockable o, Func<T> action, string nickname = null) 
		{
			lock (o)
			{
				return action();
			}
		}

		static void _lockBeingRequested(Lockable o)
		{
			// A missing configuration counts as logging disabled.
			if (Configuration.Current?.EnableLockLogging ?? false)
			{
				lock (staticLockObject)
				{
					var fullNickname = o.getFullNickname();
					Logger.debug("Requesting lock " + fullNickname + " " + threadUnsafeLogDiagnosticsString());
					update(pendingLockRequests, o, fullNickname, 1);                    
				}
			}
		}
		
		static void _lockObtained(Lockable o)
		{
			if (Configuration.Current?.EnableLockLogging ?? false)
			{
				lock (staticLockObject)
				{
					var fullNickname = o.getFullNickname();
					
					update(pendingLockRequests, o, fullNickname, -1);
					update(locksInFlight, o, fullNickname, 1);
					Logger.debug("Lock obtained " + fullNickname + " " + threadUnsafeLogDiagnosticsString());
				}
			}
		}
		
		static void _lockBeingReleased(Lockable o)
		{
			if (Configuration.Current?.EnableLockLogging ?? false)
			{
				lock (staticLockObject)
				{
					var fullNickname = o.getFullNickname();
					
					update(locksInFlight, o, fullNickname, -1);
					Logger.debug("Releasing lock " + fullNickname + " " + threadUnsafeLogDiagnosticsString());   
				}
			}
		}

		/// <summary>
		/// Adds delta to the count for key and removes the entry when the count reaches zero; a new
		/// key starts at delta. Example: a count of 1 with delta -1 removes the entry, and delta 0
		/// on a new key adds nothing.
		/// </summary>
		static void update(Dictionary<object, Tuple<int, string>> dict, object key, string nickname, int delta)
		{
			if (dict.ContainsKey(key))
			{
				var newCount = dict[key].Item1 + delta;
				if (newCount != 0)
				{
					dict[key] = Tuple.Create(newCount, nickname);	
				}
				else
				{
					dict.Remove(key);
				}
			}
			else
			{
				if (delta != 0)
				{
					// A negative delta for an unknown key fails the defensive check, and if that
					// check does not throw, the negative count is stored.
					Conditions.defensive.isTrue(delta > 0);
					dict[key] = Tuple.Create(delta, nickname);
				}
			}
		}

		/// <summary>
		/// Reads both dictionaries without taking a lock itself, so callers must hold
		/// staticLockObject, as the three logging helpers do. Each entry prints as its count and
		/// nickname pair.
		/// </summary>
		static string threadUnsafeLogDiagnosticsString()
		{
			var pendingLocksLog = string.Join(", ", pendingLockRequests.Select(p => p.Value));
			var inFlightLocksLog = string.Join(", ", locksInFlight.Select(p => p.Value));

			return $"[pending: [{pendingLocksLog}], in-flight: [{inFlightLocksLog}]]";
		}
	}
}
