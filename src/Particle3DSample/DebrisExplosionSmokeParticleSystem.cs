/*
 * Settings for a smoke particle system: up to 200 particles, each living three seconds, drawn with
 * the debris smoke texture.
 */
namespace Particle3DSample
{
    class DebrisExplosionSmokeParticleSystem : ParticleSystem
    {
        public DebrisExplosionSmokeParticleSystem(Microsoft.Xna.Framework.Game game, 
            Microsoft.Xna.Framework.Content.ContentManager content)
            : base(game, content)
        { }
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "particles\\debris\\smoke";

            settings.MaxParticles = 200;

            settings.Duration = System.TimeSpan.FromSeconds(3);

            // Each particle's speed is picked within each min-max pair, as are its colour, spin
            // and size below.
            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 100;

            settings.MinVerticalVelocity = -50;
            settings.MaxVerticalVelocity = 100;

            settings.Gravity = new Microsoft.Xna.Framework.Vector3(0, 0, -20);

            // An end velocity of 0 slows particles to a stop by the end of their life.
            settings.EndVelocity = 0;

            settings.MinColor  = Microsoft.Xna.Framework.Graphics.Color.DarkGray;
            settings.MaxColor = Microsoft.Xna.Framework.Graphics.Color.Black;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            settings.MinStartSize = 50;
            settings.MaxStartSize = 80;

            // Puffs grow from 50-80 to 400-500 units across their lifetime, a five- to tenfold
            // growth.
            settings.MinEndSize = 400;
            settings.MaxEndSize = 500;
        }
    }
}
