/*
 * Holds a game object's 3D position, rotation and uniform scale, and builds its world matrix on
 * demand. Every setter marks the cached matrix dirty, and GetMatrix rebuilds it only when dirty,
 * otherwise returning the cached value. The constructor links itself into the object's transform3D
 * field, so one transform belongs to one object.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    public class GameObjectTransform3D
    {
        GameObject gameObject;

        Matrix matrix;

        Vector3 position3D;
        Vector3 rotation3D;

        float scale;

        bool bMatrixDirty;

        public GameObjectTransform3D(GameObject go)
        {
            gameObject = go;
            // The transform registers itself on the object, replacing any transform the object
            // already had.
            gameObject.transform3D = this;

            matrix = Matrix.Identity;

            position3D = Vector3.Zero;
            rotation3D = Vector3.Zero;

            scale = 1.0f;

            // Starting dirty forces the first GetMatrix call to build the matrix rather than
            // return identity.
            bMatrixDirty = true;
        }

        public void SetRotationX(float rot)
        {
            rotation3D.X = rot;
            bMatrixDirty = true;
        }

        public void SetRotationY(float rot)
        {
            rotation3D.Y = rot;
            bMatrixDirty = true;
        }

        public float GetRotationY()
        {
            return rotation3D.Y;
        }

        public void SetRotationZ(float rot)
        {
            rotation3D.Z = rot;
            bMatrixDirty = true;
        }

        public void SetScale(float scale)
        {
            this.scale = scale;
            bMatrixDirty = true;
        }

        public float GetScale()
        {
            return scale;
        }

        /// <summary>
        /// Only X and Y change here; Z keeps its value until SetPositionZ is called.
        /// </summary>
        public void SetPosition(int x, int y)
        {
            position3D.X = x;
            position3D.Y = y;

            bMatrixDirty = true;
        }

        public void SetPosition(Vector2 pos)
        {
            position3D.X = pos.X;
            position3D.Y = pos.Y;

            bMatrixDirty = true;
        }

        public void SetPositionZ(float posZ)
        {
            position3D.Z = posZ;

            bMatrixDirty = true;
        }

        public Vector3 GetPosition()
        {
            return position3D;
        }

        // Get matrix, which is regenerated if parameters change
        public Matrix GetMatrix()
        {
            if (bMatrixDirty == true)
            {
                // The object's rectangle is read only during a rebuild. A change to the rectangle
                // alone does not mark the matrix dirty, so the matrix keeps the old size until a
                // setter runs.
                Rectangle r = gameObject.rect;

                // Models are centered on their origin however so we need to 
                // shift by half their width and height to place in the right position
                Vector3 offsetPos3D = new Vector3(position3D.X + r.Width / 2, position3D.Y + r.Height / 2, position3D.Z);

                // XNA applies these left to right: scale first, then rotation about Z, Y and X,
                // and the translation last.
                matrix = Matrix.CreateScale(scale) * Matrix.CreateRotationZ(rotation3D.Z)
                       * Matrix.CreateRotationY(rotation3D.Y) * Matrix.CreateRotationX(rotation3D.X)
                       * Matrix.CreateTranslation(offsetPos3D);

                bMatrixDirty = false;
            }

            return matrix;
        }
    }
}
