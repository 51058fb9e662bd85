/*
 * Loads tab-separated text bytes into rows and enumerates them as Row objects. Load decodes UTF-8,
 * drops a leading BOM, then walks the lines: the first data line after the start or after a
 * bracketed section line becomes the column header, and each later data line becomes a Row that
 * shares that header's name-to-index map. Row getters look cells up by column name and fall back
 * to an empty string or zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TsLibs
{
	// NDT reader: text table, one row a line, columns split by tabs.
	// "[name]" starts a section whose first line names the columns, "<name>" lines are skipped,
	// "//" and "#" lines are comments.
	public class TsDataReader : IEnumerable
	{
		public class Row
		{
			private Dictionary<string, int> m_kColumns;
			private string[] m_strValues;

			public Row(Dictionary<string, int> columns, string[] values)
			{
				m_kColumns = columns;
				m_strValues = values;
			}

			public string getString(string column)
			{
				int idx;
				// A missing column name, or a line with fewer cells than the header, yields an
				// empty string, so every numeric getter then returns 0.
				if (!m_kColumns.TryGetValue(column, out idx) || idx >= m_strValues.Length)
				{
					return string.Empty;
				}
				return m_strValues[idx].Trim();
			}

			public int getInt(string column)
			{
				return (int)getLong(column);
			}

			public long getLong(string column)
			{
				long value;
				string str = getString(column);
				// A decimal cell still reads as an integer through the double fallback: "3.7"
				// fails here, parses as 3.7, and the cast gives 3.
				if (long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				{
					return value;
				}
				return (long)getDouble(column);
			}

			public float getFloat(string column)
			{
				return (float)getDouble(column);
			}

			public double getDouble(string column)
			{
				double value;
				if (double.TryParse(getString(column), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				{
					return value;
				}
				return 0.0;
			}
		}

		private List<Row> m_kRows = new List<Row>();

		public bool load(byte[] data)
		{
			// Cleared first, so a null input or a repeated load never leaves rows from an earlier
			// call.
			m_kRows.Clear();
			if (data == null)
			{
				return false;
			}

			string text = Encoding.UTF8.GetString(data);
			if (text.Length > 0 && text[0] == '\uFEFF')
			{
				text = text.Substring(1);
			}

			Dictionary<string, int> columns = null;
			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.TrimEnd('\r');
				string trimmed = line.Trim();
				if (trimmed.Length == 0 || trimmed.StartsWith("//") || trimmed.StartsWith("#") || trimmed.StartsWith("<"))
				{
					continue;
				}
				if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
				{
					columns = null;
					continue;
				}

				// The untrimmed line is split so leading empty cells keep their positions; cells
				// are trimmed only when read.
				string[] values = line.Split('\t');
				if (columns == null)
				{
					columns = new Dictionary<string, int>();
					for (int i = 0; i < values.Length; i++)
					{
						// With duplicate header names, the later column wins.
						columns[values[i].Trim()] = i;
					}
					continue;
				}
				m_kRows.Add(new Row(columns, values));
			}
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			return m_kRows.GetEnumerator();
		}
	}
}
