/*
 * Builds a list of objects of a given type from a parsed CSV table, using reflection. Row 0
 * becomes a header that maps each column name to its index. Each later row becomes one new
 * instance. Every public property whose name matches a header gets that row's cell, converted to
 * the property's type. Empty cells become null before conversion. A failed conversion is logged
 * and leaves that property as the constructor set it, and the row is still added.
 */
using Lemon.Csv;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Assets.Scripts.Model.DAL
{
    public class DBHelper
    {

        /// <summary>
        /// 将csv文件转为对应的数据类型
        /// </summary>
        /// <param name="csv"></param>
        public static List<object> ConvertToObject(CsvStreamReader csv, Type type)
        {
            List<object> result = new List<object>();
            int rowCount = csv.RowCount;
            int colCount = csv.ColCount;
            // With no rows or no columns the empty list comes back at once. A file with only a
            // header row also gives an empty list, because the data loop starts at row 1.
            if (rowCount == 0 || colCount == 0)
            {
                return result;
            }
            ArrayList rawData = csv.GetRawData();
            //保存表头信息
            Dictionary<string, int> header = new Dictionary<string, int>();

            for (int i = 0; i < colCount; i++)
            {
                // Header names must be unique: Dictionary.Add throws on a repeated name, which
                // ends the whole conversion with an exception.
                header.Add(((ArrayList)rawData[0])[i].ToString(), i);
            }

            // Properties with no matching header are skipped. Columns with no matching property
            // are ignored.
            PropertyInfo[] proInfos = type.GetProperties();
            for (int i = 1; i < rowCount; i++)
            {
                // Activator.CreateInstance needs a public parameterless constructor on the type.
                object val = Activator.CreateInstance(type);
                for (int j = 0; j < proInfos.Length; j++)
                {
                    PropertyInfo proInfo = proInfos[j];
                    //解析文件中有该字段
                    if (header.ContainsKey(proInfo.Name))
                    {
                        int index = header[proInfo.Name];
                        object value = ((ArrayList)rawData[i])[index];
                        //查看数据合理性
                        if (value != null && value.ToString() == "")
                        {
                            value = null;
                        }
                        try
                        {
                            proInfo.SetValue(val, Utility.ConvertType(value, proInfo.PropertyType));
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(type.ToString() + " 表，属性" + proInfo.Name + "值" + value + "转换为" + proInfo.PropertyType + "类型失败！" + ex.Message);
                        }
                    }
                }
                result.Add(val);
            }
            return result;
        }
    }
}
