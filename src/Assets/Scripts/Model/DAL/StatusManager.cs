/*
 * Keeps the live game state (GStatus) in a singleton and stores saves as files that mimic Unity
 * PlayerPrefs. Each key becomes the file "<WriteAblePath>PlayerPrefs/<key>.prefs", encoded with
 * CryptoHelper. A save writes the state and the updated save table to temp keys first, then moves
 * each temp file over its real file. Loading replaces GStatus with the stored state of the given
 * save ID. When Enable is false, loading and saving do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using UnityEngine;
using Lemon;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Lemon.Security;
using Assets.Scripts.Model.Logic;
using Newtonsoft.Json;

namespace Assets.Scripts.Model.DAL
{
    // 此类为游戏状态管理器,负责管理当前游戏的全局状态(GStatus)及存档

    public class StatusManager : SingletonBase<StatusManager>
    {

        #region 属性及构造函数

        /// <summary>
        /// CreateNewStatus and LoadAllStatus replace this object as a whole, while ClearRoundStatus
        /// changes it in place.
        /// </summary>
        public IMGame GStatus;
        /// <summary>
        /// 游戏状态的持久化键。
        /// </summary>
        private const string GameStatusKey = "_GStatus";

        /// <summary>
        /// 游戏的存档数据。
        /// </summary>
        private const string GameStatusTableKey = "GameStatusTable";
        /// <summary>
        /// 是否开启存储。
        /// </summary>
        public bool Enable = true;
        /// <summary>
        /// 可写路径
        /// </summary>
        string WriteAblePath = "";

        /// <summary>
        /// 构造函数，初始化GStatus
        /// </summary>
        public StatusManager()
        {
            GStatus = new IMGame();
            // The path is read once here, and every load, save and delete in this class builds on
            // it.
            WriteAblePath = Utility.GeWriteAblePath();
        }
        #endregion

        #region 游戏单局状态相关操作

        /// <summary>
        /// 新开一局游戏，创建新的全局状态
        /// </summary>
        public void CreateNewStatus()
        {
            GStatus = new IMGame();
        }

        /// <summary>
        /// 清除单局游戏状态及地图状态，只保留传入的玩家状态
        /// </summary>
        public void ClearRoundStatus(IMRole playerStatus)
        {
            GStatus.GameTimeLength = 0;
            GStatus.WeatherStatus = null;
            GStatus.RandomLockList = new List<IMRandomLock>();
            GStatus.GuideAlreadyList = new List<string>();
            GStatus.IMCampFavorabilityDictionary = new Dictionary<CampType, IMCampFavorability>();
            // The role list is rebuilt so that it holds only the player passed in, and every other
            // role is dropped.
            GStatus.RoleStatusList = new List<IMRole>();
            GStatus.RoleStatusList.Add(playerStatus);
            // Stages stay in MapStatusList and each one clears its own round data, so
            // MapStatusList must not be null.
            foreach (var stage in GStatus.MapStatusList)
            {
                stage.ClearRoundStatus();
            }
        }

        /// <summary>
        /// 加载存档
        /// </summary>
        /// <param name="statusID">存档ID</param>
        public void LoadAllStatus(string statusID)
        {
            if (!this.Enable)
            {
                return;
            }

            // For statusID "3", this reads "<WriteAblePath>PlayerPrefs/3_GStatus.prefs". A missing
            // or unreadable file returns "" and leaves GStatus unchanged.
            string statusJson = this.PlayerPrefsGetString(WriteAblePath, statusID + GameStatusKey, "");
            if (!string.IsNullOrEmpty(statusJson))
            {
                // Malformed JSON is not caught here, so the exception from JsonConvert reaches the
                // caller.
                this.GStatus = JsonConvert.DeserializeObject<IMGame>(statusJson);
            }
        }

        /// <summary>
        /// 存储全部状态并更新存档菜单
        /// </summary>
        /// <param name="saveStatus">存档菜单项</param>
        public void SaveAllStatus(IMGameTable saveStatus)
        {
            if (!this.Enable)
            {
                return;
            }

            String tempStatusKey = "GameStatusTemp";
            String tempTableKey = "GameStatusTableTemp";

            // 保险 B
            // 存储到GameStatusTemp
            this.PlayerPrefsSetString(WriteAblePath, tempStatusKey, JsonConvert.SerializeObject(GStatus));

            // 在GameStatusTableTemp中添加当前存档
            SaveGameList(saveStatus, WriteAblePath, tempTableKey);
            // 保险 C
            // 复制GameStatusTemp到存档文件
            this.PlayerPrefsCopyTo(WriteAblePath, tempStatusKey, saveStatus.ID + GameStatusKey);
            // 同理
            this.PlayerPrefsCopyTo(WriteAblePath, tempTableKey, GameStatusTableKey);
        }

        /// <summary>
        /// 存储并更新存档菜单
        /// </summary>
        /// <param name="gameSave">存档菜单项</param>
        /// <param name="rootPath">根路径</param>
        /// <param name="dir">写入的键</param>
        public  void SaveGameList(IMGameTable gameSave, string rootPath, string dir)
        {
            // The merge always starts from the real "GameStatusTable" file, whatever dir is, so an
            // old temp table from an earlier failed save is never reused.
            string tableJson = this.PlayerPrefsGetString(rootPath, "GameStatusTable", "");
            List<IMGameTable> saveList;
            if (string.IsNullOrEmpty(tableJson))
            {
                saveList = new List<IMGameTable>();
            }
            else
            {
                saveList = JsonConvert.DeserializeObject<List<IMGameTable>>(tableJson);
            }
            // Entries are matched by ID. A new ID is added as given, including its SaveTime.
            if (!saveList.Any((IMGameTable c) => c.ID == gameSave.ID))
            {
                saveList.Add(gameSave);
            }
            else
            {
                // For an existing ID, only the first match is updated in place. Its SaveTime
                // becomes the current local time rather than the value passed in.
                IMGameTable savedEntry = saveList.FirstOrDefault((IMGameTable c) => c.ID == gameSave.ID);
                savedEntry.PlayerHp = gameSave.PlayerHp;
                savedEntry.MapName = gameSave.MapName;
                savedEntry.PlayerLevel = gameSave.PlayerLevel;
                savedEntry.SaveTime = DateTime.Now;
                savedEntry.Screenshot = gameSave.Screenshot;
                savedEntry.Tag = gameSave.Tag;
                savedEntry.Upgrade = gameSave.Upgrade;
                savedEntry.Jobtitle = gameSave.Jobtitle;
                savedEntry.Gold = gameSave.Gold;
                savedEntry.CupType = gameSave.CupType;
                savedEntry.GameModel = gameSave.GameModel;
                savedEntry.WeeklyNum = gameSave.WeeklyNum;
            }
            SingletonBase<StatusManager>.Instance.GetGameList();
            // The merged list is written to dir, which SaveAllStatus sets to the temp table key.
            this.PlayerPrefsSetString(rootPath, dir, JsonConvert.SerializeObject(saveList));
        }

        /// <summary>
        /// 删除存档，并从存档菜单中移除
        /// </summary>
        /// <param name="id">存档ID</param>
        public void DeleteGameSave(string id)
        {
            List<IMGameTable> saveList = SingletonBase<StatusManager>.Instance.GetGameList();
            // If the ID is not in the table, the method logs and returns, and neither the file nor
            // the table is touched.
            IMGameTable savedEntry = saveList.FirstOrDefault((IMGameTable c) => c.ID == id);
            if (savedEntry == null)
            {
                Debug.Log("not find will delete save");
                return;
            }
            // This builds the same path that PlayerPrefsGetString uses for the key "<ID>_GStatus".
            string file = savedEntry.ID + "_GStatus";
            File.Delete(this.WriteAblePath + "PlayerPrefs/" + file + ".prefs");
            saveList.Remove(savedEntry);
            // The table is rewritten directly to the real key, without a temp file.
            this.PlayerPrefsSetString(this.WriteAblePath, "GameStatusTable", JsonConvert.SerializeObject(saveList));
        }

        /// <summary>
        /// 获取存档菜单
        /// </summary>
        public List<IMGameTable> GetGameList()
        {
            string tableJson = this.PlayerPrefsGetString(this.WriteAblePath, "GameStatusTable", "");
            List<IMGameTable> result;
            // A missing table, or one that PlayerPrefsGetString could not read, gives an empty
            // list. Bad JSON is not caught here.
            if (string.IsNullOrEmpty(tableJson))
            {
                result = new List<IMGameTable>();
            }
            else
            {
                result = JsonConvert.DeserializeObject<List<IMGameTable>>(tableJson);
            }
            return result;
        }

        /// <summary>
        /// 模仿unity的PlayerPrefs中的Get
        /// 避免了修改PlayerPrefs存储路径的尴尬。
        /// </summary>
        /// <param name="rootPath">根路径</param>
        /// <param name="key">键</param>
        /// <param name="defaultValue">文件不存在时的默认值</param>
        public string PlayerPrefsGetString(string rootPath, string key, string defaultValue)
        {
            // Any error while reading or decoding is logged and returns "", not defaultValue.
            // Every caller in this class passes "" anyway.
            try
            {
                // rootPath is joined by plain concatenation, so it must end with a path separator.
                // For example, "/data/" plus "GameStatusTable" gives
                // "/data/PlayerPrefs/GameStatusTable.prefs".
                string path = rootPath + "PlayerPrefs/" + key + ".prefs";
                if (!File.Exists(path))
                {
                    return defaultValue;
                }
                return CryptoHelper.HttpBase64Decode(File.ReadAllText(path, Encoding.UTF8));
            }
            catch (Exception ex)
            {
                Debug.Log("Read StatusManager Error:" + ex.Message + " " + ex.StackTrace);
                return "";
            }
        }


        /// <summary>
        /// Unity的PlayerPrefs工具实现对路径到修改。
        /// 该工具将游戏状态存到另外的目录，不在是pprefs
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public void PlayerPrefsSetString(string rootPath, string key, string value)
        {
            string prefsDir = rootPath + "PlayerPrefs/";
            string prefsFile = prefsDir + key + ".prefs";
            // The value is encoded with CryptoHelper before it is stored as UTF-8 bytes, and
            // PlayerPrefsGetString reverses both steps.
            byte[] bytes = Encoding.UTF8.GetBytes(CryptoHelper.HttpBase64Encode(value));
            if (!Directory.Exists(prefsDir))
            {
                // The directory is created on the first write. Exceptions in this method are not
                // caught, so they reach SaveAllStatus.
                Directory.CreateDirectory(prefsDir);
            }
            if (!File.Exists(prefsFile))
            {
                FileStream fileStream = File.Create(prefsFile);
                fileStream.Write(bytes, 0, bytes.Length);
                fileStream.Close();
                return;
            }
            // An existing file is overwritten completely.
            File.WriteAllBytes(prefsFile, bytes);
        }

        /// <summary>
        /// 复制存档
        /// </summary>
        /// <param name="rootPath">根路径</param>
        /// <param name="source">源键</param>
        /// <param name="target">目标键</param>
        public void PlayerPrefsCopyTo(string rootPath, string source, string target)
        {
            string dir = rootPath + "PlayerPrefs/";
            string sourceFile = dir + source + ".prefs";
            // A missing directory or source file makes this a silent no-op.
            if (!Directory.Exists(dir))
            {
                return;
            }
            if (!File.Exists(sourceFile))
            {
                return;
            }
            string targetFile = dir + target + ".prefs";
            try
            {
                // Copying with overwrite and then deleting works as a move that replaces the
                // target.
                File.Copy(sourceFile, targetFile, true);
                File.Delete(sourceFile);
            }
            catch (Exception ex)
            {
                // If the copy succeeds but the delete fails, the target is already updated and the
                // source file stays behind.
                Debug.Log("Move PlayerPrefs Error:" + ex.Message + " " + ex.StackTrace);
            }
        }

        #endregion

    }
}
