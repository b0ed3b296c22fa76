/*
 * Looks up localized text by tag for the current game language. On first use it loads every
 * ELanguageInfo row into a static dictionary and reuses it afterward. Language names come from
 * reflecting over ELanguageInfo's properties, so each property other than ID, IsChange and Tag
 * counts as one language. Steam language names are mapped to game codes, with zh_CN as the
 * fallback.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;

namespace Assets.Scripts.Model.Logic
{
    public class LLanguageInfo
    {
        /// <summary>
        /// Keyed by Tag and shared by all calls; GetValue fills it once, when it is still empty.
        /// </summary>
        static Dictionary<string, ELanguageInfo> languageCache = new Dictionary<string, ELanguageInfo>();
        public static string GetValue(string tag)
        {
            if (tag == null)
                return "";
            // The load happens only while the cache is empty; a duplicate Tag would make Add
            // throw.
            if (languageCache.Count==0)
            {
                foreach (var info in LBase.ListAll<ELanguageInfo>())
                {
                    languageCache.Add(info.Tag, info);
                }
            }
 
            // An unknown tag is returned unchanged, so the raw tag is shown rather than a blank.
            if (!languageCache.ContainsKey(tag))
                return tag;
           // Asks the row for its value under LGame.CurrentLanguage; a null value yields null, not
           // an empty string.
           return languageCache[tag].GetValue(LGame.CurrentLanguage)?.ToString();
        }
        /// <summary>
        /// 获取所有支持的语言名
        /// </summary>
        public static List<string> ListAllLanguage()
        {
            List<string> returnResult = new List<string>();

            //可以反射实体工具类取值
            System.Reflection.PropertyInfo[]   Pros = typeof(ELanguageInfo).GetProperties();

            foreach(System.Reflection.PropertyInfo pro in Pros)
            {
                // Any other public property added to ELanguageInfo would be listed as a language.
                if (pro.Name == "ID" || pro.Name == "IsChange" || pro.Name == "Tag")
                    continue;
                returnResult.Add(pro.Name);
            }

            return returnResult;
        }
        /// <summary>
        /// steam语言转换为游戏语言
        /// </summary>
        public static string SteamToGameLanguage(string steam)
        {
            Dictionary<string, string> language = new Dictionary<string, string>();

            language.Add("schinese", "zh_CN");
            language.Add("english", "en");
            language.Add("spanish", "es");
            language.Add("russian", "ru");
            language.Add("tchinese", "zh_TW");
            language.Add("finnish", "fi");
            language.Add("french", "fr");
            language.Add("german", "de");
            language.Add("japanese", "ja");
            language.Add("portuguese", "pt");
            language.Add("brazilian", "pt_BR");
            language.Add("koreana", "ko");

            // An unlisted name such as "italian" falls back to "zh_CN".
            if (language.ContainsKey(steam))
                return language[steam];
            else
                return "zh_CN";

        }
    }
}
