using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace HouseClient
{
    /// <summary>
    /// 读取 CSV 文件（逗号分隔，双引号包含的值可含逗号、换行，"" 为一个引号）。
    /// 文件按 UTF-8 读，不是 UTF-8 时按 GB2312（Excel 另存的中文 CSV）。
    /// </summary>
    public class CsvStreamReader
    {
        private readonly List<List<string>> _rows = new List<List<string>>();

        public CsvStreamReader(string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            string text;
            try
            {
                text = new UTF8Encoding(false, true).GetString(bytes);
            }
            catch (DecoderFallbackException)
            {
                text = Encoding.GetEncoding("gb2312").GetString(bytes);
            }
            Parse(text.TrimStart('\uFEFF'));
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount
        {
            get { return _rows.Count; }
        }

        /// <summary>
        /// 列数（最长一行的列数）
        /// </summary>
        public int ColCount
        {
            get
            {
                int max = 0;
                foreach (List<string> row in _rows)
                {
                    max = Math.Max(max, row.Count);
                }
                return max;
            }
        }

        /// <summary>
        /// 第 row1 到 row2 行、第 col1 到 col2 列（从 1 数起）的表格；空值为 DBNull
        /// </summary>
        public DataTable this[int row1, int row2, int col1, int col2]
        {
            get
            {
                DataTable dt = new DataTable();
                for (int c = col1; c <= col2; c++)
                {
                    dt.Columns.Add("Column" + c, typeof(string));
                }
                for (int r = row1; r <= row2 && r <= _rows.Count; r++)
                {
                    List<string> row = _rows[r - 1];
                    DataRow dr = dt.NewRow();
                    for (int c = col1; c <= col2; c++)
                    {
                        if (c <= row.Count && row[c - 1].Length > 0)
                        {
                            dr[c - col1] = row[c - 1];
                        }
                    }
                    dt.Rows.Add(dr);
                }
                return dt;
            }
        }

        private void Parse(string text)
        {
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(ch);
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == ',')
                {
                    row.Add(cell.ToString());
                    cell.Length = 0;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    _rows.Add(row);
                    row = new List<string>();
                }
                else
                {
                    cell.Append(ch);
                }
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                _rows.Add(row);
            }
        }
    }
}
