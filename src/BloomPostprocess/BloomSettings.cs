using System;

namespace BloomPostprocess
{
    /// <summary>
    /// One look of the bloom post-process.
    /// </summary>
    public class BloomSettings
    {
        public readonly string Name;

        /// <summary>
        /// Brightness (0 to 1) below which a pixel does not bloom; 0 blooms everything.
        /// </summary>
        public readonly float BloomThreshold;

        /// <summary>
        /// Standard deviation of the Gaussian blur, in half-size texels.
        /// </summary>
        public readonly float BlurAmount;

        /// <summary>
        /// How strongly the blurred glow and the original picture are mixed back together.
        /// </summary>
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        /// <summary>
        /// Colour saturation of the glow and of the original picture: 0 is grey, 1 unchanged.
        /// </summary>
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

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
        /// The game picks one by index (GameEngine.SetBloomSettingsIndex, wrapped by the count);
        /// it uses "Faint", index 5.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            //                Name        Threshold  Blur  Bloom  Base  BloomSat  BaseSat
            new BloomSettings("Standard", 0.3f,      4,    1.2f,  1,    1,        1),
            new BloomSettings("Gentle",   0.1f,      3,    0.9f,  1,    1,        1),
            new BloomSettings("Washed",   0.45f,     6,    1.8f,  1,    0.2f,     1),
            new BloomSettings("Vivid",    0.3f,      4,    1.6f,  1,    1.8f,     0.5f),
            new BloomSettings("Hazy",     0.05f,     2.5f, 1.1f,  0.3f, 1,        1),
            new BloomSettings("Faint",    0.6f,      2,    0.8f,  1,    1,        1),
        };
    }
}
