// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): ContainmentType, PlaneIntersectionType.
namespace Microsoft.Xna.Framework
{
    /// <summary>How one bounding volume relates to another.</summary>
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects,
    }

    /// <summary>Which side of a plane a bounding volume lies on.</summary>
    public enum PlaneIntersectionType
    {
        Front,
        Back,
        Intersecting,
    }
}
