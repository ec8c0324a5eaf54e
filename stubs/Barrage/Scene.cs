// Stand-in for the Barrage engine: scenes. Each enabled scene of the current section updates its
// elements every frame; drawing is plain.
using System.Collections.Generic;
using Barrage.Elements;

namespace Barrage
{
    public class Scene : System.IDisposable
    {
        static Scene currentInstance;
        /// <summary>The scene being updated.</summary>
        public static Scene CurrentInstance { get { return currentInstance; } }

        protected List<Element> elements = new List<Element>();
        protected List<Light> defaultLights = new List<Light>();
        protected float fogStart, fogRange;
        protected Microsoft.Xna.Framework.Graphics.Color fogColor;
        public float FogStart { get { return fogStart; } set { fogStart = value; } }
        public float FogRange { get { return fogRange; } set { fogRange = value; } }
        public Microsoft.Xna.Framework.Graphics.Color FogColor { get { return fogColor; } set { fogColor = value; } }
        public Camera Camera { get; set; }
        public bool Enabled { get; set; } = true;

        public void Add(Element element) { elements.Add(element); }
        public void Insert(int index, Element element) { elements.Insert(index, element); }
        public void addLight(Light light) { defaultLights.Add(light); }

        public virtual void Update()
        {
            currentInstance = this;
            foreach (Element e in elements.ToArray()) e.Update();
        }

        internal void DescribeScreen(List<string> lines)
        {
            foreach (Element e in elements.ToArray())
                if (e.Visible) e.DescribeScreen(lines);
        }

        public virtual void Dispose()
        {
            foreach (Element e in elements) e.Dispose();
            elements.Clear();
        }
    }
}

namespace Barrage.Scenes
{
    /// <summary>A scene drawn in screen space.</summary>
    public class Scene2D : Scene
    {
    }
}
