/*
 * A one-shot 2D confetti burst drawn on the GUI layer at a given screen position. It uses a
 * texture from the UI Particles folder. The particle system is built with emission off. Launch
 * turns emission on and creates a timer that switches it off again after two seconds.
 */
namespace SaveThePrincessProject.Scenes.Entities
{
    using SaveThePrincessProject.Commons;
    using System;
    using WaveEngine.Common.Math;
    using WaveEngine.Components.Graphics2D;
    using WaveEngine.Components.Particles;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Services;
    using WaveEngine.Materials;

    public class Confetti : BaseDecorator
    {
        private ParticleSystem2D particleSystem;

        public Confetti(Vector2 position, string textureName)
        {
            this.entity = new Entity()
                .AddComponent(new Transform2D()
                {
                    X = position.X,
                    Y = position.Y,
                    DrawOrder = 0.1f
                })
                .AddComponent(new Material2D(new BasicMaterial2D(Directories.UIPath + "Particles/" + textureName)))
                .AddComponent(new ParticleSystem2D()
                {
                    NumParticles = 50,
                    EmitRate = 50,
                    MinLife = TimeSpan.FromSeconds(2),
                    MaxLife = TimeSpan.FromSeconds(6),
                    LocalVelocity = new Vector2(0, -10),
                    RandomVelocity = new Vector2(2, -2),
                    MinSize = 5,
                    MaxSize = 15,
                    MinRotateSpeed = 0.06f,
                    MaxRotateSpeed = -0.06f,
                    InitialAngleVariation = 100,
                    EmitterSize = new Vector2(20, 1),
                    EmitterShape = ParticleSystem2D.Shape.Circle,
                    Gravity = new Vector2(0, 0.1f),
                    Emit = false
                })
                .AddComponent(new ParticleSystemRenderer2D("confettiRender", DefaultLayers.GUI));

            // The particle system is kept in a field so Launch can toggle Emit directly.
            this.particleSystem = this.entity.FindComponent<ParticleSystem2D>();
        }

        public void Launch()
        {
            this.particleSystem.Emit = true;
            // The timer takes this decorator's Name as its key. The final false makes it fire
            // once.
            WaveServices.TimerFactory.CreateTimer(
                this.Name,
                TimeSpan.FromSeconds(2),
                () =>
                {
                // Only emission stops here. Particles already emitted live out their 2 to 6 second
                // lifetime.
                this.particleSystem.Emit = false;
                }
                , false);
        }
    }
}
