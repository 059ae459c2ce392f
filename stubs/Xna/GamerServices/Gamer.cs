// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): Gamer, SignedInGamer, their collections
// and GamerPrivileges. One local profile is signed in on player One (gamertag from XNA_GAMERTAG, default "Player1"),
// not signed in to Xbox LIVE, with a valid random avatar.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(new List<SignedInGamer>
        {
            new SignedInGamer(Environment.GetEnvironmentVariable("XNA_GAMERTAG") is string tag && tag.Length > 0 ? tag : "Player1"),
        });

        internal Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public string Gamertag { get; private set; }

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    public sealed class SignedInGamer : Gamer
    {
        readonly AvatarDescription avatar = AvatarDescription.CreateRandom();
        readonly GamerPrivileges privileges = new GamerPrivileges();

        internal SignedInGamer(string gamertag) : base(gamertag) { }

        public PlayerIndex PlayerIndex { get { return PlayerIndex.One; } }
        public bool IsSignedInToLive { get { return false; } }
        public bool IsGuest { get { return false; } }
        public GamerPrivileges Privileges { get { return privileges; } }
        public AvatarDescription Avatar { get { return avatar; } }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> gamers) : base(gamers) { }
    }

    public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers) : base(gamers) { }

        /// <summary>The gamer signed in on that controller, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                    if (gamer.PlayerIndex == index)
                        return gamer;
                return null;
            }
        }
    }

    /// <summary>What the profile may do on Xbox LIVE: nothing, since it is not signed in to LIVE.</summary>
    public sealed class GamerPrivileges
    {
        internal GamerPrivileges() { }

        public bool AllowPurchaseContent { get { return false; } }
    }
}
