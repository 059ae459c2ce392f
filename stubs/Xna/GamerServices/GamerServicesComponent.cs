// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): GamerServicesComponent, the component that
// pumps gamer services. Here the services need no pumping; the Guide is driven by Game's frame hooks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
