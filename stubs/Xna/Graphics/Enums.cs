// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): the device state and format enums
// the game and the other stand-ins use (only the values in use).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { Zero, One, SourceAlpha, InverseSourceAlpha }

    public enum BlendFunction { Add }

    public enum CompareFunction { Always, GreaterEqual }

    public enum CullMode { None, CullClockwiseFace, CullCounterClockwiseFace }

    [Flags]
    public enum ClearOptions { Target = 1 }

    public enum PrimitiveType { PointList, LineList, TriangleList }

    public enum TextureFilter { Linear, Anisotropic }

    public enum TextureAddressMode { Wrap }

    public enum ShaderProfile { PS_3_0, VS_3_0 }

    public enum DepthFormat { Depth24Stencil8 }

    public enum SurfaceFormat { Color }
}
