/*
 * Checks that InstanceContainerSceneObject, filled from one model, repeats its geometry once per
 * instance. Copy k's indices are the model's indices offset by 3k, and its three vertices carry k
 * as BlendIndices. The Triangle source gives three default vertices and the winding 0, 2, 1, so
 * both the offset and the kept order are visible.
 */
using Microsoft.Xna.Framework;
using ObmeDor.Sunburn;
using SynapseGaming.LightingSystem.Effects.Deferred;
using Xunit;

namespace ObmeDor.Tests
{
    public class InstanceContainerTests
    {
        private class Triangle : IInstanceSourceData
        {
            public VertexPositionNormalTextureBump[] Vertices
            {
                get { return new VertexPositionNormalTextureBump[3]; }
            }

            public short[] Indices
            {
                get { return new short[] { 0, 2, 1 }; }
            }
        }

        [Fact]
        public void EachCopyIndexesItsOwnVerticesAndTheyCarryItsInstanceIndex()
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(new Game());
            // A real graphics device from a Game is needed, since Build fills device buffers that
            // the test reads back with GetData.
            InstanceContainerSceneObject container = new InstanceContainerSceneObject(graphics.GraphicsDevice, new DeferredObjectEffect(graphics.GraphicsDevice));
            container.FillWithModel(new Triangle());
            container.Build();

            int copies = container.NumInstances;
            Assert.True(copies > 1);
            short[] indices = new short[copies * 3];
            container.IndexBuffer.GetData(indices, 0, indices.Length);
            InstanceVertex[] vertices = new InstanceVertex[copies * 3];
            container.VertexBuffer.GetData(vertices, 0, vertices.Length);

            for (int k = 0; k < copies; k++)
            {
                // For k = 2 this expects 6, 8, 7.
                Assert.Equal(new short[] { (short)(3 * k), (short)(3 * k + 2), (short)(3 * k + 1) }, new[] { indices[3 * k], indices[3 * k + 1], indices[3 * k + 2] });
                for (int v = 0; v < 3; v++)
                {
                    Assert.Equal((uint)k, vertices[3 * k + v].BlendIndices);
                }
            }
        }
    }
}
