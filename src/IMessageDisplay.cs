/*
 * The service through which code shows a short notification line; MessageDisplayComponent provides
 * it and registers itself in the game's services under this type.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// Interface used by components that display notification messages.
    /// </summary>
    interface IMessageDisplay
    {
        /// <summary>
        /// Shows a message, formatted with String.Format from the parameters.
        /// </summary>
        void ShowMessage(string message, params object[] parameters);
    }
}
