/*
 * Minimal delimited-text reading and writing used for AI results. CsvRow holds one line's fields
 * plus its raw text. CsvFileWriter joins a row with tabs and quotes fields that contain quotes or
 * commas. CsvFileReader splits a line on commas and understands quoted fields with doubled quotes.
 * Result is the per-run record, and ExcelFile turns a Result into a row, adding a header line
 * first when the target file is new.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;

/*
 * CVS 文件读写库
 * 
 * */

namespace Hex4AI {
/// <summary>
/// A list of field values plus the raw line text last written or read.
/// </summary>
public class CsvRow : List<string> {
	public string LineText { get; set; }
}

public class CsvFileWriter : StreamWriter {
	public CsvFileWriter(Stream stream)
		: base(stream) {
	}

	/// <summary>
	/// isAppend true adds to an existing file; false overwrites it.
	/// </summary>
	public CsvFileWriter(string filename, bool isAppend)
		: base(filename, isAppend) {
	}


	/// <summary>
	/// Fields are separated by tabs. A field containing a double quote or comma is wrapped in
	/// quotes with inner quotes doubled, so a"b becomes "a""b". A null field throws at IndexOfAny.
	/// </summary>
	public void WriteRow(CsvRow row) {
		StringBuilder builder = new StringBuilder();
		bool firstColumn = true;
		foreach (string value in row) {
			// Add separator if this isn't the first value
			if (!firstColumn)
				builder.Append('\t');
			// Implement special handling for values that contain comma or quote
			// Enclose in quotes and double up any double quotes
			if (value.IndexOfAny(new char[] { '"', ',' }) != -1)
				builder.AppendFormat("\"{0}\"", value.Replace("\"", "\"\""));
			else
				builder.Append(value);
			firstColumn = false;
		}
		// The joined text is kept on the row as well as written out.
		row.LineText = builder.ToString();
		WriteLine(row.LineText);
	}
}

/// <summary>
/// Reader that splits each line on commas.
/// </summary>
public class CsvFileReader : StreamReader {
	public CsvFileReader(Stream stream)
		: base(stream) {
	}
	public CsvFileReader(string filename)
		: base(filename) {
	}
	/// <summary>
	/// Returns false at end of stream, where ReadLine gives null, or on an empty line, so a blank
	/// line ends a read loop. Existing entries of row are overwritten and surplus ones removed, so
	/// one CsvRow can be reused for every line.
	/// </summary>
	public bool ReadRow(CsvRow row) {
		row.LineText = ReadLine();
		if (string.IsNullOrEmpty(row.LineText))
			return false;
		int pos = 0;
		int rows = 0;
		while (pos < row.LineText.Length) {
			string value;
			// Special handling for quoted field
			if (row.LineText[pos] == '"') {
				// Skip initial quote
				pos++;
				// Parse quoted value
				int start = pos;
				// Trace for "x""y",z: a doubled quote is stepped over as content and a single
				// quote ends the field, giving x""y, which the Replace below turns into x"y.
				while (pos < row.LineText.Length) {
					// Test for quote character
					if (row.LineText[pos] == '"') {
						// Found one
						pos++;
						// If two quotes together, keep one
						// Otherwise, indicates end of value
						if (pos >= row.LineText.Length || row.LineText[pos] != '"') {
							// Steps back so pos points at the closing quote and the Substring
							// excludes it.
							pos--;
							break;
						}
					}
					pos++;
				}
				// An unterminated quote runs to the end of the line and takes the rest as the
				// value.
				value = row.LineText.Substring(start, pos - start);
				value = value.Replace("\"\"", "\"");
			} else {
				// Parse unquoted value
				int start = pos;
				// An unquoted field runs to the next comma or the end of the line.
				while (pos < row.LineText.Length && row.LineText[pos] != ',')
					pos++;
				value = row.LineText.Substring(start, pos - start);
			}

			// Add field to list
			if (rows < row.Count)
				row[rows] = value;
			else
				row.Add(value);
			rows++;

			// Eat up to and including next comma
			while (pos < row.LineText.Length && row.LineText[pos] != ',') {
				pos++;
			}
			if (pos < row.LineText.Length)
				pos++;
		}
		// Delete any unused items
		while (row.Count > rows)
			row.RemoveAt(rows);
		// Return true if any columns read
		return (row.Count > 0);
	}
}

    /// <summary>
    /// One automated run's outcome; each field becomes one column.
    /// </summary>
    public class Result {
        public int index;
        public int level;
        public bool succeed;
        public int score;
        public int star;
        public int moves;
        public int leftMoves;
        public int skill_use_number;
        public int objectiveCollected;
        public int objectiveRequired;
        public int colorChanged;

