using System;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Position, rotation and scale of a 3D entity, and the world matrix built from them every
    /// frame.
    /// </summary>
    public class Transform3D : Behavior
    {
        /// <summary>
        /// The position.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// The rotation, as yaw (Y), pitch (X) and roll (Z) in radians.
        /// </summary>
        public Vector3 Rotation;

        /// <summary>
        /// The scale.
        /// </summary>
        public Vector3 Scale;

        /// <summary>
        /// The orientation, built from <see cref="Rotation"/> unless physics set it.
        /// </summary>
        public Quaternion Orientation;

        /// <summary>
        /// The world matrix: scale, then rotation, then translation.
        /// </summary>
        public Matrix LocalWorld;

        /// <summary>
        /// The translation matrix.
        /// </summary>
        public Matrix TranslationMatrix;

        /// <summary>
        /// The rotation matrix.
        /// </summary>
        public Matrix QuaternionMatrix;

        /// <summary>
        /// The scale matrix.
        /// </summary>
        public Matrix ScaleMatrix;

        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="Transform3D"/> class.
        /// </summary>
        public Transform3D()
            : base("Transform3D" + instances++)
        {
            this.Scale = Vector3.One;
            this.Orientation = Quaternion.Identity;
        }

        /// <summary>
        /// Sets a value indicating whether the translation and rotation matrices were written
        /// directly, as physics does: the next refresh then builds the world matrix from them and
        /// takes the position from it.
        /// </summary>
        public bool LocalWorldTransformChanged { private get; set; }

        /// <summary>
        /// Builds the world matrix for the first frame.
        /// </summary>
        protected override void Initialize()
        {
            this.Update(TimeSpan.Zero);
        }

        /// <summary>
        /// Rebuilds the world matrix.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            Matrix.CreateScale(ref this.Scale, out this.ScaleMatrix);
            if (!this.LocalWorldTransformChanged)
            {
                Matrix.CreateFromYawPitchRoll(this.Rotation.Y, this.Rotation.X, this.Rotation.Z, out this.QuaternionMatrix);
                Quaternion.CreateFromRotationMatrix(ref this.QuaternionMatrix, ref this.Orientation);
                Matrix.CreateTranslation(ref this.Position, out this.TranslationMatrix);
            }

            Matrix scaleRotation;
            Matrix.Multiply(ref this.ScaleMatrix, ref this.QuaternionMatrix, out scaleRotation);
            Matrix.Multiply(ref scaleRotation, ref this.TranslationMatrix, out this.LocalWorld);
            if (this.LocalWorldTransformChanged)
            {
                this.Position = this.LocalWorld.Translation;
                this.LocalWorldTransformChanged = false;
            }
        }
    }
}
