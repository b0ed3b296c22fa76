using System.Collections;
using System.IO;
using System.Text;

namespace Lemon.Csv
{
    /// <summary>
    /// Parses a whole CSV text into rows of cells when constructed. Quoted cells may hold commas,
    /// line breaks and doubled quotes; blank lines are skipped; every row is padded with "" up to
    /// the cell count of the first (header) row.
    /// </summary>
    public class CsvStreamReader
    {
        private readonly ArrayList rowList = new ArrayList();

        /// <summary>
        /// Reads the file at path (UTF-8 unless it starts with another byte order mark); a missing
        /// file throws.
        /// </summary>
        public CsvStreamReader(string path)
        {
            using (StreamReader reader = new StreamReader(path, Encoding.UTF8, true))
            {
                Parse(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Reads everything from reader now, so the caller may close it right after.
        /// </summary>
        public CsvStreamReader(StreamReader reader)
        {
            Parse(reader.ReadToEnd());
        }

        /// <summary>
        /// Number of rows, the header row included.
        /// </summary>
        public int RowCount
        {
            get { return rowList.Count; }
        }

        /// <summary>
        /// Number of cells in the header row.
        /// </summary>
        public int ColCount { get; private set; }

        /// <summary>
        /// The rows, each an ArrayList of string cells; row 0 is the header.
        /// </summary>
        public ArrayList GetRawData()
        {
            return rowList;
        }

        private void Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (text[0] == '\uFEFF')
            {
                text = text.Substring(1);
            }
            ArrayList row = new ArrayList();
            StringBuilder cell = new StringBuilder();
            bool inQuotes = false;
            bool rowHasContent = false;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (inQuotes)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            cell.Append('"');
                            i += 2;
                            continue;
                        }
                        inQuotes = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                    i++;
                    continue;
                }
                if (c == '"' && cell.Length == 0)
                {
                    inQuotes = true;
                    rowHasContent = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    rowHasContent = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    EndRow(ref row, cell, rowHasContent);
                    rowHasContent = false;
                }
                else
                {
                    cell.Append(c);
                    rowHasContent = true;
                }
                i++;
            }
            EndRow(ref row, cell, rowHasContent);
            for (int r = 0; r < rowList.Count; r++)
            {
                ArrayList cells = (ArrayList)rowList[r];
                while (cells.Count < ColCount)
                {
                    cells.Add("");
                }
            }
        }

        private void EndRow(ref ArrayList row, StringBuilder cell, bool rowHasContent)
        {
            if (!rowHasContent)
            {
                return;
            }
            row.Add(cell.ToString());
            cell.Length = 0;
            if (rowList.Count == 0)
            {
                ColCount = row.Count;
            }
            rowList.Add(row);
            row = new ArrayList();
        }
    }
}
