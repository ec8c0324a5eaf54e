// Stand-in for the Barrage engine: Barrage.Textures.TextureManager and CubeTextureManager, the texture
// tables by name (real: load the art; plain: every name gives a blank placeholder from the content manager,
// cached by name).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;

namespace Barrage.Textures
{
    /// <summary>A table of assets by name; an asset is loaded the first time its name is asked for.</summary>
    public sealed class AssetTable<T>
    {
        readonly Dictionary<string, T> assets = new Dictionary<string, T>();
        readonly Func<string, T> load;

        public AssetTable(Func<string, T> load) { this.load = load; }

        public T this[string name]
        {
            get
            {
                if (!assets.TryGetValue(name, out T asset))
                {
                    asset = load(name);
                    assets[name] = asset;
                }
                return asset;
            }
        }

        public bool Remove(string name) { return assets.Remove(name); }
    }

    public static class TextureManager
    {
        const string Root = "Textures/";
        static readonly AssetTable<Texture2D> textures = new AssetTable<Texture2D>(n => Engine.ContentManager.Load<Texture2D>(Root + n));

        /// <summary>Textures by name, relative to the Textures folder.</summary>
        public static AssetTable<Texture2D> Textures { get { return textures; } }

        /// <summary>Loads a texture by its full content path.</summary>
        public static Texture2D LoadTexture(string path, bool keep)
        {
            return Engine.ContentManager.Load<Texture2D>(path);
        }

        /// <summary>Forgets a texture (by full content path or by name); it is loaded again when next asked for.</summary>
        public static void UnloadTexture(string path)
        {
            if (!textures.Remove(path) && path.StartsWith(Root)) textures.Remove(path.Substring(Root.Length));
        }
    }

    public static class CubeTextureManager
    {
        static readonly AssetTable<TextureCube> textures = new AssetTable<TextureCube>(n => Engine.ContentManager.Load<TextureCube>("Textures/" + n));

        public static AssetTable<TextureCube> Textures { get { return textures; } }
    }
}
