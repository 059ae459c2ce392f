// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Net): NetworkSession as a type. No session can be made
// here (the game passes null: no multiplayer is offered), so its members are never reached.
namespace Microsoft.Xna.Framework.Net
{
    public sealed class NetworkSession
    {
        NetworkSession() { }

        public bool IsHost { get { return false; } }

        public NetworkSessionState SessionState { get { return NetworkSessionState.Ended; } }

        public void EndGame() { }
    }

    public enum NetworkSessionState
    {
        Playing = 1,
        Ended = 2,
    }
}
