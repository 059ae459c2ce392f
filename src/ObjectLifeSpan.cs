/*
 * How long an object submitted to the renderer stays submitted. The game's own enum, beside
 * SunBurn's: SunBurn.ToSunBurnLifeSpan maps it for SunBurn, and the objects drawn outside SunBurn
 * keep it as it is.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// The life span of a submitted renderable object.
    /// </summary>
    public enum ObjectLifeSpan
    {
        /// <summary>
        /// Drawn for the current frame only.
        /// </summary>
        Frame,
        /// <summary>
        /// Kept until the scene is cleared.
        /// </summary>
        Scene,
    }
}
