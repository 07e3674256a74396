/*
 * Keeps the emission rate steady whatever the frame time by carrying the unspent part of the
 * emission interval from one update to the next in timeLeftOver. Each particle is placed by
 * interpolating between the previous and new source positions by how far into the frame it falls.
 * All particles of a frame get that frame's average velocity.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// The particle emitter generates persistent streams of particles from
    /// a moving source. Each frame, call Update with the new position of the
    /// source, and the emitter adds particles to its particle system, spread
    /// evenly along the path moved since the previous update.
    /// </summary>
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        /// <summary>
        /// Seconds between particles; a rate of zero gives an infinite interval under float
        /// division, so no particle is ever added.
        /// </summary>
        float timeBetweenParticles;
        Vector3 previousPosition;
        /// <summary>
        /// Time already spent toward the next particle; it starts at zero and is at most
        /// timeBetweenParticles after each update.
        /// </summary>
        float timeLeftOver;
        
        
        /// <summary>
        /// Constructs a new particle emitter object.
        /// </summary>
        public ParticleEmitter(ParticleSystem particleSystem,
                               float particlesPerSecond,
                               Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.previousPosition = initialPosition;
        }
        
        
        /// <summary>
        /// Updates the particle emitter, creating the appropriate number
        /// of particles in the appropriate positions.
        /// </summary>
        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
            {
                throw new ArgumentNullException("gameTime");
            }

            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero-length frame adds nothing and avoids dividing by zero, but the new position
            // is still stored below, so the source jumps without leaving a trail.
            if (elapsedSeconds > 0)
            {
                // Work out how much time has passed since the previous update.
                float timeDelta = elapsedSeconds;
                
                // Work out the velocity per second
                Vector3 velocityPerSecond = (newPosition - previousPosition) / timeDelta;

                // Work out how much time there is to spend on new particles
                float secondsAway = timeLeftOver + timeDelta;

                // Initialize the position that the last particle moved away from
                float previousParticlePosition = -timeLeftOver;
                // Create the particles
                while (secondsAway > timeBetweenParticles)
                {
                    // Take 10 particles per second (interval 0.1), with 0.05 s left over and a
                    // 0.16 s frame. Then secondsAway is 0.21 and the start is -0.05, so particles
                    // land at 0.05 and 0.15 s, with lerp amounts 0.3125 and 0.9375, and 0.01 s
                    // carries over. Because the loop test is strict, a remainder equal to the
                    // interval waits for the next update.
                    previousParticlePosition += timeBetweenParticles;
                    secondsAway -= timeBetweenParticles;

                    // Get the amount of time passed between the last particle position position and our position
                    float lerpAmount = previousParticlePosition / timeDelta;

                    // Get the position of the last particle 
                    Vector3 actualParticlePosition = Vector3.Lerp(previousPosition, newPosition, lerpAmount);

                    // Create the particle adjusting for velocity
                    particleSystem.AddParticle(actualParticlePosition, velocityPerSecond);
                }

                // Store any leftover time debt
                timeLeftOver = secondsAway;
            }

            // Store position for the next update
            previousPosition = newPosition;
        }
    }
}
