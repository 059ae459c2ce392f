/*
 * Keeps one shared, static set of particle systems, one per particle kind, and routes each new
 * particle to the system chosen by its ParticleType. Load must run first: it stores the game,
 * content and graphics device and builds the list that AddParticle, Update and Draw all use.
 * Overloads that take several types pick one of them at random before adding. Update and Draw pass
 * through to every system, and Draw sets each system's camera first.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace AvatarWrapper
{
    class ParticleEngine
    {
        /// <summary>
        /// Indexed by the integer value of ParticleType. It stays null until Load runs.
        /// </summary>
        static List<ParticleSystem> particleEngines;
        static Game Game;
        static ContentManager Content;
        static GraphicsDevice GraphicsDevice;

        public ParticleEngine()
        {        

        }

        public static void Load(Game game, ContentManager content, GraphicsDevice graphics)
        {
            GraphicsDevice = graphics;
            Game = game;
            Content = content;

            particleEngines = new List<ParticleSystem>();

            // Lookup is by list position, so these calls must stay in the same order as the
            // ParticleType numeric values noted beside them.
            AddParticleSystem("StinkCloud", ParticleType.StinkCloud); // 0
            AddParticleSystem("StinkCloudLarge", ParticleType.BigStinkCloud); // 1
            AddParticleSystem("StinkCloudSmall", ParticleType.StinkCloudSmall); // 2
            AddParticleSystem("BadPickup", ParticleType.BadPickup); // 3
            AddParticleSystem("Lightning", ParticleType.Lightning); //4
            AddParticleSystem("GoodPickup1", ParticleType.GoodPickup1); // 5
            AddParticleSystem("GoodPickup2", ParticleType.GoodPickup2); // 6
            AddParticleSystem("GoodPickup3", ParticleType.GoodPickup3); // 7
            AddParticleSystem("GoodPickup4", ParticleType.GoodPickup4); // 8
        }

        static void AddParticleSystem(string name, ParticleType type)
        {
            ParticleSystem system = new ParticleSystem(Game, Content, GraphicsDevice, name);

            // Each system's content is loaded as it is created, before it can receive particles.
            system.LoadContent();

            particleEngines.Add(system);
        }

        static Random rand = new Random();

        public static void AddParticle(Vector3 position, Vector3 velocity, ParticleType type)
        {
            particleEngines[(int)type].AddParticle(position, velocity);
        }

        public static void AddParticle(Vector3 position, Vector3 velocity, ParticleType type1, ParticleType type2, ParticleType type3, ParticleType type4)
        {
            ParticleType addType = type1;
            // rand.Next(0, 4) returns 0 to 3. Values 0, 1 and 2 pick type2, type3 and type4, and 3
            // keeps type1, giving each type a one-in-four chance.
            switch (rand.Next(0, 4))
            {
                case 0:
                    addType = type2;
                    break;
                case 1:
                    addType = type3;
                    break;
                case 2:
                    addType = type4;
                    break;

            }
            AddParticle(position, velocity, addType);
        }

        public static void AddParticle(Vector3 position, Vector3 velocity, ParticleType type1, ParticleType type2, ParticleType type3)
        {
            ParticleType addType = type1;
            // Values 0 and 1 pick type2 and type3, and 2 keeps type1, so each type has a
            // one-in-three chance.
            switch (rand.Next(0, 3))
            {
                case 0:
                    addType = type2;
                    break;
                case 1:
                    addType = type3;
                    break;

            }
            AddParticle(position, velocity, addType);
        }

        public static void AddParticle(Vector3 position, Vector3 velocity, ParticleType type1, ParticleType type2)
        {
            // Next(0, 2) returns 0 or 1: 1 gives type1 and 0 gives type2.
            ParticleType addType = rand.Next(0, 2) > 0 ? type1 : type2;
            AddParticle(position, velocity, addType);
        }

        public static void AddParticle(Vector3 position, Vector3 velocity, Int32 numParams, params ParticleType[] types)
        {
            // Picks uniformly over the array. With an empty array, Next returns 0 and the index
            // then throws.
            ParticleType addType = types[rand.Next(0, types.Length)];
            AddParticle(position, velocity, addType);
        }

        public static void Update(GameTime gameTime)
        {
            foreach (ParticleSystem system in particleEngines)
            {
                system.Update(gameTime);
            
            }
        }

        public static void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            foreach (ParticleSystem system in particleEngines)
            {
                // The camera is set on each system right before it draws, so all systems share the
                // view and projection passed in.
                system.SetCamera(view, projection);
                system.Draw(gameTime);
            }
        }
    }
}
