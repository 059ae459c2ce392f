using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AvatarWrapper
{
    class RumbleComponent : GameComponent
    {
        struct RumbleController
        {
            public PlayerIndex controllerIndex;
            public int timeSinceStart;
            public float intensity;
            public TimeSpan duration;
        }
        public static bool IsEnabled = true;
        private static RumbleController[] controllers = new RumbleController[4];

        // If set to true, the rumble component will not run.
        public static bool IsInAttractMode = false;

        /// <summary>
        /// Sets the vibration motor speeds on a gamepad.  
        /// PlayerIndex controller: The controller to set vibration
        /// float value: The strength to vibrate (0 < x < 1.0).
        /// TimeSpan duration: The amount of time to vibrate.
        /// </summary>
        public static void SetVibration(PlayerIndex controller, float value, TimeSpan duration)
        {
            if (IsEnabled)
            {
                int i = PlayerIndexToIndex(controller);
                if (controllers[i].intensity < value)
                {
                    controllers[i].intensity = value;
                    controllers[i].duration = duration;
                    controllers[i].timeSinceStart = Environment.TickCount;
                }
            }
        }

        public RumbleComponent(Game game)
          : base(game)
        {
            for (int i = 0; i < 4; i++)
            {
              controllers[i] = new RumbleController();
              controllers[i].controllerIndex = IndexToPlayerIndex(i);
            }
        }

        /// <summary>
        /// Converts a PlayIndex enum into a integer index starting at zero.
        /// </summary>
        private static int PlayerIndexToIndex(PlayerIndex index)
        {
            switch (index)
            {
            case PlayerIndex.One:
              return 0;
            case PlayerIndex.Two:
              return 1;
            case PlayerIndex.Three:
              return 2;
            case PlayerIndex.Four:
              return 3;
            default:
              return 0;
            }
        }

        /// <summary>
        /// Converts index integers to PlayerIndex types. 
        /// </summary>
        private static PlayerIndex IndexToPlayerIndex(int index)
        {
            switch (index)
            {
            case 0:
              return PlayerIndex.One;
            case 1:
              return PlayerIndex.Two;
            case 2:
              return PlayerIndex.Three;
            case 3:
              return PlayerIndex.Four;
            default:
              return PlayerIndex.One;
            }
        }

        /// <summary>
        /// Decreases the duration a controller is vibrated.  If the duration has expired stop vibrating the controller.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (!IsInAttractMode)
            {
                for (int i = 0; i < controllers.Length; i++)
                {
                  if (Environment.TickCount >= controllers[i].timeSinceStart + controllers[i].duration.TotalMilliseconds)
                    controllers[i].intensity = 0;

                  GamePad.SetVibration(controllers[i].controllerIndex, controllers[i].intensity, controllers[i].intensity);
                }
            }
        }
    }
}
