/*
 * The bloom post-process shared by every screen. TransitionTo sets a target preset: the settings
 * in use blend from where they are toward it over TransitionTime with BloomSettings.Lerp, and the
 * flag says whether bloom stays on once the blend is done (a blur for a popup) or turns off (back
 * to the plain picture). TransitionTo may come before LoadContent, since screens ask for a look in
 * their constructors while the loader thread is still running. Draw advances the blend once per
 * frame, however many screens call it, and while bloom is on runs its passes over what has been
 * drawn so far: the back buffer is resolved, the bright parts are extracted into a half-size
 * target, blurred horizontally and vertically, and combined with the resolved picture back onto
 * the screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    static class BloomComponent
    {
        #region Fields
        /// <summary>
        /// How long a blend from one preset to another takes.
        /// </summary>
        static readonly TimeSpan TransitionTime = TimeSpan.FromSeconds(0.5);

        /// <summary>
        /// Number of taps of the Gaussian blur; the blur effect reads this many offsets and
        /// weights.
        /// </summary>
        const int BlurSampleCount = 15;

        static readonly object syncRoot = new object();

        static BloomSettings startSettings = BloomSettings.PresetSettings[0];
        static BloomSettings targetSettings = BloomSettings.PresetSettings[0];
        /// <summary>
        /// 0 at the start of a blend, 1 once the target is reached.
        /// </summary>
        static float transition = 1f;
        /// <summary>
        /// Whether bloom stays on when the blend is done.
        /// </summary>
        static bool targetEnabled = false;
        /// <summary>
        /// Whether the passes run: on from a TransitionTo that keeps bloom on until a blend that
        /// turns it off has finished.
        /// </summary>
        static bool enabled = false;
        /// <summary>
        /// Total game time of the last frame that advanced the blend, so that several Draw calls in
        /// one frame advance it once.
        /// </summary>
        static TimeSpan lastAdvanceTime = TimeSpan.MinValue;

        static volatile bool isLoaded = false;
        static GraphicsDevice graphicsDevice;
        static SpriteBatch spriteBatch;

        static Effect bloomExtractEffect;
        static Effect gaussianBlurEffect;
        static Effect bloomCombineEffect;

        static ResolveTexture2D resolveTarget;
        static RenderTarget2D renderTarget1;
        static RenderTarget2D renderTarget2;

        static float[] sampleWeights = new float[BlurSampleCount];
        static Vector2[] sampleOffsets = new Vector2[BlurSampleCount];
        #endregion

        #region Content
        /// <summary>
        /// Loads the effects and creates the render targets; the passes run only after this.
        /// </summary>
        public static void LoadContent(Game game)
        {
            graphicsDevice = game.GraphicsDevice;
            spriteBatch = new SpriteBatch(graphicsDevice);

            bloomExtractEffect = game.Content.Load<Effect>("Bloom\\BloomExtract");
            gaussianBlurEffect = game.Content.Load<Effect>("Bloom\\GaussianBlur");
            bloomCombineEffect = game.Content.Load<Effect>("Bloom\\BloomCombine");

            // The resolve target matches the screen; the bloom works at half size, which is
            // cheaper and blurs further for the same number of taps.
            Viewport viewport = graphicsDevice.Viewport;
            int width = viewport.Width;
            int height = viewport.Height;

            resolveTarget = new ResolveTexture2D(graphicsDevice, width, height, 1, SurfaceFormat.Color);
            renderTarget1 = new RenderTarget2D(graphicsDevice, width / 2, height / 2, 1, SurfaceFormat.Color);
            renderTarget2 = new RenderTarget2D(graphicsDevice, width / 2, height / 2, 1, SurfaceFormat.Color);

            isLoaded = true;
        }
        #endregion

        #region Transition
        /// <summary>
        /// Starts a blend from the settings in use toward the given preset.
        /// </summary>
        /// <param name="settings">The preset to reach.</param>
        /// <param name="keepBloomOn">
        /// True to keep bloom on with the preset; false to turn it off once the blend is done.
        /// </param>
        public static void TransitionTo(BloomSettings settings, bool keepBloomOn)
        {
            lock (syncRoot)
            {
                startSettings = CurrentSettings;
                targetSettings = settings;
                transition = 0f;
                targetEnabled = keepBloomOn;

                if (keepBloomOn)
                    enabled = true;
            }
        }

        /// <summary>
        /// The settings in use: the blend between the start and the target.
        /// </summary>
        static BloomSettings CurrentSettings
        {
            get
            {
                if (transition >= 1f)
                    return targetSettings;

                return BloomSettings.Lerp(startSettings, targetSettings, transition);
            }
        }

        /// <summary>
        /// Moves the blend on by this frame's time, once per frame.
        /// </summary>
        static void Advance(GameTime gameTime)
        {
            if (gameTime.TotalGameTime == lastAdvanceTime)
                return;
            lastAdvanceTime = gameTime.TotalGameTime;

            if (transition < 1f)
            {
                transition += (float)(gameTime.ElapsedGameTime.TotalSeconds / TransitionTime.TotalSeconds);
                if (transition >= 1f)
                    transition = 1f;
            }

            if (transition >= 1f && !targetEnabled)
                enabled = false;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Runs the bloom over everything drawn so far this frame.
        /// </summary>
        public static void Draw(GameTime gameTime)
        {
            BloomSettings settings;
            lock (syncRoot)
            {
                Advance(gameTime);

                if (!enabled)
                    return;

                settings = CurrentSettings;
            }

            if (!isLoaded)
                return;

            // Take what the screens have drawn so far.
            graphicsDevice.ResolveBackBuffer(resolveTarget);

            // Pass 1: keep only the parts brighter than the threshold.
            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(settings.BloomThreshold);
            DrawFullscreenQuad(resolveTarget, renderTarget1, bloomExtractEffect);

            // Pass 2: blur them horizontally.
            SetBlurParameters(1f / renderTarget1.Width, 0, settings.BlurAmount);
            DrawFullscreenQuad(renderTarget1.GetTexture(), renderTarget2, gaussianBlurEffect);

            // Pass 3: and vertically.
            SetBlurParameters(0, 1f / renderTarget1.Height, settings.BlurAmount);
            DrawFullscreenQuad(renderTarget2.GetTexture(), renderTarget1, gaussianBlurEffect);

            // Pass 4: combine the blurred bloom with the original picture on the screen.
            graphicsDevice.SetRenderTarget(0, null);

            bloomCombineEffect.Parameters["BloomIntensity"].SetValue(settings.BloomIntensity);
            bloomCombineEffect.Parameters["BaseIntensity"].SetValue(settings.BaseIntensity);
            bloomCombineEffect.Parameters["BloomSaturation"].SetValue(settings.BloomSaturation);
            bloomCombineEffect.Parameters["BaseSaturation"].SetValue(settings.BaseSaturation);
            bloomCombineEffect.Parameters["BaseTexture"].SetValue(resolveTarget);

            Viewport viewport = graphicsDevice.Viewport;
            DrawQuad(renderTarget1.GetTexture(), viewport.Width, viewport.Height, bloomCombineEffect);
        }

        /// <summary>
        /// Draws a texture over the whole of a render target with an effect, then resolves the
        /// target back to the screen.
        /// </summary>
        static void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            graphicsDevice.SetRenderTarget(0, renderTarget);

            DrawQuad(texture, renderTarget.Width, renderTarget.Height, effect);

            graphicsDevice.SetRenderTarget(0, null);
        }

        /// <summary>
        /// Draws a texture stretched over width by height pixels through an effect.
        /// </summary>
        static void DrawQuad(Texture2D texture, int width, int height, Effect effect)
        {
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();

            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);

            spriteBatch.End();

            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }

        /// <summary>
        /// Fills the blur effect's taps along one direction: the centre tap and pairs either side,
        /// weighted by a Gaussian curve whose width is the blur amount, the weights summing to 1.
        /// </summary>
        /// <param name="dx">One texel across, or 0.</param>
        /// <param name="dy">One texel down, or 0.</param>
        /// <param name="blurAmount">Standard deviation of the curve, in texels.</param>
        static void SetBlurParameters(float dx, float dy, float blurAmount)
        {
            float theta = Math.Max(blurAmount, 0.0001f);

            sampleWeights[0] = Gaussian(0, theta);
            sampleOffsets[0] = Vector2.Zero;
            float totalWeight = sampleWeights[0];

            for (int i = 0; i < BlurSampleCount / 2; i++)
            {
                float weight = Gaussian(i + 1, theta);
                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;
                totalWeight += weight * 2;

                // Pair i samples i + 1 texels either side of the centre.
                Vector2 delta = new Vector2(dx, dy) * (i + 1);
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            for (int i = 0; i < BlurSampleCount; i++)
                sampleWeights[i] /= totalWeight;

            gaussianBlurEffect.Parameters["SampleWeights"].SetValue(sampleWeights);
            gaussianBlurEffect.Parameters["SampleOffsets"].SetValue(sampleOffsets);
        }

        /// <summary>
        /// The normal distribution with standard deviation theta, at n.
        /// </summary>
        static float Gaussian(float n, float theta)
        {
            return (float)(Math.Exp(-(n * n) / (2 * theta * theta)) /
                           (theta * Math.Sqrt(2 * Math.PI)));
        }
        #endregion
    }
}
