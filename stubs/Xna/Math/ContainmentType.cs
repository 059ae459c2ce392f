// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): ContainmentType.
namespace Microsoft.Xna.Framework
{
    /// <summary>How one bounding volume relates to another.</summary>
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects,
    }
}
