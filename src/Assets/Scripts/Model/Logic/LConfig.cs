using System.Linq;
using Assets.Scripts.Model.Entity;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 逻辑类 - 配置: named settings from the Config table (Config.csv, one Name/Value row each).
    /// A missing name reads as "" (0 for the numbers).
    /// </summary>
    public class LConfig
    {
        /// <summary>
        /// The Value of the first row with this Name, or "".
        /// </summary>
        public static string GetValue(string name)
        {
            EConfig config = LBase.ListAll<EConfig>().FirstOrDefault(c => c.Name == name);
            if (config == null || config.Value == null)
            {
                return "";
            }
            return config.Value;
        }

        /// <summary>
        /// Storefront SDK to use: "steam", "tencent" or "gog".
        /// </summary>
        public static string PlatformName
        {
            get { return GetValue("PlatformName"); }
        }

        public static string Version
        {
            get { return GetValue("Version"); }
        }

        /// <summary>
        /// Language code used when the settings hold none, e.g. "zh_CN".
        /// </summary>
        public static string Language
        {
            get { return GetValue("Language"); }
        }

        /// <summary>
        /// "InPackage" when sounds load from the built-in resources.
        /// </summary>
        public static string SoundSource
        {
            get { return GetValue("SoundSource"); }
        }

        /// <summary>
        /// "worldDropPercent,selfDropPercent".
        /// </summary>
        public static string DropConfiguration
        {
            get { return GetValue("DropConfiguration"); }
        }

        public static float LifeRecoverDeltaTime
        {
            get { return GetFloat("LifeRecoverDeltaTime"); }
        }

        public static float Damage_AttackCorrection
        {
            get { return GetFloat("Damage_AttackCorrection"); }
        }

        public static float Damage_LevelDefendCoefficient
        {
            get { return GetFloat("Damage_LevelDefendCoefficient"); }
        }

        public static float Damage_MinDerateScale
        {
            get { return GetFloat("Damage_MinDerateScale"); }
        }

        public static float Damage_MaxDerateScale
        {
            get { return GetFloat("Damage_MaxDerateScale"); }
        }

        public static float Damage_MinCriticalScale
        {
            get { return GetFloat("Damage_MinCriticalScale"); }
        }

        public static float Damage_MaxCriticalScale
        {
            get { return GetFloat("Damage_MaxCriticalScale"); }
        }

        public static float Damage_RandomRange
        {
            get { return GetFloat("Damage_RandomRange"); }
        }

        private static float GetFloat(string name)
        {
            return GetValue(name).ToFloat();
        }
    }
}
