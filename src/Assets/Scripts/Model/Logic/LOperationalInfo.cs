/*
 * Sends an operation record of user, action, target and message as a form POST to the address read
 * from config. The user starts as machine and account name and becomes the Steam persona name when
 * that call succeeds.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Model.Logic
{
    public class LOperationalInfo
    {
        public static void Operating(string operating,string target,string message)
        {
            // Kept when GetPersonaName throws.
            string user = Environment.MachineName+"-"+ Environment.UserName;

            try
            {
                user = Steamworks.SteamFriends.GetPersonaName();
            }
            catch (Exception)
            {

            } 

           string url = LConfig.GetValue("OperationalInfoUrl") + "OperationalInfo/Operating";
            WWWForm form = new WWWForm();
            form.AddField("user", user);
            form.AddField("operating", operating);
            form.AddField("target", target);
            form.AddField("message", message);
            WWW w = new WWW(url, form);
        }
    }
}
