// Stand-in for XNA Game Studio 3.1: effects. Nothing is drawn with them; parameters and
// properties keep the values the game gives them.
using System.Collections;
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

        public void SetValue(float value)
        {
            this.value = value;
        }

        public void SetValue(float[] value)
        {
            this.value = value.Clone();
        }

        public void SetValue(Vector2 value)
        {
            this.value = value;
        }

        public void SetValue(Vector2[] value)
        {
            this.value = value.Clone();
        }

        public void SetValue(Vector3 value)
        {
            this.value = value;
        }

        public void SetValue(Vector4 value)
        {
            this.value = value;
        }

        public void SetValue(Texture2D value)
        {
            this.value = value;
        }
    }

    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectPassCollection : IEnumerable<EffectPass>
    {
        private List<EffectPass> passes = new List<EffectPass>();

        internal EffectPassCollection()
        {
            passes.Add(new EffectPass());
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return passes.GetEnumerator();
        }
    }

    /// <summary>
    /// A technique has one pass.
    /// </summary>
    public class EffectTechnique
    {
        internal EffectTechnique(string name)
        {
            Name = name;
            Passes = new EffectPassCollection();
        }

        public string Name { get; private set; }
        public EffectPassCollection Passes { get; private set; }
    }

    /// <summary>
    /// Techniques are made on demand, the same object for the same name.
    /// </summary>
    public class EffectTechniqueCollection
    {
        private Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

        /// <summary>
        /// Any name yields a technique here, made on first use, while XNA returns null for a
        /// technique the effect does not define.
        /// </summary>
        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique technique;
                if (!techniques.TryGetValue(name, out technique))
                {
                    technique = new EffectTechnique(name);
                    techniques.Add(name, technique);
                }
                return technique;
            }
        }
    }

    public class EffectParameterCollection
    {
        private Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// An unknown name makes and keeps a new parameter here, where XNA returns null, so a
        /// misspelt name raises no error.
        /// </summary>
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
            Techniques = new EffectTechniqueCollection();
            CurrentTechnique = Techniques["Default"];
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }

        /// <summary>
        /// Starts as the technique named "Default".
        /// </summary>
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin()
        {
        }

        public void CommitChanges()
        {
        }

        public void End()
        {
        }

        public virtual Effect Clone(GraphicsDevice device)
        {
            // The copy starts with no parameter values and the Default technique, whereas XNA's
            // Clone carries over the effect's parameters and state.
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

        /// <summary>
        /// Only the three Enabled flags are set. XNA also turns lighting on and sets the lights'
        /// directions and colours and the ambient colour.
        /// </summary>
        public void EnableDefaultLighting()
        {
            DirectionalLight0.Enabled = true;
            DirectionalLight1.Enabled = true;
            DirectionalLight2.Enabled = true;
        }
    }
}
