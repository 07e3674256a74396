// Stand-in for XNA Game Studio 3.1: Game, its components and services, GameTime and PlayerIndex.
// The loop runs Update and Draw at a fixed step of 1/60 s in real time until Exit is called.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public class GameTime
    {
        public GameTime()
        {
        }

        public GameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }

    public class GameComponentCollection : Collection<IGameComponent>
    {
    }

    public class GameServiceContainer : IServiceProvider
    {
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            services[type] = provider;
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public class Game : IDisposable
    {
        private static readonly TimeSpan step = TimeSpan.FromTicks(166667);
        private volatile bool bExiting;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Content = new ContentManager(Services);
        }

        public ContentManager Content { get; set; }
        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }

        public bool IsActive
        {
            // Always true in this stub, unlike XNA, where it turns false while the game window
            // lacks focus.
            get { return true; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return ((IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice; }
        }

        public void Run()
        {
            Initialize();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan total = TimeSpan.Zero;
            while (!bExiting)
            {
                GamePad.NextFrame();
                total += step;
                GameTime gameTime = new GameTime(step);
                Update(gameTime);
                Draw(gameTime);
                Screen.EndFrame(total);
                // A late frame skips the sleep but is never made up: each pass runs exactly one
                // Update and one Draw, unlike XNA's fixed step, which runs extra Updates without
                // Draw to catch up.
                TimeSpan ahead = total - clock.Elapsed;
                if (ahead > TimeSpan.Zero)
                {
                    Thread.Sleep(ahead);
                }
            }
            UnloadContent();
        }

        public void Exit()
        {
            bExiting = true;
        }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in Components)
            {
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            // Components run in list order with no Enabled check, unlike XNA, which skips disabled
            // components and sorts them by UpdateOrder.
            foreach (IGameComponent component in Components)
            {
                GameComponent updateable = component as GameComponent;
                if (updateable != null)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IGameComponent component in Components)
            {
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
