// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Input): the Keys the game and the stdin feed use (3.1 values).
namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        None = 0,
        Back = 8,
        Enter = 13,
        Escape = 27,
        PageUp = 33,
        PageDown = 34,
        End = 35,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply = 106,
        Add = 107,
        Subtract = 109,
        Decimal = 110,
        Divide = 111,
    }
}
