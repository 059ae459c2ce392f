/*
 * The four mountains of the game. StaticMountainManager names the content folders of the slices
 * after these names, and the high score boards are numbered by value + 1.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// The level (mountain) being played.
    /// </summary>
    public enum LevelEnviron
    {
        Matterhorn = 0,
        Fiji = 1,
        Denali = 2,
        Cyprus = 3,
    }
}
