// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Content): ContentManager. No art ships, so a
// load returns a blank placeholder of the asked type (a Curve holds 1 everywhere), except a Model whose RootDirectory/name.obj exists:
// its mesh (Wavefront OBJ subset: "v x y z", "f a b c", 1-based) becomes the model's Tag as
// Dictionary<string, object> { "Vertices": Vector3[], "Indices": int[] }. Names take '\' or '/'; each
// asset is made once and cached until Unload; the game's loader threads load while the loop runs, so loads lock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly object sync = new object();
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, "")
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
            if (rootDirectory == null) throw new ArgumentNullException("rootDirectory");
            RootDirectory = rootDirectory;
        }

        /// <summary>The folder assets are found in, relative to the current directory as set.</summary>
        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName)) throw new ArgumentNullException("assetName");
            string name = assetName.Replace('\\', '/');
            string key = typeof(T).FullName + ":" + name;
            lock (sync)
            {
                object asset;
                if (!loaded.TryGetValue(key, out asset))
                {
                    asset = Create(typeof(T), name);
                    loaded.Add(key, asset);
                }
                return (T)asset;
            }
        }

        /// <summary>Disposes every disposable asset loaded so far and forgets them all; later loads make them anew.</summary>
        public virtual void Unload()
        {
            lock (sync)
            {
                foreach (object asset in loaded.Values)
                {
                    IDisposable disposable = asset as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
                loaded.Clear();
            }
        }

        object Create(Type type, string name)
        {
            if (type == typeof(Texture2D))
                return Texture2D.CreatePlaceholder();
            if (type == typeof(SpriteFont))
                return SpriteFont.CreatePlaceholder();
            if (type == typeof(Effect))
                return Effect.CreatePlaceholder();
            if (type == typeof(Model))
            {
                Model model = Model.CreatePlaceholder();
                string objPath = Path.Combine(RootDirectory, name.Replace('/', Path.DirectorySeparatorChar)) + ".obj";
                if (File.Exists(objPath))
                    model.Tag = ReadObj(objPath);
                return model;
            }
            if (type == typeof(Curve))
                return new Curve(1f);
            return Activator.CreateInstance(type, nonPublic: true);
        }

        /// <summary>Vertices and triangle indices (0-based) of an OBJ file; faces of more than three corners are fanned.</summary>
        static Dictionary<string, object> ReadObj(string path)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<int> indices = new List<int>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 4 && parts[0] == "v")
                    vertices.Add(new Vector3(ParseFloat(parts[1]), ParseFloat(parts[2]), ParseFloat(parts[3])));
                else if (parts.Length >= 4 && parts[0] == "f")
                {
                    for (int i = 3; i < parts.Length; i++)
                    {
                        indices.Add(ParseIndex(parts[1]));
                        indices.Add(ParseIndex(parts[i - 1]));
                        indices.Add(ParseIndex(parts[i]));
                    }
                }
            }
            return new Dictionary<string, object>
            {
                { "Vertices", vertices.ToArray() },
                { "Indices", indices.ToArray() },
            };
        }

        static float ParseFloat(string s)
        {
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // "7", "7/1" and "7//2" all name vertex 7 (1-based).
        static int ParseIndex(string s)
        {
            int slash = s.IndexOf('/');
            return int.Parse(slash < 0 ? s : s.Substring(0, slash), CultureInfo.InvariantCulture) - 1;
        }
    }
}
