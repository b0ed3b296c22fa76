/*
 * Loads achievement data in the constructor from Achievement.prefs under the writable path, and
 * writes it back on Save. The file holds JSON passed through CryptoHelper.HttpBase64Encode, so
 * reads decode before parsing and writes encode after serializing. A missing, unreadable or
 * unparsable file leaves a new IMAchievementData in place of null.
 */
using System;
using System.IO;
using System.Text;
using Lemon.Security;
using UnityEngine;
using Newtonsoft.Json;
using Assets.Scripts;
using Assets.Scripts.Model.InstanceModel;

namespace Lemon
{
    public class AchievementManager:SingletonBase<AchievementManager>
    {
        public IMAchievementData AchievementData;

        /// <summary>
        /// Captured once in the constructor, so later saves go to the same folder the data was read
        /// from.
        /// </summary>
        string WriteAblePath;
        private readonly object achievementLock = new object();
        public AchievementManager()
        {
            WriteAblePath = Utility.GeWriteAblePath();

            // A missing or unreadable file gives an empty string; the null check below then
            // supplies fresh data whatever the parser returns.
            string json = ReadAchievement();

            try
            {
                AchievementData = JsonConvert.DeserializeObject<IMAchievementData>(json);
            }
            catch
            {
                Debug.Log("成就读取出错，请检查成就存档文件！");
            }
            
            if (AchievementData == null)
            {
                AchievementData = new IMAchievementData();
            }
        }

        /// <summary>
        /// 保存游戏成就
        /// </summary>
        /// <returns></returns>
        public void Save()
        {
            // Saves at once on the calling thread, so the data cannot change while it is
            // serialized. The lock keeps two saves from writing at the same time.
            try
            {
                lock (achievementLock)
                {
                    WriteAchievement(JsonConvert.SerializeObject(AchievementData));
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("excute save achievement error:" + ex.Message);
            }
        }

        private string ReadAchievement()
        {
            try
            {
                string pathName = WriteAblePath + @"PlayerPrefs/" + "Achievement.prefs";
                if (!File.Exists(pathName))
                {
                    return "";
                }
                return CryptoHelper.HttpBase64Decode(File.ReadAllText(pathName, Encoding.UTF8));
            }
            catch (Exception ex)
            {
                Debug.Log("Read Achievement Error:" + ex.Message + " " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Creates the PlayerPrefs folder if needed and writes the encoded text as UTF-8, replacing
        /// an existing file in full.
        /// </summary>
        private void WriteAchievement(string value)
        {
            string path = WriteAblePath + @"PlayerPrefs/";
            string file = path + "Achievement.prefs";
            byte[] bytes = Encoding.UTF8.GetBytes(CryptoHelper.HttpBase64Encode(value));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            if (!File.Exists(file))
            {
                FileStream fileStream = File.Create(file);
                fileStream.Write(bytes, 0, bytes.Length);
                fileStream.Close();
                fileStream.Dispose();
                return;
            }
            File.WriteAllBytes(file, bytes);
        }
    }
}
