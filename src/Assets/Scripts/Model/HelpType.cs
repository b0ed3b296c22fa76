/*
 * Help prompt kinds numbered from 1; zero matches no member.
 */
namespace Assets.Scripts.Model
{
    public enum HelpType
    {
        Image = 1, // 图片操作提示
        Gif = 2,   // 动画操作提示
    }
}
