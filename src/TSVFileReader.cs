using System.Collections.Generic;

/// <summary>
/// Reads tab-separated text into rows of cells. Cells are read by position or one after another.
/// </summary>
public class TSVFileReader
{
	private List<string[]> m_rows = new List<string[]>();
	private int m_nextCell;

	public TSVFileReader(string text, bool skipHeader)
	{
		string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		for (int i = skipHeader ? 1 : 0; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
			{
				continue;
			}

			string[] cells = lines[i].Split('\t');
			m_rows.Add(cells);
			if (cells.Length > NumColumns)
			{
				NumColumns = cells.Length;
			}
		}
	}

	public int NumRows { get { return m_rows.Count; } }
	public int NumColumns { get; private set; }

	public string GetString(int row, int col)
	{
		if (row < 0 || row >= m_rows.Count || col < 0 || col >= m_rows[row].Length)
		{
			return string.Empty;
		}
		return m_rows[row][col].Trim();
	}

	public int GetInt(int row, int col)
	{
		int value;
		return int.TryParse(GetString(row, col), out value) ? value : 0;
	}

	// Reads the next cell, row by row.
	public string GetString()
	{
		if (NumColumns == 0)
		{
			return string.Empty;
		}
		string cell = GetString(m_nextCell / NumColumns, m_nextCell % NumColumns);
		m_nextCell++;
		return cell;
	}
}
