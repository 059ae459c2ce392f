/*
 * The sounds and music tracks SoundComponent plays. Several effects may be registered under one
 * GameSound (BodyHit has 43), and one is picked at random. GameMusic values are the keys of
 * SoundComponent's cue table, so their numbers are fixed.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// The sound effects of the game.
    /// </summary>
    public enum GameSound
    {
        MenuChangeValue,
        MenuCancel,
        MenuSelect,
        MenuSelect2,
        MenuChangeValue2,
        MenuCancel2,
        Thunder,
        DryThunder,
        LanvaVikPickup,
        BodyHit,
    }

    /// <summary>
    /// The music tracks of the game, numbered as SoundComponent's cue table keys them.
    /// </summary>
    public enum GameMusic
    {
        /// <summary>
        /// The menus' music ("menu_music").
        /// </summary>
        MenuMusic = 0,
        /// <summary>
        /// The music during a level ("game_music").
        /// </summary>
        GameplayMusic = 1,
        /// <summary>
        /// The intro slides' music ("intro_music").
        /// </summary>
        IntroMusic = 2,
    }
}
