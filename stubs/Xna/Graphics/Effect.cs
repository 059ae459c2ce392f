// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): Effect, its parameters,
// techniques and passes, EffectPool and BasicEffect. An effect keeps the values it is given and draws
// nothing; its parameters exist from the first time they are named.
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A shader effect with one technique of one pass.</summary>
    public class Effect
    {
        /// <summary>Builds a blank effect, or a copy of cloneSource's parameter values when it is given.</summary>
        protected Effect(GraphicsDevice graphicsDevice, Effect cloneSource)
        {
            Parameters = new EffectParameterCollection();
            CurrentTechnique = new EffectTechnique();
            if (cloneSource != null)
                Parameters.CopyFrom(cloneSource.Parameters);
        }

        /// <summary>The blank effect the content stand-in returns for an effect asset.</summary>
        internal static Effect CreatePlaceholder()
        {
            return new Effect(null, null);
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void End() { }

        /// <summary>A new effect with its own copy of this one's parameter values.</summary>
        public virtual Effect Clone(GraphicsDevice device)
        {
            return new Effect(device, this);
        }
    }

    /// <summary>One named effect parameter; it keeps the last value set.</summary>
    public sealed class EffectParameter
    {
        internal EffectParameter(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        /// <summary>The last value set (null before any).</summary>
        internal object Value { get; private set; }

        public void SetValue(float value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Texture value) { Value = value; }
        public void SetValue(float[] value) { Value = value.Clone(); }
        public void SetValue(Vector2[] value) { Value = value.Clone(); }

        internal void CopyValueFrom(EffectParameter other) { Value = other.Value; }
    }

    /// <summary>An effect's parameters by name; a name not seen before makes a new parameter.</summary>
    public sealed class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection() { }

        public EffectParameter this[string name]
        {
            get
            {
                lock (parameters)
                {
                    EffectParameter parameter;
                    if (!parameters.TryGetValue(name, out parameter))
                    {
                        parameter = new EffectParameter(name);
                        parameters.Add(name, parameter);
                    }
                    return parameter;
                }
            }
        }

        internal void CopyFrom(EffectParameterCollection source)
        {
            lock (source.parameters)
            {
                foreach (EffectParameter p in source.parameters.Values)
                    this[p.Name].CopyValueFrom(p);
            }
        }
    }

    /// <summary>A technique: its passes.</summary>
    public sealed class EffectTechnique
    {
        internal EffectTechnique()
        {
            Passes = new EffectPassCollection(new EffectPass());
        }

        public EffectPassCollection Passes { get; private set; }
    }

    /// <summary>One rendering pass; Begin and End set nothing.</summary>
    public sealed class EffectPass
    {
        internal EffectPass() { }

        public void Begin() { }
        public void End() { }
    }

    /// <summary>A technique's passes, by index and in order.</summary>
    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        readonly EffectPass[] passes;

        internal EffectPassCollection(params EffectPass[] passes)
        {
            this.passes = passes;
        }

        public int Count { get { return passes.Length; } }
        public EffectPass this[int index] { get { return passes[index]; } }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return ((IEnumerable<EffectPass>)passes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Shares parameters between effects (none are shared here).</summary>
    public class EffectPool
    {
    }

    /// <summary>The built-in effect: transforms, material, texture and lighting switches, kept as set.</summary>
    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device, null)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            DiffuseColor = Vector3.One;
            Alpha = 1f;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public float Alpha { get; set; }
        public bool TextureEnabled { get; set; }
        public Texture2D Texture { get; set; }
        public bool LightingEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }

        /// <summary>Turns lighting on with the standard three-light rig (the lights themselves are not kept).</summary>
        public void EnableDefaultLighting()
        {
            LightingEnabled = true;
        }
    }
}
