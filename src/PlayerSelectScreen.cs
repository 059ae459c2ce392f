/*
 * A screen with one-second transitions on and off. Its Update and Draw only defer to GameScreen,
 * so it draws nothing of its own.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Audio;
using AvatarWrapper.PhysicObjects;
using JigLibX.Physics;


namespace AvatarWrapper
{
    class PlayerSelectScreen : GameScreen
    {
        /// <summary>
        /// Sets only the transition timings; the base class handles everything else.
        /// </summary>
        public PlayerSelectScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
