/*
 * Parses comma-separated lines pulled one at a time from a UTF-8 stream or a line callback, and
 * passes each data row's cells with a zero-based row number to processRow. Unless skipFirstLine is
 * set, the first line is a header: it is split on every comma, given to processFirstLine as
 * name/index pairs, and its cell count becomes the expected column count. Data lines go through
 * splitIntoCells, which ignores commas inside double quotes. Any row whose cell count differs from
 * the expected count throws.
 */
using System;
using System.IO;
using System.Text;
using jalrofen.util.collections;

namespace jalrofen.util
{
	class CsvReader
	{
		private readonly bool STRICT_PARSING = true;
		private int EXPECTED_COLUMNS = -1;

		public bool skipFirstLine { get; set; }
		public int? expectedColumnCount { get; set; }

		public void process(Stream stream, Action<(string name, int index)[]> processFirstLine, Action<string[], int> processRow)
		{
			// End of stream is mapped to null, which ends the loop in the other overload;
			// disposing the reader also closes the stream.
			using(StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
			{
				process(() =>
				{
					if(reader.EndOfStream) { return null; }
					return reader.ReadLine();
				}, processFirstLine, processRow);
			}
		}

		public void process(Func<string> getNextLine, Action<(string name, int index)[]> processFirstLine, Action<string[], int> processRow)
		{
			char[] COMMA = new char[] { ',' };
			// With skipFirstLine set, no header is consumed and the first line is parsed as a data
			// row.
			bool header = !skipFirstLine;
			EXPECTED_COLUMNS = expectedColumnCount ?? -1;
			string line = getNextLine();
			int row = 0;
			while(line != null)
			{
				if(header == false)
				{
					string[] parsed = splitIntoCells(line.Trim(), EXPECTED_COLUMNS);
					// Blank or whitespace-only lines come back null and are skipped without
					// advancing row.
					if(parsed != null)
					{
						if(STRICT_PARSING && EXPECTED_COLUMNS != parsed.Length)
						{
							throw new Exception(string.Format("Csv column count {0} not equal to expected {1}", parsed.Length, EXPECTED_COLUMNS));
						}
						processRow(parsed, row);
						row++;
					}
				}
				else
				{
					// consume header
					header = false;
					string[] parsed = line.Trim().Split(COMMA);

					(string name, int index)[] colAndIndex = parsed.map((string col, int index) => (col, index)).toArray();

					processFirstLine(colAndIndex);

					// The header's cell count replaces any expectedColumnCount for the rows that
					// follow.
					EXPECTED_COLUMNS = parsed.Length;
				}
				// next line
				line = getNextLine();
			}
		}

		/// <summary>
		/// Example with 3 expected: a,"b,c",d gives the cells a, b,c and d, because the quoted
		/// comma is not a split point and readCell strips the outer quotes.
		/// </summary>
		protected virtual string[] splitIntoCells(string src, int expectedColumns)
		{
			bool anyQuotes = false;
			bool inQuotes = false;
			string[] parsed = new string[expectedColumns];
			int columnStart = 0;
			int i = 0;
			int columnIndex = 0;
			// while iterating through the raw characters, keep track of
			//  when a comma is encountered, as long as we aren't inside quotes,
			//  then we have another column to extract
			foreach(var rawChar in src)
			{
				if(rawChar == ',' && inQuotes == false)
				{
					parsed[columnIndex++] = readCell(src, columnStart, i - columnStart, anyQuotes);
					columnStart = i + 1;
					// If the expected count is reached before the line ends, the array grows by
					// one slot, left null, and scanning stops, so the row reports expected+1
					// cells.
					if(columnIndex >= expectedColumns) { Array.Resize(ref parsed, columnIndex + 1); break; }
				}
				else if(rawChar == '"')
				{
					inQuotes = !inQuotes;
					anyQuotes = true;
				}
				i++;
			}
			if(columnIndex == 0 && src.Length == 0) { return null; }
			if(columnIndex < expectedColumns)
			{
				// clean-up line with leftover data more or fewer columns than expected
				parsed[columnIndex] = readCell(src, columnStart, i - columnStart, anyQuotes);
				Array.Resize(ref parsed, columnIndex + 1);
			}

			return parsed;
		}

		private string readCell(string src, int start, int length, bool anyQuotes)
		{
			string sub = src.Substring(start, length);
			// Quotes are stripped only when a cell both starts and ends with one; "x" becomes x,
			// while "x stays as it is.
			if(!anyQuotes) { return sub; }

			// if any of the cell is quoted
			// trim the leading and trailing " characters

			if(sub.StartsWith("\"") && sub.EndsWith("\""))
			{
				return sub.Substring(1, sub.Length - 2);
			}

			return sub;
		}
	}
}
