/*
 * The states a GameScreen passes through; GameScreen.Update derives the state from its transition
 * position and whether the screen is exiting or covered.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// Describes the screen transition state.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// The screen is fading or sliding in.
        /// </summary>
        TransitionOn,
        /// <summary>
        /// The screen is fully on.
        /// </summary>
        Active,
        /// <summary>
        /// The screen is fading or sliding out, because it exits or another screen covers it.
        /// </summary>
        TransitionOff,
        /// <summary>
        /// The screen is fully covered and is not drawn.
        /// </summary>
        Hidden,
    }
}
