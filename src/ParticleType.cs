/*
 * The particle systems of ParticleEngine. ParticleEngine.Load creates one system per value, in this
 * order, and indexes its list by the value, so the order must match.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// Selects the particle system a particle is added to.
    /// </summary>
    public enum ParticleType
    {
        StinkCloud,
        BigStinkCloud,
        StinkCloudSmall,
        BadPickup,
        Lightning,
        GoodPickup1,
        GoodPickup2,
        GoodPickup3,
        GoodPickup4,
    }
}
