using Microsoft.Xna.Framework;
using Particle3DSample;
using Xunit;

namespace ObmeDor.Tests
{
    public class ParticleSystemTests
    {
        private static void AddParticles(ParticleSystem particles, int count)
        {
            for (int i = 0; i < count; i++)
            {
                particles.AddParticle(new Vector3(100, 100, -32), Vector3.Zero);
            }
        }

        [Fact]
        public void TheRingBufferDropsParticlesWhenFullAndRetiresThemAfterTheirDurationAcrossTheWrap()
        {
            Game game = new Game();
            new GraphicsDeviceManager(game);
            // At most 100 particles, each living 2 s.
            ParticleSystem particles = new ExplosionParticleSystem(game, game.Content);
            particles.Initialize();
            particles.LoadContent();

            AddParticles(particles, 60);
            particles.Update(1);
            AddParticles(particles, 60);
            Assert.Equal(100, particles.GetNumActiveParticles());

            // The first 60 are 2.5 s old, the other 40 1.5 s.
            particles.Update(1.5f);
            Assert.Equal(40, particles.GetNumActiveParticles());

            // These run past the end of the ring and on from its start.
            AddParticles(particles, 50);
            Assert.Equal(90, particles.GetNumActiveParticles());
            particles.Draw(0);

            particles.Update(1);
            Assert.Equal(50, particles.GetNumActiveParticles());
        }
    }
}
