using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Lemon.Csv
{
    /// <summary>
    /// Builds CSV text from entity objects, one column per public instance property, and writes
    /// it to a file in a form that CsvStreamReader and Utility.ConvertType read back.
    /// </summary>
    public class CsvStreamWriter
    {
        private readonly List<List<string>> rowList = new List<List<string>>();

        public CsvStreamWriter()
        {
            FileEncoding = Encoding.UTF8;
        }

        /// <summary>
        /// Encoding used by Save.
        /// </summary>
        public Encoding FileEncoding { get; set; }

        /// <summary>
        /// Adds the header (when headerRows is above 0: the property names) and one row per object.
        /// Properties named in notWriteCol, marked [NotDataField], static, indexed or without a
        /// getter get no column; base class properties (ID first) come before derived ones.
        /// </summary>
        public void AddData(List<object> data, Type type, int headerRows, List<string> notWriteCol)
        {
            List<PropertyInfo> columns = ListColumns(type, notWriteCol);
            if (headerRows > 0)
            {
                rowList.Add(columns.Select(c => c.Name).ToList());
            }
            if (data == null)
            {
                return;
            }
            foreach (object obj in data)
            {
                List<string> row = new List<string>();
                foreach (PropertyInfo column in columns)
                {
                    object value = obj == null ? null : column.GetValue(obj, null);
                    row.Add(FormatValue(value));
                }
                rowList.Add(row);
            }
        }

        /// <summary>
        /// Overwrites the file at path with every row added so far.
        /// </summary>
        public void Save(string path)
        {
            StringBuilder text = new StringBuilder();
            foreach (List<string> row in rowList)
            {
                text.Append(string.Join(",", row.Select(Quote)));
                text.Append("\r\n");
            }
            File.WriteAllText(path, text.ToString(), FileEncoding ?? Encoding.UTF8);
        }

        private static List<PropertyInfo> ListColumns(Type type, List<string> notWriteCol)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(c => c.CanRead && c.GetIndexParameters().Length == 0)
                .Where(c => notWriteCol == null || !notWriteCol.Contains(c.Name))
                .Where(c => !c.IsDefined(typeof(NotDataFieldAttribute), true))
                .OrderBy(c => Depth(c.DeclaringType))
                .ToList();
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            while (type != null && type.BaseType != null)
            {
                depth++;
                type = type.BaseType;
            }
            return depth;
        }

        private static string FormatValue(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is float)
            {
                return FormatNumber((float)value, true);
            }
            if (value is double)
            {
                return FormatNumber((double)value, false);
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            IFormattable formattable = value as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }

        /// <summary>
        /// Plain decimal notation without an exponent, since the game's number parser does not
        /// read exponents after a decimal point.
        /// </summary>
        private static string FormatNumber(double number, bool isFloat)
        {
            if (double.IsNaN(number) || double.IsInfinity(number) || Math.Abs(number) > 7.9e27)
            {
                return isFloat ? ((float)number).ToString("R", CultureInfo.InvariantCulture) : number.ToString("R", CultureInfo.InvariantCulture);
            }
            decimal exact = isFloat ? (decimal)(float)number : (decimal)number;
            return exact.ToString(CultureInfo.InvariantCulture);
        }

        private static string Quote(string cell)
        {
            if (cell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return cell;
            }
            return "\"" + cell.Replace("\"", "\"\"") + "\"";
        }
    }
}
