/*
 * Shows a sequence of full-screen images from the Intro content folder, fading each in, holding it
 * for a per-image time, then fading it out before moving to the next. Update polls all four
 * gamepads: Start leaves at once, and A or B cuts the current image's hold short. After the last
 * image fades out, the screen exits itself and loads either the press-start flow or the main menu,
 * as chosen by the constructor flag. LoadContent must run before Update and Draw, since it fills
 * the image array and starts the hold timer.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarWrapper
{
	class IntroScreen : GameScreen
	{
		private Texture2D[] introScreens;
		private int curScreen;
		private float screenTransitionAlpha;
		private int timeSinceScreenAppeared;
		private bool FromMenu;
		private bool exiting = false;
		/// <summary>
		/// Hold times in milliseconds, indexed by curScreen and counted from the moment that image
		/// appeared.
		/// </summary>
		private int[] introDelays = new int[] {5000,5000,5000,5000,5000,7000,7000,6000};
		private bool transitioningOn = true;

		public IntroScreen(bool isFromMenu) {
			FromMenu = isFromMenu;

			this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
			this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}

		public override void LoadContent()
		{
			base.LoadContent();
			// Images are loaded by file name without extension, so their order follows the order
			// Directory.GetFiles returns.
			string[] dirs = Directory.GetFiles(Path.Combine(Content.RootDirectory, "Intro"));
			introScreens = new Texture2D[dirs.Length];

			for (int i = 0; i < dirs.Length; i++)
				introScreens[i] = Content.Load<Texture2D>("Intro\\" + Path.GetFileNameWithoutExtension(dirs[i]));

			timeSinceScreenAppeared = Millisecs;
			SoundComponent.StartMusic(GameMusic.IntroMusic);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			bool pressedStart = false;
			bool skipIntro = false;
			for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
			{
				GamePadState gamepadState = GamePad.GetState(player);
				if (gamepadState.IsButtonDown(Buttons.Start))
					pressedStart = true;

				if (gamepadState.IsButtonDown(Buttons.A) || gamepadState.IsButtonDown(Buttons.B))
					skipIntro = true;
			}

			// Fade-in adds 0.02 per Update, so from 0 it takes about 50 updates to reach full
			// opacity. The hold clock starts when the image appears, so the fade-in counts toward
			// the delay.
			if (transitioningOn)
			{
				if (screenTransitionAlpha < 1f)
					screenTransitionAlpha += 0.02f;

				if (Millisecs >= timeSinceScreenAppeared + introDelays[curScreen] || skipIntro)
					transitioningOn = false;
			}
			else
			{
				// Fade-out removes 0.03 per Update, which is quicker than the fade-in.
				if (screenTransitionAlpha > 0f) {
					screenTransitionAlpha -= 0.03f;
				}
				else
				{
				    transitioningOn = true;
				    curScreen++;

				    // Past the last image, step back so Draw keeps a valid index and stay in the
				    // fading-out branch. Later updates arrive here again, and exiting makes the
				    // exit fire only once.
				    if (curScreen >= introScreens.Length) {
				        transitioningOn = false;
				        curScreen--;
						if (!exiting) {
							pressedStart = true;
							exiting = true;
						}
				    }

					timeSinceScreenAppeared = Millisecs;
				}
			}

			if (pressedStart) {
				ExitScreen();

				if (!FromMenu)
					LoadingScreen.Load(this.ScreenManager, true, null, new GameScreen[]{new BackgroundScreen(), new PressStartScreen()});
				else
					LoadingScreen.Load(this.ScreenManager, true, null, new GameScreen[] {new BackgroundScreen(), new MainMenuScreen() });
			}
		}

        

		public override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);
			SpriteBatch.Begin();
			// Uses the smaller of the screen manager's transition alpha and this image's own fade.
			SpriteBatch.Draw(introScreens[curScreen], ScreenRect, new Color(Color.White, Math.Min(Alpha, screenTransitionAlpha)));
			SpriteBatch.End();
		}





	}
}
