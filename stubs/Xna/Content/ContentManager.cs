// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Content.ContentManager. No file is ever read: Load
// hands back a blank placeholder of the asked type (a Texture2D for Texture), the same one for the same name.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private readonly Dictionary<(string, Type), object> loaded = new Dictionary<(string, Type), object>();

        public ContentManager(IServiceProvider serviceProvider) { }

        public string RootDirectory { get; set; } = string.Empty;

        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName)) throw new ArgumentNullException(nameof(assetName));
            Type type = typeof(T) == typeof(Texture) ? typeof(Texture2D) : typeof(T);
            var key = (assetName.Replace('\\', '/'), type);
            if (!loaded.TryGetValue(key, out object asset))
                loaded[key] = asset = Activator.CreateInstance(type, nonPublic: true);
            return (T)asset;
        }
    }
}
