using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One grid of a level layer ("types", "colors", "options" or "hitpoints"): rows of
    /// one-character cells, with '-' where nothing is set. Rows keep the length they were read
    /// with, so a grid writes out the way it came in.
    /// </summary>
    public class LevelMatrix
    {
        public const char EMPTY = '-';

        private readonly List<char[]> _rows = new List<char[]>();

        public LevelMatrix(IList<string> rows)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                string row = rows[i] ?? string.Empty;
                _rows.Add(row.ToCharArray());
                if (row.Length > width)
                {
                    width = row.Length;
                }
            }
        }

        public LevelMatrix(int width, int height)
        {
            for (int y = 0; y < height; y++)
            {
                _rows.Add(new string(EMPTY, width).ToCharArray());
            }
            this.width = width;
        }

        /// <summary>
        /// The length of the longest row.
        /// </summary>
        public int width { get; private set; }

        public int height
        {
            get { return _rows.Count; }
        }

        public bool Contains(int x, int y)
        {
            return y >= 0 && y < _rows.Count && x >= 0 && x < _rows[y].Length;
        }

        /// <summary>
        /// Cells outside the grid read as '-'.
        /// </summary>
        public char Get(int x, int y)
        {
            return Contains(x, y) ? _rows[y][x] : EMPTY;
        }

        /// <summary>
        /// Rows and columns grow as needed, filled with '-'.
        /// </summary>
        public void Set(int x, int y, char value)
        {
            if (x < 0 || y < 0)
            {
                return;
            }
            while (_rows.Count <= y)
            {
                _rows.Add(new char[0]);
            }
            char[] row = _rows[y];
            if (row.Length <= x)
            {
                char[] longer = new string(EMPTY, x + 1).ToCharArray();
                row.CopyTo(longer, 0);
                row = _rows[y] = longer;
            }
            row[x] = value;
            if (row.Length > width)
            {
                width = row.Length;
            }
        }

        public int GetCountOf(char value)
        {
            int count = 0;
            for (int y = 0; y < _rows.Count; y++)
            {
                char[] row = _rows[y];
                for (int x = 0; x < row.Length; x++)
                {
                    if (row[x] == value)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public List<string> ToRows()
        {
            var rows = new List<string>(_rows.Count);
            for (int y = 0; y < _rows.Count; y++)
            {
                rows.Add(new string(_rows[y]));
            }
            return rows;
        }
    }
}
