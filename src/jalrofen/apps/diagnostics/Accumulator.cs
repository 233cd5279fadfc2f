/*
 * Keeps a running sum and count per tag and reports the average for each one. add writes and
 * produceReport reads, each under the same reader-writer mutex, so both can be called from several
 * threads.
 */
using System.Collections.Generic;
using System.Linq;
using jalrofen.system;

namespace jalrofen.apps.diagnostics;

class Accumulator
{
	private struct accumulated_value
	{
		public double sum;
		public int count;
	}

	private readonly Dictionary<string, accumulated_value> values = new();
	public int ClearingThreshold = 10;
	private readonly ReaderWriterMutex rwMutex = new ReaderWriterMutex();

	public void
		add(string tag, double value)
	{
		rwMutex.write(() =>
		{
			if (!values.TryGetValue(tag, out var accVal))
				accVal = new accumulated_value();
			
			// Example with ClearingThreshold 10: counts climb from 1 to 11, and on the next add
			// the count of 11 exceeds 10, so the entry resets and that value starts a new average
			// at count 1. A report therefore averages at most eleven values.
			if (accVal.count > ClearingThreshold)
				accVal = new accumulated_value();
			
			accVal.count++;
			accVal.sum += value;
			// accumulated_value is a struct, so the changed copy must be written back to the
			// dictionary.
			values[tag] = accVal;
		});
	}

	public string
		produceReport()
	{
		// Every stored tag has a count of at least 1, so the division never divides by zero; an
		// empty dictionary gives an empty string.
		return this.rwMutex.read(() =>
			string.Join(", ", values.Select(r => r.Key + " : " + (r.Value.sum / r.Value.count))));
	}
}
