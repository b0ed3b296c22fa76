/*
 * Maps each entity type to a CSV file and moves whole tables between that file and object lists.
 * The file name is the type name with leading 'E' characters removed, so EGate maps to Gate.csv.
 * In the editor, reads come from a folder under the current directory. In a built player they come
 * from game resources under csv\, and any read failure is logged and treated as an empty table.
 * Saving rewrites the whole file and then clears LObjectIndex's index for that type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lemon.Csv;
using UnityEngine;
using System.Linq;
using System.Text;
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts.Model.DAL
{
    public class DStorage
    {
        /// <summary>
        /// Relative to Environment.CurrentDirectory; GetRealPath turns the backslashes into the
        /// platform's separator.
        /// </summary>
        public static string DBDir = @"\Assets\Csv\Resources\csv\";

        public static List<object> ListAllFromFile(Type type)
        {
            List<object> result = new List<object>();
            CsvStreamReader csv = LoadCsv(type);
            if (csv == null)
            {
                return result;
            }
            return DBHelper.ConvertToObject(csv, type);
        }

        /// <summary>
        /// Boxes each item so the typed list can go through the object-based overload.
        /// </summary>
        public static void SaveToFile<T>(List<T> data, List<string> notWriteCol = null)
        {
            SaveToFile(typeof(T), data.Select(c => (object)c).ToList(), notWriteCol);
        }

        public static void SaveToFile(Type type, List<object> data, List<string> notWriteCol = null)
        {
            string path = GetRealPath(type, true);
            CsvStreamWriter writer = new CsvStreamWriter();
            writer.FileEncoding = Encoding.UTF8;

            writer.AddData(data, type, 1, notWriteCol);
            writer.Save(path);
            // Runs after the file is written, so the index for this type is cleared only once the
            // new data is on disk.
            LObjectIndex.ClearIndex(type);         
        }

        private static CsvStreamReader LoadCsv(Type type)
        {
            CsvStreamReader csv = null;
            // TrimStart removes every leading 'E', not just one, so a type name starting with two
            // E's loses both.
            string filename = type.Name.TrimStart('E');
            if (Application.isEditor)
            {
                string path = GetRealPath(type, false);
                try
                {
                    csv = new CsvStreamReader(path);
                }
                catch (Exception ex)
                {
                    Debug.Log("文件不存在:" + path + " " + ex.Message + " " + ex.StackTrace);
                    return null;
                }
            }
            else
            {
                try
                {
                    // If the asset is missing or not a TextAsset, textAsset is null and the next
                    // line throws; the catch below then treats it as a missing file.
                    TextAsset textAsset = GameResource.Load("csv\\" + filename, typeof(TextAsset)) as TextAsset;
                    StreamReader sr = new StreamReader(new MemoryStream(textAsset.bytes));
                    csv = new CsvStreamReader(sr);
                    sr.Close();
                    Resources.UnloadAsset(textAsset);
                }
                catch (Exception ex)
                {
                    Debug.Log("文件不存在:" + filename + " " + ex.Message + " " + ex.StackTrace);
                    return null;
                }
            }
            return csv;
        }

        //创建文件名
        public static string GetRealPath(Type type, bool create)
        {
            // For EGate run from /game, this gives /game/Assets/Csv/Resources/csv/Gate.csv on a
            // system whose separator is '/'.
            string filename = type.Name.TrimStart('E');
            string dir = Environment.CurrentDirectory + DBDir.Replace('\\', Path.DirectorySeparatorChar);
            dir += filename;
            dir += ".csv";
            // Saves pass true so an empty file, and its folders, exist before the writer saves;
            // reads pass false and never create anything.
            if (create)
            {
                if (!File.Exists(dir))
                {
                    string folderPath = Path.GetDirectoryName(dir);

                    // 如果文件夹不存在，递归创建文件夹
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    File.Create(dir).Close();
                }
            }
            return dir;
        }
    }
}
