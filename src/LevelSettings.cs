/*
 * Holds the chosen level environment in one static field, written through Set.
 */
namespace AvatarWrapper
{
    public static class LevelSettings
    {
        public static LevelEnviron environ;
        public static void Set(LevelEnviron env)
        {
            environ = env;
        }
    }
}
