/*
 * Holds two static, process-wide settings whose defaults are "game" and false.
 */
namespace Assets.Scripts.Model.InstanceModel
{
    public class ConfigManager
    {
        public static string DefaultArea = "game";
        public static bool IsCheckSerialNumber = false;
    }
}
