using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// Base of the game's particle systems. Particles live in a ring buffer: the CPU only adds
    /// them and retires them when they are older than the settings' Duration; the particle
    /// effect moves, spins, grows and fades them on the GPU from their start values and age.
    /// The game drives each system by hand: Initialize, LoadContent, then Update and Draw every
    /// frame.
    /// </summary>
    public abstract class ParticleSystem
    {
        // The ring buffer holds one slot more than MaxParticles, so that a full ring
        // (firstFree just behind firstActive) can be told from an empty one (the two equal).
        // Live particles run from firstActive up to firstFree; those from firstNew on are not
        // in the vertex buffer yet.
        ParticleVertex[] particles;
        int firstActiveParticle;
        int firstNewParticle;
        int firstFreeParticle;

        // Seconds since the system was last empty; particles store their birth time in it.
        float currentTime;

        ParticleSettings settings = new ParticleSettings();

        Game game;
        ContentManager content;

        Effect particleEffect;
        EffectParameter viewParameter;
        EffectParameter projectionParameter;
        EffectParameter viewportHeightParameter;
        EffectParameter currentTimeParameter;

        VertexBuffer vertexBuffer;
        VertexDeclaration vertexDeclaration;

        static Random random = new Random();

        protected ParticleSystem(Game game, ContentManager content)
        {
            this.game = game;
            this.content = content;
        }

        /// <summary>
        /// Each system sets up the look and motion of its particles here.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        public void Initialize()
        {
            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles + 1];
            Clear();
        }

        public void LoadContent()
        {
            GraphicsDevice device = game.GraphicsDevice;

            // The effect asset is shared by all systems, but each sets its own values on it, so
            // each draws with its own copy.
            particleEffect = content.Load<Effect>("ParticleEffect").Clone(device);
            particleEffect.CurrentTechnique = particleEffect.Techniques["Particles"];

            EffectParameterCollection parameters = particleEffect.Parameters;
            viewParameter = parameters["View"];
            projectionParameter = parameters["Projection"];
            viewportHeightParameter = parameters["ViewportHeight"];
            currentTimeParameter = parameters["CurrentTime"];

            // These stay the same for the system's whole life.
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));

            vertexDeclaration = new VertexDeclaration(device, ParticleVertex.VertexElements);
            vertexBuffer = new VertexBuffer(device, ParticleVertex.SizeInBytes * particles.Length, BufferUsage.WriteOnly);
        }

        /// <summary>
        /// Advances the clock by the frame's seconds and retires the particles that have lived
        /// their Duration.
        /// </summary>
        public void Update(float elapsedSeconds)
        {
            currentTime += elapsedSeconds;

            float duration = (float)settings.Duration.TotalSeconds;

            // Particles are added in time order, so the oldest is always at firstActive.
            while (firstActiveParticle != firstFreeParticle)
            {
                if (currentTime - particles[firstActiveParticle].Time < duration)
                {
                    break;
                }

                // A particle that dies before it was ever drawn leaves the upload range too.
                if (firstNewParticle == firstActiveParticle)
                {
                    firstNewParticle = Next(firstNewParticle);
                }
                firstActiveParticle = Next(firstActiveParticle);
            }

            // Restart the clock while nothing is alive, so the float time keeps its precision.
            if (firstActiveParticle == firstFreeParticle)
            {
                currentTime = 0;
            }
        }

        /// <summary>
        /// Uploads the particles added since the last draw and draws the live ones as point
        /// sprites. The clock is advanced by Update, not here.
        /// </summary>
        public void Draw(float elapsedSeconds)
        {
            GraphicsDevice device = game.GraphicsDevice;

            if (firstNewParticle != firstFreeParticle)
            {
                UploadNewParticles();
            }

            if (firstActiveParticle == firstFreeParticle)
            {
                return;
            }

            SetRenderStates(device.RenderState);

            viewportHeightParameter.SetValue((float)device.Viewport.Height);
            currentTimeParameter.SetValue(currentTime);

            device.VertexDeclaration = vertexDeclaration;
            device.Vertices[0].SetSource(vertexBuffer, 0, ParticleVertex.SizeInBytes);

            particleEffect.Begin();
            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Begin();

                if (firstActiveParticle < firstFreeParticle)
                {
                    device.DrawPrimitives(PrimitiveType.PointList, firstActiveParticle, firstFreeParticle - firstActiveParticle);
                }
                else
                {
                    // The live range wraps: draw up to the end of the ring, then from its start.
                    device.DrawPrimitives(PrimitiveType.PointList, firstActiveParticle, particles.Length - firstActiveParticle);
                    if (firstFreeParticle > 0)
                    {
                        device.DrawPrimitives(PrimitiveType.PointList, 0, firstFreeParticle);
                    }
                }

                pass.End();
            }
            particleEffect.End();

            // Put back the states the rest of the frame expects.
            device.RenderState.PointSpriteEnable = false;
            device.RenderState.DepthBufferWriteEnable = true;
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            viewParameter.SetValue(view);
            projectionParameter.SetValue(projection);
        }

        /// <summary>
        /// Adds a particle at position. It keeps the share of velocity the settings ask for, plus
        /// a random speed in the X/Y plane and a random upward speed (along negative Z). Dropped
        /// when the ring buffer is full.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int next = Next(firstFreeParticle);
            if (next == firstActiveParticle)
            {
                return;
            }

            velocity *= settings.EmitterVelocitySensitivity;

            float horizontal = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double angle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontal * (float)Math.Cos(angle);
            velocity.Y += horizontal * (float)Math.Sin(angle);

            // Negative Z points away from the floor in this game's world.
            velocity.Z -= MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            // The shader picks each particle's colour, size, spin and life from these bytes.
            Color randomValues = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));

            particles[firstFreeParticle].Position = position;
            particles[firstFreeParticle].Velocity = velocity;
            particles[firstFreeParticle].Random = randomValues;
            particles[firstFreeParticle].Time = currentTime;

            firstFreeParticle = next;
        }

        /// <summary>
        /// Drops every particle and restarts the clock.
        /// </summary>
        public void Clear()
        {
            firstActiveParticle = 0;
            firstNewParticle = 0;
            firstFreeParticle = 0;
            currentTime = 0;
        }

        public int GetNumActiveParticles()
        {
            if (particles == null)
            {
                return 0;
            }
            return (firstFreeParticle - firstActiveParticle + particles.Length) % particles.Length;
        }

        int Next(int index)
        {
            return (index + 1) % particles.Length;
        }

        /// <summary>
        /// Copies firstNew..firstFree into the vertex buffer, in two pieces when it wraps.
        /// </summary>
        void UploadNewParticles()
        {
            int stride = ParticleVertex.SizeInBytes;

            if (firstNewParticle < firstFreeParticle)
            {
                vertexBuffer.SetData(firstNewParticle * stride, particles, firstNewParticle, firstFreeParticle - firstNewParticle, stride);
            }
            else
            {
                vertexBuffer.SetData(firstNewParticle * stride, particles, firstNewParticle, particles.Length - firstNewParticle, stride);
                if (firstFreeParticle > 0)
                {
                    vertexBuffer.SetData(0, particles, 0, firstFreeParticle, stride);
                }
            }

            firstNewParticle = firstFreeParticle;
        }

        void SetRenderStates(RenderState renderState)
        {
            renderState.PointSpriteEnable = true;

            renderState.AlphaBlendEnable = true;
            renderState.AlphaBlendOperation = BlendFunction.Add;
            renderState.SourceBlend = settings.SourceBlend;
            renderState.DestinationBlend = settings.DestinationBlend;

            renderState.AlphaTestEnable = true;
            renderState.AlphaFunction = CompareFunction.Greater;
            renderState.ReferenceAlpha = 0;

            // Particles are tested against the depth buffer but do not write to it, so they
            // do not hide one another.
            renderState.DepthBufferEnable = true;
            renderState.DepthBufferWriteEnable = false;
        }
    }
}
