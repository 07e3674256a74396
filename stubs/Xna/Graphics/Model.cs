// Stand-in for XNA Game Studio 3.1: models. The content manager's placeholder model has one bone,
// one mesh with empty buffers, one part and one effect.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public class ModelBone
    {
        public int Index { get; internal set; }
    }

    public class ModelMeshPart
    {
        public int BaseVertex { get; internal set; }
        public int PrimitiveCount { get; internal set; }
        public int StartIndex { get; internal set; }
        public int StreamOffset { get; internal set; }
        public Effect Effect { get; internal set; }
    }

    public class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list) : base(list) { }
    }

    public class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }
    }

    public class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }

    public class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list) : base(list) { }
    }

    public class ModelMesh
    {
        public BoundingSphere BoundingSphere { get; internal set; }
        public VertexBuffer VertexBuffer { get; internal set; }
        public IndexBuffer IndexBuffer { get; internal set; }
        public ModelBone ParentBone { get; internal set; }
        public ModelEffectCollection Effects { get; internal set; }
        public ModelMeshPartCollection MeshParts { get; internal set; }

        /// <summary>
        /// Draws nothing, where XNA draws each mesh part with its effect.
        /// </summary>
        public void Draw()
        {
        }
    }

    public class Model
    {
        internal Model(GraphicsDevice device, Effect effect)
        {
            ModelBone bone = new ModelBone();
            ModelMesh mesh = new ModelMesh();
            mesh.ParentBone = bone;
            mesh.VertexBuffer = new VertexBuffer(device, 0, BufferUsage.None);
            mesh.IndexBuffer = new IndexBuffer(device, 0, BufferUsage.None, IndexElementSize.SixteenBits);
            mesh.Effects = new ModelEffectCollection(new Effect[] { effect });
            mesh.MeshParts = new ModelMeshPartCollection(new ModelMeshPart[] { new ModelMeshPart { Effect = effect } });
            Bones = new ModelBoneCollection(new ModelBone[] { bone });
            Meshes = new ModelMeshCollection(new ModelMesh[] { mesh });
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }

        /// <summary>
        /// Every bone gets the identity matrix, whereas XNA composes each bone's own transform with
        /// those of its parents.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
            {
                destinationBoneTransforms[i] = Matrix.Identity;
            }
        }
    }
}
