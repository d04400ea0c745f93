/*
 * A drain-pipe ledge twice as wide as the default, with a child "water" entity 3 units above it
 * that sprays light-blue particles. A Batman- or SantaClaus-type player pauses the spray for 0.3
 * s. Contact is always allowed, through the base CollisionCondition.
 */
using SaveThePrincessProject.Towers.Legdes;
using SaveThePrincessProject.Towers.Ledges;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework.Managers;
using WaveEngine.Common.Math;
using WaveEngine.Common.Graphics;
using WaveEngine.Materials;
using WaveEngine.Components.Particles;
using WaveEngine.Framework.Physics3D;

namespace SaveThePrincessProject.Towers.Legdes
{
    public class Drain : BaseLedge
    {
        ParticleSystem3D particleSystem;

        public Drain(float angle, float posY, bool hasCoin)
            : base(angle, posY, hasCoin)
        {
            // This is set after the base constructor, which resets the width to 20. With 40, the
            // builder's step after this ledge is ±50 degrees with a coin, or up to ±80 without
            // one.
            this.collisionWidth = 40;

            this.entity
                .AddComponent(new MaterialsMap(BaseLedge.material))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Drain.wpk"))
                .AddComponent(new ModelRenderer());

            this.type = LedgeType.Drain;

            var drainTransform = this.entity.FindComponent<Transform3D>();
            // The water entity copies the drain's rotation and sits 3 units higher.
            var drainWater = new Entity("water")
                .AddComponent(new Transform3D
                {
                    Position = drainTransform.Position + Vector3.Up * 3,
                    Rotation = drainTransform.Rotation,
                })
                .AddComponent(Model.CreatePlane(scale: 1f))
                .AddComponent(new BoxCollider())
                .AddComponent(new ParticleSystem3D()
                {
                    NumParticles = 50,
                    MinColor = Color.LightBlue,
                    MaxColor = Color.White,
                    LocalVelocity = new Vector3(0, 0.01f, 0.2f),
                    RandomVelocity = new Vector3(0.05f, 0.02f, 0.05f),
                    EndDeltaScale = 5f,
                    MinLife = System.TimeSpan.FromSeconds(.4),
                    MaxLife = System.TimeSpan.FromSeconds(.7),
                    InitialAngle = .5f,
                    MinRotateSpeed = 0.01f,
                    MaxRotateSpeed = 0.05f,
                    MinSize = 0.3f,
                    MaxSize = 0.6f,
                    EmitterShape = ParticleSystem3D.Shape.FillRectangle,
                    EmitterSize = new Vector2(0.5f, 0.5f),
                    Gravity = new Vector3(0, -0.01f, 0),
                    LinearColorEnabled = true,
                    AlphaEnabled = true,
                    Emit = true,
                    InterpolationColors = new System.Collections.Generic.List<Color> { Color.LightBlue, Color.White, Color.Transparent }
                })
                .AddComponent(new MaterialsMap(new BasicMaterial(Commons.Directories.TexturePath + "water.wpk", DefaultLayers.Alpha)
                {
                    VertexColorEnabled = true
                }
                ))
                .AddComponent(new ParticleSystemRenderer3D());
            this.entity.AddChild(drainWater);

            // The lookup depends on the child being named "water" above.
            this.particleSystem = this.entity.FindChild("water").FindComponent<ParticleSystem3D>();
        }

        public override bool CollisionCondition(ref Players.BasePlayer player)
        {
            if (player.type == Players.BasePlayer.PlayerType.Batman || player.type == Players.BasePlayer.PlayerType.SantaClaus)
            {
                // Emission stops, and a one-shot timer turns it back on after 0.3 s.
                this.particleSystem.Emit = false;
                WaveEngine.Framework.Services.WaveServices.TimerFactory.CreateTimer("time", System.TimeSpan.FromSeconds(.3), () => this.particleSystem.Emit = true, false);
            }
            return base.CollisionCondition(ref player);
        }
    }
}
