// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Design): src/SunBurn.cs imports this namespace but uses
// nothing from it; this internal type only makes the namespace exist.
namespace Microsoft.Xna.Framework.Design
{
    internal static class NamespacePlaceholder { }
}
