using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace InstancedModelSample
{
    /// <summary>
    /// A model drawn many times per frame, once for each transform it is given. Read by
    /// InstancedModelReader: an Int32 part count, then each part (see InstancedModelPart).
    /// </summary>
    public class InstancedModel
    {
        // VFetch instancing needs the Xbox 360; on Windows each copy is drawn on its own, with the
        // device states set once per part.
        const InstancingTechnique technique = InstancingTechnique.NoInstancing;

        List<InstancedModelPart> modelParts = new List<InstancedModelPart>();

        internal InstancedModel(ContentReader input)
        {
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            GraphicsDevice device = graphicsDeviceService.GraphicsDevice;

            int partCount = input.ReadInt32();
            for (int i = 0; i < partCount; i++)
            {
                modelParts.Add(new InstancedModelPart(input, device));
            }
        }

        /// <summary>
        /// Draws every part once for each transform.
        /// </summary>
        public void DrawInstances(Matrix[] instanceTransforms, Matrix view, Matrix projection)
        {
            foreach (InstancedModelPart part in modelParts)
            {
                part.Draw(technique, instanceTransforms, view, projection);
            }
        }
    }
}
