/*
 * Keeps the one storage device the game saves to. BeginStorageDeviceSelection asks the Guide's
 * storage device selector, unless a request is already open; while the Guide is showing something
 * else the request waits and the component's Update opens the selector once the Guide is free.
 * When the selector completes, a chosen device makes the state Selected; no device makes it
 * Cancelled and raises OnCancel, so the game can tell the player that saving is off. Screens poll
 * GetStorageState until it leaves IsRequested, then open containers on GetStorageDevice, or let
 * UseFile open one and hand them the path of a file in it.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace AvatarWrapper
{
    /// <summary>
    /// Where the storage device selection stands.
    /// </summary>
    public enum StorageDeviceState
    {
        /// <summary>
        /// No device has been asked for yet.
        /// </summary>
        NotSelected,
        /// <summary>
        /// The selector has been asked for and has not completed yet.
        /// </summary>
        IsRequested,
        /// <summary>
        /// A device was chosen; GetStorageDevice returns it.
        /// </summary>
        Selected,
        /// <summary>
        /// The player closed the selector without choosing a device.
        /// </summary>
        Cancelled,
    }

    class StorageComponent : GameComponent
    {
        #region Fields
        /// <summary>
        /// The container the game keeps its options and high scores in.
        /// </summary>
        public const string DataContainerName = "TMGFMM - Data";

        private static volatile StorageDeviceState state = StorageDeviceState.NotSelected;
        private static StorageDevice storageDevice;
        /// <summary>
        /// Set when a request came while the Guide was visible; Update opens the selector later.
        /// </summary>
        private static volatile bool showPending = false;
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Raised when the selector completes without a device.
        /// </summary>
        public static event EventHandler OnCancel;
        #endregion

        #region Initialization
        public StorageComponent(Game game)
            : base(game)
        {
        }
        #endregion

        #region Selection
        /// <summary>
        /// Asks the player for a storage device. Does nothing while a request is still open, so
        /// several controllers pressing at once open one selector.
        /// </summary>
        public static void BeginStorageDeviceSelection()
        {
            lock (syncRoot)
            {
                if (state == StorageDeviceState.IsRequested)
                    return;

                state = StorageDeviceState.IsRequested;
            }

            if (Guide.IsVisible)
                showPending = true;
            else
                ShowSelector();
        }

        /// <summary>
        /// Opens the selector; if the Guide turned visible in the meantime, the request waits for
        /// the next Update.
        /// </summary>
        private static void ShowSelector()
        {
            showPending = false;
            try
            {
                Guide.BeginShowStorageDeviceSelector(SelectorCompleted, null);
            }
            catch (GuideAlreadyVisibleException)
            {
                showPending = true;
            }
        }

        /// <summary>
        /// Completion of the selector: it may run on another thread, or at once inside
        /// BeginShowStorageDeviceSelector.
        /// </summary>
        private static void SelectorCompleted(IAsyncResult result)
        {
            StorageDevice device = Guide.EndShowStorageDeviceSelector(result);

            lock (syncRoot)
            {
                storageDevice = device;
                state = device != null ? StorageDeviceState.Selected : StorageDeviceState.Cancelled;
            }

            if (device == null && OnCancel != null)
                OnCancel(null, EventArgs.Empty);
        }
        #endregion

        #region Update
        /// <summary>
        /// Opens a selector that had to wait for the Guide.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (showPending && !Guide.IsVisible)
                ShowSelector();
        }
        #endregion

        #region Queries
        /// <summary>
        /// Gets where the storage device selection stands.
        /// </summary>
        public static StorageDeviceState GetStorageState()
        {
            return state;
        }

        /// <summary>
        /// Gets the chosen device; null unless the state is Selected.
        /// </summary>
        public static StorageDevice GetStorageDevice()
        {
            return storageDevice;
        }
        #endregion

        #region Files
        /// <summary>
        /// Opens a container on the chosen device and calls use with the path of a file in it,
        /// closing the container afterwards. Without a device nothing is opened or called.
        /// Exceptions from opening the container or from use reach the caller.
        /// </summary>
        /// <returns>Whether a device was selected, so that use was called.</returns>
        public static bool UseFile(string containerName, string fileName, Action<string> use)
        {
            if (state != StorageDeviceState.Selected)
                return false;

            using (StorageContainer container = storageDevice.OpenContainer(containerName))
                use(Path.Combine(container.Path, fileName));
            return true;
        }
        #endregion
    }
}
