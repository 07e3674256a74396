/*
 * Content pipeline reader that builds each InstancedModel fresh from the stream, ignoring any
 * existing instance.
 */
using Microsoft.Xna.Framework.Content;

namespace InstancedModelSample {
    public class InstancedModelReader : ContentTypeReader<InstancedModel> {
        protected override InstancedModel Read(ContentReader input, InstancedModel existingInstance) {
            return new InstancedModel(input);
        }
    }
}
