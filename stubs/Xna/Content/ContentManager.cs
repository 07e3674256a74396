// Stand-in for XNA Game Studio 3.1: the content manager. There is no content pipeline and no art,
// so Load returns a blank placeholder for each asset name, the same object for the same name.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        // Models that SunBurn's processor made carry SunBurn's deferred effect, which the SunBurn
        // stand-in defines.
        private const string deferredEffectType = "SynapseGaming.LightingSystem.Effects.Deferred.DeferredObjectEffect, SunBurn";

        private Dictionary<string, object> assets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; private set; }
        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            lock (assets)
            {
                object asset;
                if (!assets.TryGetValue(assetName, out asset))
                {
                    // RootDirectory is never read here, unlike XNA, which looks for the asset
                    // under RootDirectory and throws ContentLoadException when no such file
                    // exists.
                    asset = CreatePlaceholder<T>(assetName.Replace('\\', '/'));
                    assets.Add(assetName, asset);
                }
                return (T)asset;
            }
        }

        private object CreatePlaceholder<T>(string assetName)
        {
            Type type = typeof(T);
            GraphicsDevice device = ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            if (type == typeof(Texture2D))
            {
                return new Texture2D(device, 64, 64);
            }
            if (type == typeof(SpriteFont))
            {
                return new SpriteFont();
            }
            if (type == typeof(SoundEffect))
            {
                return new SoundEffect();
            }
            if (type == typeof(Song))
            {
                return new Song();
            }
            if (type == typeof(Model))
            {
                Effect effect = ("/" + assetName).Contains("/sunburn/")
                    ? (Effect)Activator.CreateInstance(Type.GetType(deferredEffectType, true), device)
                    : new BasicEffect(device);
                return new Model(device, effect);
            }
            // A type of the game's own that has a content reader is read from a zero-filled stream.
            foreach (Type candidate in type.Assembly.GetTypes())
            {
                if (!candidate.IsAbstract && typeof(ContentTypeReader<T>).IsAssignableFrom(candidate))
                {
                    ContentTypeReader<T> reader = (ContentTypeReader<T>)Activator.CreateInstance(candidate);
                    using (ContentReader input = new ContentReader(this, new MemoryStream(new byte[64])))
                    {
                        return reader.ReadAsset(input);
                    }
                }
            }
            return type.GetConstructor(new Type[] { typeof(GraphicsDevice) }) != null
                ? Activator.CreateInstance(type, device)
                : Activator.CreateInstance(type);
        }
    }

    public sealed class ContentReader : BinaryReader
    {
        internal ContentReader(ContentManager contentManager, Stream input)
            : base(input)
        {
            ContentManager = contentManager;
        }

        public ContentManager ContentManager { get; private set; }
    }

    public abstract class ContentTypeReader<T>
    {
        protected abstract T Read(ContentReader input, T existingInstance);

        internal T ReadAsset(ContentReader input)
        {
            return Read(input, default(T));
        }
    }
}
