/*
 * Drives the trial-to-full purchase flow through the Guide, with all state kept static so
 * BeginPurchase can be called from anywhere. A player who passes CanBuyGame goes to the
 * marketplace; any other player gets a warning box that offers a sign-in. The Guide can be open at
 * any moment, so each step that finds it visible sets a Waiting flag instead. Update then replays
 * one pending step per frame once the Guide closes. Update also raises JustBoughtGame for a single
 * frame when the game leaves trial mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    public class BuyMeComponent : GameComponent
    {
        //returned after purchase
        public static bool JustBoughtGame = false;

        /// <summary>
        /// text that appears in the cannot buy box
        /// </summary>
        public static string CannotPurchaseMessage_Title = "Purchase error!";
        public static string CannotPurchaseMessage_NoGamer = "You are not signed in. Please sign in with a profile that can purchase content.";
        public static string CannotPurchaseMessage_NotSignedIn = "You are not connected to Xbox LIVE. Please reconnect so that you can purchase content.";
        public static string CannotPurchaseMessage_DoesNotHavePrivilege = "You do not have purchasing privligese on your account. Please sign in with an account that you can buy stuff with!";

        public static bool JustWentToMarketplace = false;

        public static bool WaitingToShowMessage = false;
        public static bool WaitingToSignIn = false;
        public static bool WaitingToBuy = false;
        public static bool HaveStartedPurchase = false;

        static PlayerIndex ControllingPlayer = PlayerIndex.One;

        static bool StartedInTrial = false;
        static bool LastTrialStatus = false;

        public BuyMeComponent(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            // Recorded on each construction; JustBoughtGame can only be raised if the game was in
            // trial mode at this point.
            StartedInTrial = Guide.IsTrialMode;
        }

        public static bool WaitingToBuyOnceSignedIn;
        public static int CurSignedInGamers = 0;
        /// <summary>
        /// Completion callback for the warning box. Button 0 opens sign-in, while button 1 or a box
        /// closed without a choice ends the purchase attempt; the pending-message flag is cleared
        /// in every case.
        /// </summary>
        static void MessageFinished(IAsyncResult result)
        {
            int? value = Guide.EndShowMessageBox(result);
            if (value.HasValue)
            {
                switch (value.Value)
                {
                    case 0:
                        ShowSignIn();
                        break;
                    case 1:
                        HaveStartedPurchase = false;
                        break;
                }
            }
            else HaveStartedPurchase = false;
            WaitingToShowMessage = false;
        }

        public static void BeginPurchase(PlayerIndex playerIndex)
        {
            // While the Guide is visible the whole attempt is skipped, so a call made then does
            // nothing and is not queued.
            if (!Guide.IsVisible)
            {
                try
                {
                    HaveStartedPurchase = true;
                    ControllingPlayer = playerIndex;
                    //check they're valid
                    if (playerIndex.CanBuyGame())
                    {
                        if (!Guide.IsVisible)
                        {
                            
                            JustWentToMarketplace = true;
                            Guide.ShowMarketplace(playerIndex);
                        }
                        else
                        {
                            WaitingToBuy = true;
                        }
                    }
                    else
                    {
                        //we are having dramas
                        WaitingToBuy = true;
                        // WaitingToBuy is set before the message so that, after a sign-in, Update
                        // retries the marketplace once the Guide closes and the player passes
                        // CanBuyGame.
                        if (!Guide.IsVisible)
                        {
                            ShowMessage(playerIndex);
                        }
                        else
                        {
                            WaitingToShowMessage = true;
                        }
                    }
                }
                catch { }
            }
        }
        private static void ShowMessage(PlayerIndex playerIndex)
        {
            var choices =
                new List<string>(new string[] { "Sign in with a different account", "Cancel" });

            var buttons = choices.Select(s => s);

            string metadata = "";

            // A reason other than the three handled here leaves the message text empty.
            var result = playerIndex.WhyCantIBuyThisGame();
            switch (result)
            {
                case WhyCantIBuyGame.ProfileNotSignedIn:
                    metadata = CannotPurchaseMessage_NoGamer;
                    break;
                case WhyCantIBuyGame.NotConnectedToLIVE:
                    metadata = CannotPurchaseMessage_NotSignedIn;
                    break;
                case WhyCantIBuyGame.DoesNotHavePrivileges:
                    metadata = CannotPurchaseMessage_DoesNotHavePrivilege;
                    break;
            }

            AsyncCallback callback = new AsyncCallback(MessageFinished);
            // Button 0 gets the focus, so accepting the box right away takes the sign-in route.
            Guide.BeginShowMessageBox(playerIndex, CannotPurchaseMessage_Title, metadata,
                buttons, 0, MessageBoxIcon.Warning, callback, null);
        }
        private static void ShowSignIn()
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    WaitingToSignIn = false;
                    // One sign-in pane, not limited to online profiles.
                    Guide.ShowSignIn(1, false);
                }
                catch { }
            }
            else
            {
                WaitingToSignIn = true;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // The flag is cleared first, so a value set below stays true for exactly one Update;
            // readers must check it within that frame.
            if (JustBoughtGame)
            {
                JustBoughtGame = false;
            }

            // LastTrialStatus still holds the previous frame's value, so this fires only on the
            // frame trial mode turns off, e.g. true last frame and false now.
            if (StartedInTrial && !Guide.IsTrialMode && LastTrialStatus)
            {
                JustBoughtGame = true;
            }
            LastTrialStatus = Guide.IsTrialMode;


            if (!Guide.IsVisible)
            {
                try
                {
                    // Pending steps run in the order message, sign-in, buy, one per frame, since
                    // each opens the Guide and the next must wait for it to close.
                    if (WaitingToShowMessage)
                    {
                        WaitingToShowMessage = false;
                        ShowMessage(ControllingPlayer);
                    }
                    else if (WaitingToSignIn)
                    {
                        WaitingToSignIn = false;
                        ShowSignIn();
                    }
                    else if (WaitingToBuy)
                    {
                        WaitingToBuy = false;
                        // A queued purchase whose player still fails CanBuyGame is dropped, not
                        // retried.
                        if (ControllingPlayer.CanBuyGame())
                        {
                            JustWentToMarketplace = true;
                            Guide.ShowMarketplace(ControllingPlayer);
                        }
                    }
                }
                catch { }
            }
        }
    }
}
