/*
 * Holds one named set of bloom post-processing parameters, a table of preset sets, and a per-field
 * blend between two sets. Lerp builds a fresh value and fills each of the six float fields through
 * SmartLerp, which forwards to MathHelperExtensions.Lerp with 0 and 1 as its first two arguments.
 * Lerp never copies Name, so a blended result has a null Name.
 */
using Microsoft.Xna.Framework;

namespace AvatarWrapper
{
    public struct BloomSettings
    {
        public string Name;

        public float BloomThreshold;
        public float BlurAmount;
        public float BloomIntensity;
        public float BaseIntensity;
        public float BloomSaturation;
        public float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        /// <summary>
        /// Only the six float fields are blended, each with the same trans factor. The result
        /// starts from the default struct value, so its Name stays null.
        /// </summary>
        public static BloomSettings Lerp(BloomSettings x0, BloomSettings x1, float trans)
        {
             BloomSettings bloomSetting = new BloomSettings();

             bloomSetting.BaseIntensity = BloomSettings.SmartLerp(x0.BaseIntensity, x1.BaseIntensity, trans);
             bloomSetting.BaseSaturation = BloomSettings.SmartLerp(x0.BaseSaturation, x1.BaseSaturation, trans);
             bloomSetting.BloomIntensity = BloomSettings.SmartLerp(x0.BloomIntensity, x1.BloomIntensity, trans);
             bloomSetting.BloomSaturation = BloomSettings.SmartLerp(x0.BloomSaturation, x1.BloomSaturation, trans);
             bloomSetting.BloomThreshold = BloomSettings.SmartLerp(x0.BloomThreshold, x1.BloomThreshold, trans);
             bloomSetting.BlurAmount = BloomSettings.SmartLerp(x0.BlurAmount, x1.BlurAmount, trans);

             return bloomSetting;
        }

        /// <summary>
        /// The fixed 0 and 1 passed ahead of the two endpoints make v the blend position within a
        /// 0-to-1 range; the exact mapping is decided by MathHelperExtensions.Lerp.
        /// </summary>
        public static float SmartLerp(float v1, float v2, float v)
        {
                return MathHelperExtensions.Lerp(0, 1, v1, v2, v);
        }


        /// <summary>
        /// Presets are picked by position in this array, and each row's values follow the
        /// constructor's parameter order. For example, "Default" uses threshold 0.85, blur 1.5, and
        /// 1 for every intensity and saturation.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
                                       //                 Bloom     Blur   Bloom  Base   Bloom  Base
                                       // Name            Threshold Amount Inten  Inten  Satur  Satur
          new BloomSettings("Default",    0.85f,    1.5f,    1f,    1,    1f,    1f ),
          new BloomSettings("Blurry",      0f,      2f,    1,    0.1f, 1, 1),
          new BloomSettings("Blurryish",      0f,      1.5f,    1,    0.1f, 1, 1),
          new BloomSettings("title", 0.1f, 2, 1.1f, 1.1f, 2f, 1.25f),
        };
    }
}