        public int roundBombUsedNum;
        public int doubleBombUsedNum;
        public int lineBombUsedNum;
        public int triRoundBombUsedNum;
        public int triLineBombUsedNum;
        public int starBombUsedNum;
        public int rainBombUsedNum;
    }

    /// <summary>
    /// Writes Results as rows and adds a header only for a new file.
    /// </summary>
    public class ExcelFile {
        public ExcelFile() {

        }

        /// <summary>
        /// Opens with append false, so it overwrites, then writes an 18-column header followed by
        /// the data row; the header order matches the row order below.
        /// </summary>
        private void _Create(string file, Result result) {
            using (CsvFileWriter writer = new CsvFileWriter(file, false)) {
                CsvRow headRow = new CsvRow();
                headRow.Add("编号");
                headRow.Add("关卡");
                headRow.Add("是否通关");
                headRow.Add("得分");
                headRow.Add("星数");
                headRow.Add("步数/时间");
                headRow.Add("剩余步数");
                headRow.Add("技能次数");
                headRow.Add("已收集目标");
                headRow.Add("总目标");
                headRow.Add("变色");

                headRow.Add("圆形炸弹");
                headRow.Add("线性炸弹");
                headRow.Add("双圆炸弹");
                headRow.Add("三圆炸弹");
                headRow.Add("三线炸弹");
                headRow.Add("星星炸弹");
                headRow.Add("彩虹炸弹");

                writer.WriteRow(headRow);

                CsvRow row = new CsvRow();
                    row.Add(result.index.ToString());
                    row.Add(result.level.ToString());
                    // Success is written as one of two fixed labels rather than true or false.
                    row.Add(result.succeed ? "是" : "否");
                    row.Add(result.score.ToString());
                    row.Add(result.star.ToString());
                    row.Add(result.moves.ToString());
                    row.Add(result.leftMoves.ToString());
                    row.Add(result.skill_use_number.ToString());
                    row.Add(result.objectiveCollected.ToString());
                    row.Add(result.objectiveRequired.ToString());
                    row.Add(result.colorChanged.ToString());
                    row.Add(result.roundBombUsedNum.ToString());
                    row.Add(result.lineBombUsedNum.ToString());
                    row.Add(result.doubleBombUsedNum.ToString());
                    row.Add(result.triRoundBombUsedNum.ToString());
                    row.Add(result.triLineBombUsedNum.ToString());
                    row.Add(result.starBombUsedNum.ToString());
                    row.Add(result.rainBombUsedNum.ToString());
                    writer.WriteRow(row);
            }

        }

        /// <summary>
        /// The same 18 columns without a header, appended to the existing file.
        /// </summary>
        private void _Append(string file, Result result) {
            using (CsvFileWriter writer = new CsvFileWriter(file, true)) {
                CsvRow row = new CsvRow();
                    row.Add(result.index.ToString());
                    row.Add(result.level.ToString());
                    row.Add(result.succeed ? "是" : "否");
                    row.Add(result.score.ToString());
                    row.Add(result.star.ToString());
                    row.Add(result.moves.ToString());
                    row.Add(result.leftMoves.ToString());
                    row.Add(result.skill_use_number.ToString());
                    row.Add(result.objectiveCollected.ToString());
                    row.Add(result.objectiveRequired.ToString());
                    row.Add(result.colorChanged.ToString());
                    row.Add(result.roundBombUsedNum.ToString());
                    row.Add(result.lineBombUsedNum.ToString());
                    row.Add(result.doubleBombUsedNum.ToString());
                    row.Add(result.triRoundBombUsedNum.ToString());
                    row.Add(result.triLineBombUsedNum.ToString());
                    row.Add(result.starBombUsedNum.ToString());
                    row.Add(result.rainBombUsedNum.ToString());

                    writer.WriteRow(row);
            }

        }

        /// <summary>
        /// Create and Append behave the same: header plus row for a new file, row only for an
        /// existing one.
        /// </summary>
        public void Create(string file, Result result) {
            FileInfo fileInfo = new FileInfo(file);
            if (!fileInfo.Exists) {
                _Create(file, result);
            } else {
                _Append(file, result);
            }
        }

        public void Append(string file, Result result) {
            FileInfo fileInfo = new FileInfo(file);

            if (!fileInfo.Exists) {
                _Create(file, result);
            } else {
                _Append(file, result);
            }
        }
    }
}
