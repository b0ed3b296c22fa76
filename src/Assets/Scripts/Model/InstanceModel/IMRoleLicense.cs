/*
 * Records a license a role has earned, with its cup type, and resolves the static license record
 * on demand.
 */
using System;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts.Model.InstanceModel
{
    [Serializable()]

    /// <summary>
    /// 角色的证书
    /// </summary>
    public class IMRoleLicense
    {
        /// <summary>
        /// 证书ID
        /// </summary>
        public int LicenseID { get; set; }

        /// <summary>
        /// 获得的证书类型
        /// </summary>
        public LicenseCupType CupType { get; set; }

        /// <summary>
        /// Looks the record up by LicenseID on every call; nothing is cached.
        /// </summary>
        public ELicense Entity()
        {
            return LBase.Get<ELicense>(LicenseID);
        }
    }
}
