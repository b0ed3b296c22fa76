/*
 * Tip display modes numbered 0 to 2; Tips is the default.
 */
namespace Assets.Scripts.Model
{
    public enum TipsShowType
    {
        Tips = 0, // Tips提示
        Subtitles  = 1, // 字幕提示
        ShowInGameScreen = 2,
    }
}
