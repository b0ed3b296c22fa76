using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Lemon;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Achievement progress in AchievementManager's record: counters (kills, deaths, farthest
    /// gate, best licence) and the EAchievement rows, which finish when a DoAchievement value
    /// reaches the row's Value and are then reported to the platform as "ACHIEVEMENT_" + ID.
    /// </summary>
    public class LAchievement
    {
        /// <summary>
        /// The achievement records of the save.
        /// </summary>
        public static List<IMAchievement> AchievementList()
        {
            return SingletonBase<AchievementManager>.Instance.AchievementData.AchievementList;
        }

        /// <summary>
        /// Progress for every unfinished achievement of type. KillTheMonster counts up by value
        /// (or addNum when given) toward its Value; ObtainALicense finishes for the Value's licence
        /// at the same or a better cup; the other types finish when value equals their Value.
        /// </summary>
        public static void DoAchievement(AchievementType type, string value, int addNum = 0)
        {
            bool changed = false;
            foreach (EAchievement achievement in LBase.ListAll<EAchievement>().Where(c => c.Type == type).ToList())
            {
                IMAchievement record = GetOrCreateRecord(achievement);
                if (record.IsFinished)
                {
                    continue;
                }
                bool isFinished;
                if (type == AchievementType.KillTheMonster)
                {
                    int add = addNum > 0 ? addNum : ToInt(value);
                    int current = ToInt(record.Value) + add;
                    record.Value = current.ToString();
                    if (!string.IsNullOrEmpty(achievement.StatID))
                    {
                        PlatformSdk.SetStat(achievement.StatID, current);
                    }
                    isFinished = current >= ToInt(achievement.Value);
                }
                else if (type == AchievementType.ObtainALicense)
                {
                    record.StringValue = value;
                    isFinished = IsLicenseReached(value, achievement.Value);
                }
                else
                {
                    record.StringValue = value;
                    isFinished = value == achievement.Value;
                }
                changed = true;
                if (isFinished)
                {
                    FinishAchievement(record);
                }
            }
            if (changed)
            {
                SingletonBase<AchievementManager>.Instance.Save();
            }
        }

        /// <summary>
        /// Marks the record finished and new, reports it to the platform and saves.
        /// </summary>
        public static void FinishAchievement(IMAchievement achievement)
        {
            if (achievement == null)
            {
                return;
            }
            achievement.IsFinished = true;
            achievement.IsNew = true;
            PlatformSdk.SetAchievement("ACHIEVEMENT_" + achievement.ID);
            SingletonBase<AchievementManager>.Instance.Save();
        }

        /// <summary>
        /// The value an ObtainALicense achievement is compared with: "LicenseType_CupType".
        /// </summary>
        public static string GetObtainALicenseValue(LicenseType licenseType, LicenseCupType cupType)
        {
            return licenseType + "_" + cupType;
        }

        /// <summary>
        /// One more monster killed.
        /// </summary>
        public static void AddKilled()
        {
            SingletonBase<AchievementManager>.Instance.AchievementData.KilledTotalNum++;
        }

        /// <summary>
        /// One more player death.
        /// </summary>
        public static void AddPlayerDead()
        {
            SingletonBase<AchievementManager>.Instance.AchievementData.DeadTotalNum++;
            SingletonBase<AchievementManager>.Instance.Save();
        }

        /// <summary>
        /// Keeps license as the best licence when its type is higher, or the same with a better cup.
        /// </summary>
        public static void AddLicense(IMRoleLicense license)
        {
            if (license == null)
            {
                return;
            }
            IMAchievementData data = SingletonBase<AchievementManager>.Instance.AchievementData;
            if (data.MaxLicense == null || IsBetterLicense(license, data.MaxLicense))
            {
                data.MaxLicense = new IMRoleLicense() { LicenseID = license.LicenseID, CupType = license.CupType };
                SingletonBase<AchievementManager>.Instance.Save();
            }
        }

        /// <summary>
        /// Records the gate (and map block) reached when it is at least as far as the farthest so
        /// far.
        /// </summary>
        public static void AddArrivals(int gateID, string blockName)
        {
            IMAchievementData data = SingletonBase<AchievementManager>.Instance.AchievementData;
            if (gateID < data.FarthestArrivalGate)
            {
                return;
            }
            if (gateID == data.FarthestArrivalGate && blockName == data.FarthestArrivalBlock)
            {
                return;
            }
            data.FarthestArrivalGate = gateID;
            data.FarthestArrivalBlock = blockName;
            SingletonBase<AchievementManager>.Instance.Save();
        }

        private static IMAchievement GetOrCreateRecord(EAchievement achievement)
        {
            List<IMAchievement> list = AchievementList();
            IMAchievement record = list.FirstOrDefault(c => c.ID == achievement.ID);
            if (record == null)
            {
                record = new IMAchievement() { ID = achievement.ID, Value = "0" };
                list.Add(record);
            }
            return record;
        }

        private static bool IsBetterLicense(IMRoleLicense license, IMRoleLicense best)
        {
            ELicense entity = license.Entity();
            ELicense bestEntity = best.Entity();
            if (entity == null || bestEntity == null)
            {
                return entity != null;
            }
            if (entity.Type != bestEntity.Type)
            {
                return entity.Type > bestEntity.Type;
            }
            return license.CupType > best.CupType;
        }

        private static bool IsLicenseReached(string value, string required)
        {
            LicenseType type;
            LicenseCupType cup;
            LicenseType requiredType;
            LicenseCupType requiredCup;
            if (TryParseLicenseValue(value, out type, out cup) && TryParseLicenseValue(required, out requiredType, out requiredCup))
            {
                return type == requiredType && cup >= requiredCup;
            }
            return value == required;
        }

        private static bool TryParseLicenseValue(string value, out LicenseType type, out LicenseCupType cup)
        {
            type = LicenseType.TraineeHunterLicense;
            cup = LicenseCupType.None;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            string[] parts = value.Split('_');
            return parts.Length == 2 && Enum.TryParse(parts[0], out type) && Enum.TryParse(parts[1], out cup);
        }

        private static int ToInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }
    }
}
