/*
 * Shows the SunBurn splash component, then hands off to the intro. LoadContent creates the
 * component with ShowDuringDevelopment set to false and adds it to the game's components. Update
 * checks the static DisplayComplete flag each frame; once it is true, this screen exits and
 * LoadingScreen loads a new IntroScreen.
 */
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Rendering;


namespace AvatarWrapper
{
    public class SunburnSplashScreen : GameScreen
    {
        SplashScreenGameComponent splashScreenGameComponent;

        public override void LoadContent()
        {
            base.LoadContent();

            splashScreenGameComponent = new SplashScreenGameComponent(this.ScreenManager.Game, SunBurn.GraphicsDeviceManager);
            splashScreenGameComponent.ShowDuringDevelopment = false;
            this.ScreenManager.Game.Components.Add(splashScreenGameComponent);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // DisplayComplete is static, so it is read from the class rather than from this
            // screen's component instance.
            bool splashScreenDone = SplashScreenGameComponent.DisplayComplete;

            if (splashScreenDone)
            {
                ExitScreen();
                LoadingScreen.Load(ScreenManager, false, null, 
                    new IntroScreen(false));
            }
        }
    }
}
