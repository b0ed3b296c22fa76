/*
 * Holds compile-time string constants shared by the scripts, so the names used for tags, states,
 * ground and ladder kinds, camera blocks, colours and resource paths are spelled in one place.
 * Each value is const, so it is copied into the calling code at compile time, and changing one
 * means the callers must be rebuilt too. None of the values are checked here; each must match
 * exactly the name it stands for elsewhere, including case.
 */
namespace Assets.Scripts
{
    /// <summary>
    /// 字符串常料
    /// </summary>
	public class StringConstant
	{
        /// <summary>
        /// DramaTrigger passes this to FindGameObjectsWithTag, so it must match the tag set on the
        /// player object in the editor.
        /// </summary>
        public const string Player = "Player";
        public const string Hprestore_now = "Hprestore_now";
        public const string Sprint = "Sprint";
        public const string Walk_out = "Walk_out";
        public const string Transmit_out = "Transmit_out";
        public const string Warp_out = "Warp_out";
        public const string Hprestore_End = "Hprestore_End";
        public const string Jump1 = "Jump1";
        public const string Jump2 = "Jump2";
        public const string Jump3 = "Jump3";
        public const string Jump4 = "Jump4";
        public const string StandBy = "StandBy";
        public const string Dead2 = "Dead2";
        public const string Landing2 = "Landing2";
        public const string SkillCanEnd = "SkillCanEnd";
        /// <summary>
        /// The leading or trailing underscores in this and similar constants are part of the stored
        /// value.
        /// </summary>
        public const string _Caster = "_Caster";
        public const string CS = "CS";
        public const string skillid = "skillid";
        public const string NPCStandBy = "NPCStandBy";
        /// <summary>
        /// Holds a single underscore character.
        /// </summary>
        public const string _ = "_";
        public const string CharManager = "CharManager";
        public const string _Goust = "_Goust";
        public const string EnvironmentAware = "EnvironmentAware";
        public const string DefaultGround = "DefaultGround";
        public const string GrainsOfSandGround = "GrainsOfSandGround";
        public const string RockGround = "RockGround";
        public const string WoodGround = "WoodGround";
        public const string MetalGround = "MetalGround";
        public const string ShallowWaterGround = "ShallowWaterGround";
        public const string GrassGround = "GrassGround";
        public const string ClimbEnd = "ClimbEnd";
        public const string Empty = "";
        public const string _Obs = "_Obs";
        public const string Rock = "Rock";
        public const string RockLadder = "RockLadder";
        public const string MetalLadder = "MetalLadder";
        public const string Metal = "Metal";
        public const string WoodLadder = "WoodLadder";
        public const string Wood = "Wood";
        /// <summary>
        /// This is the only value that starts with an @ sign, and the sign is part of the value.
        /// </summary>
        public const string JumpFromWall = "@JumpFromWall";
        /// <summary>
        /// This value, PropsIconPath and MapLogoPath end with a slash, so a name can be appended
        /// directly.
        /// </summary>
        public const string SoundClips_Motion_ = "SoundClips/Motion/";
        public const string TouchWallJumpTimes = "TouchWallJumpTimes";
        public const string TouchWall = "TouchWall";
        public const string TransmissionPoint_ = "TransmissionPoint_";
        public const string gateexit_ = "gateexit_";
        public const string chest_small_ = "chest_small_";
        public const string Porps_magicdoor = "Porps_magicdoor";
        /// <summary>
        /// These colour names are plain lowercase strings, not Color values.
        /// </summary>
        public const string green = "green";
        public const string white = "white";
        public const string yellow = "yellow";
        public const string UI_Select = "UI_Select";
        public const string PropsIconPath = "PropsIcon/";
        public const string MapLogoPath = "MapLogo/";
        public const string UI_glow_blue = "UI_glow_blue";
        public const string red = "red";
        /// <summary>
        /// Air and Ground are the only values ending with a colon.
        /// </summary>
        public const string Air = "Air:";
        public const string Ground = "Ground:";
        public const string Float = "Float";
        /// <summary>
        /// The camera block names all share the CameraBlock prefix: single-axis names with their
        /// two sides, then the four corners.
        /// </summary>
        public const string CameraBlockYStop = "CameraBlockYStop";
        public const string CameraBlockYStopTop = "CameraBlockYStopTop";
        public const string CameraBlockYStopBottom = "CameraBlockYStopBottom";
        public const string CameraBlockXStop = "CameraBlockXStop";
        public const string CameraBlockXStopLeft = "CameraBlockXStopLeft";
        public const string CameraBlockXStopRight = "CameraBlockXStopRight";
        public const string CameraBlockStopLeftBottom = "CameraBlockStopLeftBottom";
        public const string CameraBlockStopRightBottom = "CameraBlockStopRightBottom";
        public const string CameraBlockStopRightTop = "CameraBlockStopRightTop";
        public const string CameraBlockStopLeftTop = "CameraBlockStopLeftTop";
        public const string Hit_white = "Hit_white";
    }
}
