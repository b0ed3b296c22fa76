/*
 * Loads game settings from GameSetting.prefs under the writable path in the constructor, and
 * writes them back on Save. The file holds JSON passed through CryptoHelper's HttpBase64 encoding,
 * so Read decodes before parsing and Write encodes after serializing. A missing, unreadable or
 * unparsable file ends with a new IMGameSetting. The writable path is looked up again on every
 * read and write.
 */
using Assets.Scripts;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon.Security;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using System.Timers;
using UnityEngine;

namespace Lemon
{
    /// <summary>
    /// 游戏设置管理器
    /// </summary>
    public class GameSettingManager : SingletonBase<GameSettingManager>
    {
        public IMGameSetting GameSetting;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GameSettingManager()
        {
            string json = Read();
            try
            {
                GameSetting = JsonConvert.DeserializeObject<IMGameSetting>(json);
            }
            catch (Exception ex)
            {
                // On a parse error GameSetting stays null here and is replaced by a new object
                // just below.
                Debug.Log("Parse GameSetting Error:" + ex.Message + " " + ex.StackTrace);
            }
            if (GameSetting == null)
            {
                GameSetting = new IMGameSetting();
            }
        }

        /// <summary>
        /// 保存游戏配置
        /// </summary>
        /// <returns></returns>
        public void Save()
        {
            // Save has no try/catch, so file errors from Write reach the caller.
            Write(JsonConvert.SerializeObject(GameSetting));
        }
        private string Read()
        {
            try
            {
                string pathName = Utility.GeWriteAblePath() + @"PlayerPrefs/" + "GameSetting.prefs";
                if (!File.Exists(pathName))
                {
                    return "";
                }
                return CryptoHelper.HttpBase64Decode(File.ReadAllText(pathName, Encoding.UTF8));
            }
            catch (Exception ex)
            {
                Debug.Log("Read GameSetting Error:" + ex.Message + " " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Creates the PlayerPrefs folder if needed; a new file gets the bytes through a stream,
        /// and an existing one is overwritten in full.
        /// </summary>
        private void Write(string value)
        {
            string path = Utility.GeWriteAblePath() + @"PlayerPrefs/";
            string file = path + "GameSetting.prefs";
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
                return;
            }
            File.WriteAllBytes(file, bytes);
        }
    }
}
