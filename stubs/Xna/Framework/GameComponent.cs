// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): the game component interfaces,
// GameComponent, DrawableGameComponent and GameComponentCollection.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
    }

    /// <summary>A part of the game that is updated every frame while Enabled.</summary>
    public class GameComponent : IGameComponent, IUpdateable
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }
        public bool Enabled { get; set; }
        public int UpdateOrder { get; set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    /// <summary>A game component that also draws while Visible; Initialize loads its content once.</summary>
    public class DrawableGameComponent : GameComponent, IDrawable
    {
        bool contentLoaded;

        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }
        public bool Visible { get; set; }
        public int DrawOrder { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            if (!contentLoaded)
            {
                contentLoaded = true;
                LoadContent();
            }
        }

        /// <summary>Unloads the content once it was loaded (the game calls this when it is disposed).</summary>
        internal void UnloadLoadedContent()
        {
            if (!contentLoaded)
                return;
            contentLoaded = false;
            UnloadContent();
        }

        public virtual void Draw(GameTime gameTime) { }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
    }

    /// <summary>
    /// The game's components. Adding and removing lock, since the game's loader threads add components
    /// while the loop runs; the loop works on a Snapshot. The owning game hears of each add and remove.
    /// </summary>
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        readonly object sync = new object();
        readonly Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        internal IGameComponent[] Snapshot()
        {
            lock (sync)
            {
                IGameComponent[] copy = new IGameComponent[Items.Count];
                Items.CopyTo(copy, 0);
                return copy;
            }
        }

        protected override void InsertItem(int index, IGameComponent item)
        {
            if (item == null) throw new ArgumentNullException("item");
            lock (sync)
            {
                if (Items.Contains(item))
                    throw new ArgumentException("Cannot add the same game component to a game component collection multiple times.");
                base.InsertItem(index, item);
            }
            game.OnComponentAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent item;
            lock (sync)
            {
                item = Items[index];
                base.RemoveItem(index);
            }
            game.OnComponentRemoved(item);
        }
    }
}
