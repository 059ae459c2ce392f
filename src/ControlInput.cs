/*
 * The input types of Control: the snapshot of one frame's input that Control.Update fills, the
 * device the controlling player uses, and the logical gamer slots LogicalGamer maps to pads.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace AvatarWrapper
{
    /// <summary>
    /// One frame of the controlling player's input, as Control.Update reads it. A buttonhit field
    /// is set on the frame a button is pressed and again at the key-repeat rate while it is held;
    /// a buttondown field is set for as long as the button is held.
    /// </summary>
    public struct ControlInput
    {
        #region Directions
        /// <summary>
        /// The direction pressed this frame with key repeat (d-pad, left thumbstick or keys), Y
        /// pointing down; zero when nothing is pressed.
        /// </summary>
        public Vector2 Velocity;
        /// <summary>
        /// The direction held, Y pointing down; zero when nothing is held.
        /// </summary>
        public Vector2 dir;
        #endregion

        #region Held Buttons
        public bool buttondown_A;
        public bool buttondown_X;
        #endregion

        #region Pressed Buttons
        public bool buttonhit_A;
        public bool buttonhit_B;
        public bool buttonhit_X;
        public bool buttonhit_Y;
        public bool buttonhit_start;
        /// <summary>
        /// The Back button.
        /// </summary>
        public bool buttonhit_select;
        public bool buttonhit_leftstick;
        public bool buttonhit_leftshoulder;
        public bool buttonhit_rightshoulder;
        /// <summary>
        /// Right thumbstick up (Page Up on a keyboard).
        /// </summary>
        public bool buttonhit_zoomin;
        /// <summary>
        /// Right thumbstick down (Page Down on a keyboard).
        /// </summary>
        public bool buttonhit_zoomout;
        /// <summary>
        /// Right thumbstick click (End on a keyboard).
        /// </summary>
        public bool buttonhit_zoomdefault;
        #endregion
    }

    /// <summary>
    /// The device the controlling player plays with; Control binds its keys by it.
    /// </summary>
    public enum ControllingDevice
    {
        GamePad,
        USBKeyboard,
        ChatPad,
    }

    /// <summary>
    /// The logical players of the game, which LogicalGamer maps to the pads they hold.
    /// </summary>
    public enum LogicalGamerIndex
    {
        One,
        Two,
        Three,
        Four,
    }
}
