// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): Game, run headless. Run() initializes, then
// steps the game at a fixed 60 Hz paced to the wall clock until Exit(); Tick() steps one frame at once.
// A frame feeds input, updates, draws, and hands the drawn text to the text screen. Exceptions thrown
// by the game propagate out of Run and Tick.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        // Run drops lag beyond this instead of catching up with a burst of frames.
        static readonly TimeSpan MaxLag = TimeSpan.FromMilliseconds(250);

        // Components added before Initialize reaches them; once it has, added components initialize on add.
        readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        bool componentsInitialized;
        bool initializeStarted;
        bool disposed;
        volatile bool exitRequested;
        volatile bool resetElapsedTime;
        TimeSpan totalGameTime;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection(this);
            Content = new ContentManager(Services);
        }

        public GameComponentCollection Components { get; private set; }
        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; private set; }

        /// <summary>The device of the game's IGraphicsDeviceService (its GraphicsDeviceManager).</summary>
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>The headless game always has the focus.</summary>
        public bool IsActive { get { return true; } }

        /// <summary>Initializes the game, then steps it at 60 Hz to the wall clock until Exit().</summary>
        public void Run()
        {
            EnsureInitialized();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan next = TimeSpan.Zero;
            while (!exitRequested)
            {
                TimeSpan now = clock.Elapsed;
                if (resetElapsedTime || now - next > MaxLag)
                {
                    resetElapsedTime = false;
                    next = now;
                }
                if (now < next)
                {
                    Thread.Sleep(next - now);
                    continue;
                }
                Tick();
                next += Step;
            }
        }

        /// <summary>Steps one frame (initializing first if that is not yet done).</summary>
        public void Tick()
        {
            EnsureInitialized();
            totalGameTime += Step;
            GameTime gameTime = new GameTime(totalGameTime, Step, totalGameTime, Step);
            InputFeed.NextFrame();
            Guide.NextFrame();
            try
            {
                Update(gameTime);
                Draw(gameTime);
                Guide.DrawOverlay();
            }
            catch
            {
                // The next game (the crash screen) starts on a clean frame.
                TextScreen.DiscardFrame();
                throw;
            }
            TextScreen.EndFrame();
        }

        /// <summary>Makes Run return after the current frame.</summary>
        public void Exit()
        {
            exitRequested = true;
        }

        /// <summary>Lets Run start its pacing afresh, so time lost (e.g. loading) is not caught up.</summary>
        public void ResetElapsedTime()
        {
            resetElapsedTime = true;
        }

        /// <summary>Unloads the content of the game and its drawable components.</summary>
        public void Dispose()
        {
            if (!initializeStarted || disposed)
                return;
            disposed = true;
            foreach (DrawableGameComponent component in Components.Snapshot().OfType<DrawableGameComponent>())
                component.UnloadLoadedContent();
            UnloadContent();
        }

        /// <summary>Initializes the components added so far (and those they add), then loads content.</summary>
        protected virtual void Initialize()
        {
            while (true)
            {
                IGameComponent component;
                lock (notYetInitialized)
                {
                    if (notYetInitialized.Count == 0)
                    {
                        componentsInitialized = true;
                        break;
                    }
                    component = notYetInitialized[0];
                    notYetInitialized.RemoveAt(0);
                }
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        /// <summary>Updates the Enabled updateable components by UpdateOrder.</summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (IUpdateable component in Components.Snapshot().OfType<IUpdateable>().OrderBy(c => c.UpdateOrder))
                if (component.Enabled)
                    component.Update(gameTime);
        }

        /// <summary>Draws the Visible drawable components by DrawOrder.</summary>
        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IDrawable component in Components.Snapshot().OfType<IDrawable>().OrderBy(c => c.DrawOrder))
                if (component.Visible)
                    component.Draw(gameTime);
        }

        void EnsureInitialized()
        {
            if (initializeStarted)
                return;
            initializeStarted = true;
            Initialize();
        }

        internal void OnComponentAdded(IGameComponent component)
        {
            lock (notYetInitialized)
            {
                if (!componentsInitialized)
                {
                    notYetInitialized.Add(component);
                    return;
                }
            }
            component.Initialize();
        }

        internal void OnComponentRemoved(IGameComponent component)
        {
            lock (notYetInitialized)
                notYetInitialized.Remove(component);
        }
    }
}
