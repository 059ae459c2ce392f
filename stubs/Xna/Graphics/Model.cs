// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): Model with its bones, meshes,
// mesh parts and their collections. A model holds its bone hierarchy and effects; drawing does nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A model: bones (parents before children), meshes and a user Tag.</summary>
    public sealed class Model
    {
        internal Model(IList<ModelBone> bones, IList<ModelMesh> meshes)
        {
            Bones = new ModelBoneCollection(bones);
            Meshes = new ModelMeshCollection(meshes);
            Root = bones[0];
        }

        /// <summary>
        /// The blank model the content stand-in returns: one root bone (index 0, identity) and one
        /// mesh on it with one part, whose Effect is the BasicEffect in the mesh's Effects[0].
        /// </summary>
        internal static Model CreatePlaceholder()
        {
            ModelBone root = new ModelBone(0, null, Matrix.Identity);
            ModelMeshPart part = new ModelMeshPart(new BasicEffect(null, null));
            ModelMesh mesh = new ModelMesh(root, part);
            return new Model(new[] { root }, new[] { mesh });
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }
        public ModelBone Root { get; private set; }
        public object Tag { get; set; }

        /// <summary>Each bone's transform relative to the model: its own transform times its parent's.</summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
            {
                ModelBone bone = Bones[i];
                destinationBoneTransforms[i] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }

    /// <summary>One bone: its place in the model and its transform relative to its parent.</summary>
    public sealed class ModelBone
    {
        internal ModelBone(int index, ModelBone parent, Matrix transform)
        {
            Index = index;
            Parent = parent;
            Transform = transform;
        }

        public int Index { get; private set; }
        internal ModelBone Parent { get; private set; }
        internal Matrix Transform { get; private set; }
    }

    /// <summary>A mesh: its parts, the distinct effects they use, its bone and its buffers.</summary>
    public sealed class ModelMesh
    {
        readonly List<Effect> effects = new List<Effect>();

        internal ModelMesh(ModelBone parentBone, params ModelMeshPart[] parts)
        {
            ParentBone = parentBone;
            MeshParts = new ModelMeshPartCollection(parts);
            Effects = new ModelEffectCollection(effects);
            foreach (ModelMeshPart part in parts)
                part.Mesh = this;
            UpdateEffects();
        }

        public ModelBone ParentBone { get; private set; }
        public ModelMeshPartCollection MeshParts { get; private set; }
        public ModelEffectCollection Effects { get; private set; }
        public VertexBuffer VertexBuffer { get; internal set; }
        public IndexBuffer IndexBuffer { get; internal set; }

        /// <summary>Draws every part with its effect: nothing is drawn here.</summary>
        public void Draw() { }

        /// <summary>Effects lists each part's effect once, in part order (as when a part's Effect is set).</summary>
        internal void UpdateEffects()
        {
            effects.Clear();
            foreach (ModelMeshPart part in MeshParts)
                if (part.Effect != null && !effects.Contains(part.Effect))
                    effects.Add(part.Effect);
        }
    }

    /// <summary>One part of a mesh: its effect and where its primitives lie in the buffers.</summary>
    public sealed class ModelMeshPart
    {
        Effect effect;

        internal ModelMeshPart(Effect effect)
        {
            this.effect = effect;
        }

        internal ModelMesh Mesh { get; set; }

        public Effect Effect
        {
            get { return effect; }
            set
            {
                effect = value;
                if (Mesh != null)
                    Mesh.UpdateEffects();
            }
        }

        public int BaseVertex { get; internal set; }
        public int NumVertices { get; internal set; }
        public int StartIndex { get; internal set; }
        public int PrimitiveCount { get; internal set; }
        public int StreamOffset { get; internal set; }
        public int VertexStride { get; internal set; }
        public VertexDeclaration VertexDeclaration { get; internal set; }
    }

    /// <summary>A model's bones by index.</summary>
    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones) : base(bones) { }
    }

    /// <summary>A model's meshes by index.</summary>
    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes) : base(meshes) { }
    }

    /// <summary>A mesh's parts by index.</summary>
    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> parts) : base(parts) { }
    }

    /// <summary>The effects a mesh's parts use; it follows the parts' Effect.</summary>
    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects) : base(effects) { }
    }
}
