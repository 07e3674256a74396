// Stand-in for XNA Game Studio 3.1: effects. Nothing is drawn with them; parameters and
// properties keep the values the game gives them.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectParameter
    {
        private object value;

        public void SetValue(Matrix value)
        {
            this.value = value;
        }
    }

    public class EffectParameterCollection
    {
        private Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    parameters.Add(name, parameter);
                }
                return parameter;
            }
        }
    }

    public class Effect : GraphicsResource
    {
        public Effect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            Parameters = new EffectParameterCollection();
        }

        public EffectParameterCollection Parameters { get; private set; }

        public virtual Effect Clone(GraphicsDevice device)
        {
            return new Effect(device);
        }
    }

    public class BasicDirectionalLight
    {
        public bool Enabled { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 SpecularColor { get; set; }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            DirectionalLight0 = new BasicDirectionalLight();
            DirectionalLight1 = new BasicDirectionalLight();
            DirectionalLight2 = new BasicDirectionalLight();
        }

        public BasicDirectionalLight DirectionalLight0 { get; private set; }
        public BasicDirectionalLight DirectionalLight1 { get; private set; }
        public BasicDirectionalLight DirectionalLight2 { get; private set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 EmissiveColor { get; set; }
        public Vector3 SpecularColor { get; set; }
        public float SpecularPower { get; set; }
        public float Alpha { get; set; }
        public bool FogEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }

        public void EnableDefaultLighting()
        {
            DirectionalLight0.Enabled = true;
            DirectionalLight1.Enabled = true;
            DirectionalLight2.Enabled = true;
        }
    }
}
