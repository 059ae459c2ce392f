// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): the avatar types. Descriptions are random
// bytes, animations hold identity bone transforms and advance their time, the renderer draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female = 0,
        Male = 1,
    }

    public class AvatarDescription
    {
        const int DescriptionSize = 1021;   // the size of an avatar description in XNA 3.1
        readonly byte[] description;

        public AvatarDescription(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            description = (byte[])data.Clone();
        }

        public static AvatarDescription CreateRandom()
        {
            return CreateRandom(Random.Shared.Next(2) == 0 ? AvatarBodyType.Female : AvatarBodyType.Male);
        }

        /// <summary>Random bytes; the first byte's low bit holds the body type.</summary>
        public static AvatarDescription CreateRandom(AvatarBodyType bodyType)
        {
            byte[] data = new byte[DescriptionSize];
            Random.Shared.NextBytes(data);
            data[0] = (byte)((data[0] & ~1) | (int)bodyType);
            return new AvatarDescription(data);
        }

        public byte[] Description { get { return (byte[])description.Clone(); } }

        public bool IsValid { get { return description.Length == DescriptionSize; } }
    }

    public enum AvatarRendererState
    {
        Ready = 1,
    }

    /// <summary>Renders nothing; it is ready at once and keeps its matrices.</summary>
    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;

        public AvatarRenderer(AvatarDescription avatarDescription) : this(avatarDescription, true) { }

        public AvatarRenderer(AvatarDescription avatarDescription, bool useLoadingEffect)
        {
            if (avatarDescription == null)
                throw new ArgumentNullException("avatarDescription");
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public AvatarRendererState State { get { return AvatarRendererState.Ready; } }
        public bool IsDisposed { get; private set; }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("AvatarRenderer");
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public enum AvatarAnimationPreset
    {
        Stand0,
    }

    /// <summary>A preset animation: every preset lasts three seconds and holds identity bone transforms.</summary>
    public class AvatarAnimation
    {
        static readonly ReadOnlyCollection<Matrix> identityBones = MakeIdentityBones();
        readonly TimeSpan length = TimeSpan.FromSeconds(3);
        TimeSpan position;

        public AvatarAnimation(AvatarAnimationPreset animationPreset) { }

        public ReadOnlyCollection<Matrix> BoneTransforms { get { return identityBones; } }
        public AvatarExpression Expression { get { return new AvatarExpression(); } }

        /// <summary>Advances the position; a looping animation wraps at its length, another stops there.</summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            position += elapsedAnimationTime;
            if (loop)
                position = TimeSpan.FromTicks(position.Ticks % length.Ticks);
            else if (position > length)
                position = length;
        }

        static ReadOnlyCollection<Matrix> MakeIdentityBones()
        {
            Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            return new ReadOnlyCollection<Matrix>(bones);
        }
    }

    /// <summary>The face an animation shows; the stand-in's renderer draws none, so it carries no data.</summary>
    public struct AvatarExpression
    {
    }
}
