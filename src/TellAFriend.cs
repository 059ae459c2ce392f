/*
 * Opens the Guide's compose-message screen so the controlling player can send a given text. The
 * component's constructor stores itself in TellAFriend's static fields, so it must exist before
 * TellAFriend.BeginPrompt is called. A request that cannot be shown at once, because the Guide is
 * already up or the player is not on Live, is held in flags. Update retries it once the Guide
 * closes and the player is signed in. Exceptions from Guide calls are swallowed, and the pending
 * flags remain set for the next retry.
 */
using System.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarWrapper
{
    public class TellAFriend
    {
        public static Game game;
        public static TellAFriendComponent tafc;
        public static void BeginPrompt(PlayerIndex idx, string Message)
        {
            tafc.BeginPrompt(idx, Message);
        }
    }

    public class TellAFriendComponent : GameComponent
    {
        /// <summary>
        /// Counts sign-in prompts attempted, both deferred and shown.
        /// </summary>
        int numberOfTries = 0;
        bool showFriendPrompt = false;
        bool needToSignIn = false;
        public string Message = "";
        PlayerIndex? curControllingPlayer = null;

        public TellAFriendComponent(Game g)
            : base(g)
        {
            TellAFriend.game = g;
            TellAFriend.tafc = this;
        }

        public void BeginPrompt(PlayerIndex idx, string msg)
        {
            Message = msg;
            curControllingPlayer = idx;
            // When the Guide is already showing, the prompt waits for Update to open it later.
            if (!Guide.IsVisible)
            {
                try
                {
                    ShowMessage(idx);
                }
                catch
                {
                }
            }
            else
            {
                showFriendPrompt = true;
                return;
            }
        }

        private void ShowMessage(PlayerIndex? idx)
        {
            if (idx.HasValue)
            {
                PlayerIndex dude = idx.Value;
                if (idx.Value.IsSignedIntoLive() == false)
                {
                    showFriendPrompt = true;
                    if (!Guide.IsVisible)
                    {
                        try
                        {
                            // Opens a single sign-in pane limited to online profiles.
                            // showFriendPrompt stays set, so the message opens after sign-in.
                            Guide.ShowSignIn(1, true);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        numberOfTries++;
                        needToSignIn = true;
                        return;
                    }

                }
                else
                {
                    // showFriendPrompt is cleared only if the compose screen opens without
                    // throwing. Otherwise Update tries again.
                    Guide.ShowComposeMessage(dude, Message, null);
                    showFriendPrompt = false;
                }

            }
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Once the player is on Live, no further sign-in prompt is needed.
            if (curControllingPlayer.HasValue)
                if (curControllingPlayer.Value.IsSignedIntoLive())
                    needToSignIn = false;
            if (needToSignIn == true)
            {
                if (!Guide.IsVisible)
                {
                    try
                    {
                        numberOfTries++;
                        Guide.ShowSignIn(1, true);
                        needToSignIn = false;
                    }
                    catch { }
                }
            }
            if (showFriendPrompt == true)
            {
                // Only BeginPrompt and ShowMessage set showFriendPrompt, and both run after
                // curControllingPlayer is assigned, so it has a value here.
                PlayerIndex idx = curControllingPlayer.Value;
                // The compose screen waits until sign-in has completed and the Guide has closed.
                if (idx.IsSignedIntoLive() == true)
                {
                    if (!Guide.IsVisible)
                    {
                        try
                        {
                            ShowMessage(curControllingPlayer);
                        }
                        catch
                        {
                        }
                        return;
                    }
                }

            }
        }
    }
}
