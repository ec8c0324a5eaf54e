// Stand-in for the Barrage engine: the scene graph's base types (Element, Motion, Node, Item).
// Updating is real (every node's DoUpdate runs each frame); drawing is plain.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Barrage
{
    /// <summary>Position, rotation and scale of an element, relative to an optional parent motion.</summary>
    public class Motion
    {
        public Vector3 Translation;
        public Quaternion Rotation = Quaternion.Identity;
        public Vector3 Scale = Vector3.One;
        public Motion Parent;

        /// <summary>Local matrix; setting it decomposes into scale, rotation and translation.</summary>
        public Matrix Matrix
        {
            get { return Matrix.CreateScale(Scale) * Matrix.CreateFromQuaternion(Rotation) * Matrix.CreateTranslation(Translation); }
            set { value.Decompose(out Scale, out Rotation, out Translation); }
        }

        /// <summary>The local matrix placed in the parent's.</summary>
        public Matrix WorldMatrix { get { return Parent == null ? Matrix : Matrix * Parent.WorldMatrix; } }

        public void Update() { }

        public static implicit operator Matrix(Motion motion) { return motion.WorldMatrix; }
        public static implicit operator Motion(Matrix matrix) { return new Motion { Matrix = matrix }; }
    }

    /// <summary>Anything that lives in a scene and is updated once a frame.</summary>
    public abstract class Element : IDisposable
    {
        protected Motion motion = new Motion();
        public Motion Motion { get { return motion; } }
        public Node Parent { get; internal set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;

        public virtual void Update()
        {
            if (!Enabled) return;
            motion.Parent = Parent == null ? null : Parent.Motion;
            DoUpdate();
        }

        protected virtual void DoUpdate() { }

        /// <summary>Drawing is plain: nothing calls it.</summary>
        protected virtual void DoRender() { }

        /// <summary>Adds the texts a player would read on this element (the console screen).</summary>
        internal virtual void DescribeScreen(List<string> lines) { }

        public virtual void Dispose() { }
    }

    /// <summary>An element with children, updated after the node itself.</summary>
    public class Node : Element
    {
        protected List<Element> elements = new List<Element>();

        public void addElement(Element element)
        {
            elements.Add(element);
            element.Parent = this;
        }

        public void removeElement(Element element)
        {
            if (elements.Remove(element)) element.Parent = null;
        }

        protected override void DoUpdate()
        {
            foreach (Element e in elements.ToArray()) e.Update();
        }

        internal override void DescribeScreen(List<string> lines)
        {
            foreach (Element e in elements.ToArray())
                if (e.Visible) e.DescribeScreen(lines);
        }

        public override void Dispose()
        {
            foreach (Element e in elements.ToArray()) e.Dispose();
            elements.Clear();
        }
    }

    /// <summary>A node that carries meshes.</summary>
    public class Item : Node
    {
        protected List<Mesh> meshes = new List<Mesh>();
        public List<Mesh> Meshes { get { return meshes; } }
        public Mesh Mesh { get { return meshes.Count > 0 ? meshes[0] : null; } }

        public Item() { }
        public Item(Mesh mesh) { addMesh(mesh); }

        public void addMesh(Mesh mesh) { meshes.Add(mesh); }

        /// <summary>Sounds that follow the item; played by their owners.</summary>
        public void addAudio(Audio audio) { }

        /// <summary>Diffuse colour of every mesh of the item.</summary>
        public Color Diffuse
        {
            get { return Mesh == null ? Color.White : Mesh.Diffuse; }
            set { foreach (Mesh m in meshes) m.Diffuse = value; }
        }

        protected override void DoUpdate()
        {
            foreach (Mesh m in meshes.ToArray()) m.Update();
            base.DoUpdate();
        }

        internal override void DescribeScreen(List<string> lines)
        {
            lines.AddRange(Barrage.Meshes.Text.TextScreen.Lines(meshes));
            base.DescribeScreen(lines);
        }

        public override void Dispose()
        {
            foreach (Mesh m in meshes) m.Dispose();
            base.Dispose();
        }
    }
}
