/*
 * Builds a session key from the static UserID, which callers set beforehand, and a new GUID,
 * signing both with an MD5 digest over a fixed prefix plus those values.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;

namespace Assets.Scripts
{
    public class Session 
    {
        public static int UserID;

        public static string GetSessionKey()
        {
            //NOTE 统一使用哈希 
            string SessionID = Guid.NewGuid().ToString();
            StringBuilder builder = new StringBuilder();

            builder.Append("SESSION_SALT_PLACEHOLDER");
            builder.Append(UserID);
            builder.Append(SessionID);

            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();

            byte[] byteBuffer = Encoding.UTF8.GetBytes(builder.ToString());

            // BitConverter gives dash-separated uppercase hex pairs, and removing the dashes
            // leaves 32 characters, which are lowercased below.
            string Sign = BitConverter.ToString(provider.ComputeHash(byteBuffer)).Replace("-", "");
            //NOTE 格式如下 UserID_SessionID_Sign
            return UserID + "_" + SessionID + "_" + Sign.ToLower();
        }
    }
}
