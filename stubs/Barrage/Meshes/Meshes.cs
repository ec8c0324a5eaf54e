// Stand-in for the Barrage engine: Barrage.Meshes.XMesh, InstancedMesh, Sized2DRectangleMesh,
// BorderedRectangle (real: model and rectangle geometry drawn by shaders; plain: they keep their sizes,
// materials and instances as values and draw nothing).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;
using Barrage.Textures;

namespace Barrage.Meshes
{
    /// <summary>A mesh of a model from the Models folder; its material starts with the model's texture.</summary>
    public class XMesh : Mesh
    {
        public Model Model { get; private set; }
        public string ModelName { get; private set; }

        public XMesh(string modelName)
        {
            ModelName = modelName;
            Model = Engine.ContentManager.Load<Model>("Models/" + modelName);
            Texture texture = Engine.ContentManager.Load<Texture2D>("Models/" + modelName);
            FirstMaterial.Texture = texture;
            FirstMaterial.Textures.Add(texture);
        }

        /// <summary>The meshes of a model (the placeholder model has one).</summary>
        public static List<Mesh> LoadMeshes(string modelName)
        {
            return new List<Mesh> { new XMesh(modelName) };
        }
    }

    /// <summary>A model drawn once per instance.</summary>
    public class InstancedMesh : XMesh
    {
        readonly List<Motion> instances = new List<Motion>();

        public InstancedMesh(string modelName) : base(modelName) { }

        /// <summary>The placement of each instance.</summary>
        public List<Motion> InstanceData { get { return instances; } }
        public int InstanceNumber { get { return instances.Count; } }

        /// <summary>Adds an instance at the motion's place; false (the engine's "not full").</summary>
        public bool AddInstance(Motion motion, bool worldMatrix)
        {
            return AddInstance(worldMatrix ? motion.WorldMatrix : motion.Matrix, worldMatrix);
        }

        public bool AddInstance(Matrix matrix, bool worldMatrix)
        {
            Motion m = new Motion();
            m.Matrix = matrix;
            instances.Add(m);
            return false;
        }

        public void ClearInstances() { instances.Clear(); }
        public void UpdateData() { }
    }

    /// <summary>A textured (or plain coloured) rectangle of a given size, placed at an offset.</summary>
    public class Sized2DRectangleMesh : Mesh
    {
        public Vector2 Size { get; set; }
        public Vector2 Offset { get; set; }

        public Sized2DRectangleMesh(Vector2 size, Texture texture)
        {
            Size = size;
            FirstMaterial.Texture = texture;
            FirstMaterial.Textures.Add(texture);
        }

        public Sized2DRectangleMesh(Vector2 size, Color color)
        {
            Size = size;
            Diffuse = color;
        }
    }

    /// <summary>A rectangle whose texture borders keep their size when it is stretched.</summary>
    public class BorderedRectangle : Sized2DRectangleMesh
    {
        public float Left, Right, Top, Bottom;

        public BorderedRectangle(Texture texture, Vector2 size, float left, float right, float top, float bottom)
            : base(size, texture)
        {
            Left = left; Right = right; Top = top; Bottom = bottom;
        }
    }
}


