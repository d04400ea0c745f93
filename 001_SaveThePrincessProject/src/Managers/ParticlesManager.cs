/*
 * Owns one reusable feather particle entity that is added to the scene once, with emission off.
 * LaunchParticles tints its material for the requested feather color, moves it to the given
 * position and turns emission on. It then starts a one-shot timer that turns emission off after
 * the given number of seconds. Building the entity also publishes the manager through the static
 * Instance field.
 */
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Components.Particles;
using WaveEngine.Components.UI;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using System;
using SaveThePrincessProject.Scenes;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Towers.Boosts;

namespace SaveThePrincessProject.Managers {
    public class ParticlesManager {
        public static ParticlesManager Instance;
        /// <summary>
        /// Gives each launch timer a distinct name, and is reset to zero whenever a feather entity
        /// is built.
        /// </summary>
        private static int instances = 0;

        private Entity feather;

        public ParticlesManager(BaseScene scene) {
            this.feather = CreateParticleFeather(scene);
        }

        protected Entity CreateParticleFeather(BaseScene scene) {
            Entity particles = new Entity("feathers")
                .AddComponent(new Transform3D())
                .AddComponent(new ParticleSystem3D() {
                    NumParticles = 15,

					MinLife = TimeSpan.FromSeconds(0.5),
					MaxLife = TimeSpan.FromSeconds(2.1f),
                    
					LocalVelocity = new Vector3(0, 0.1f, 0),
					RandomVelocity = new Vector3(-0.3f, -0.1f, -0.3f),

					MinSize = 0.5f,
					MaxSize = 1.0f,
					EndDeltaScale = 1.0f,

					MinRotateSpeed = 0.1f,
					MaxRotateSpeed = -0.1f,

					EmitterSize = new Vector2(2),
					EmitterShape = ParticleSystem3D.Shape.Sphere,

					LinearColorEnabled = true,

					Emit = false
                });
            // The materials map and renderer are chained onto the same entity, so entity and
            // particles refer to one object.
            Entity entity = particles.AddComponent(
                new MaterialsMap(
                    new BasicMaterial(Directories.TexturePath + "feather2.wpk", DefaultLayers.Alpha) {
                        VertexColorEnabled = true
                    }
                )
            ).AddComponent(new ParticleSystemRenderer3D());

            instances = 0;
            Instance = this;

            scene.EntityManager.Add(entity);
            return entity;
        }

		/// <summary>
		/// Every feather type reuses the same entity, so a new launch retints and moves feathers
		/// that are still in flight. Only the four feather cases below select an entity.
		/// </summary>
		public void LaunchParticles(Vector3 position, float seconds, ParticleType type) {
            Entity particles = null;
            switch(type) {
                case ParticleType.FeatherBlack: {
                    particles = this.feather;
                    (particles.FindComponent<MaterialsMap>().DefaultMaterial as BasicMaterial).DiffuseColor = Boost.BoostNoneColor;
                } break;
                case ParticleType.FeatherWhite: {
                    particles = this.feather;
                    (particles.FindComponent<MaterialsMap>().DefaultMaterial as BasicMaterial).DiffuseColor = Boost.BoostShortColor;
                } break;
                case ParticleType.FeatherGreen: {
                    particles = this.feather;
                    (particles.FindComponent<MaterialsMap>().DefaultMaterial as BasicMaterial).DiffuseColor = Boost.BoostMediumColor;
                } break;
                case ParticleType.FeatherRed: {
                    particles = this.feather;
                    (particles.FindComponent<MaterialsMap>().DefaultMaterial as BasicMaterial).DiffuseColor = Boost.BoostLargeColor;
                } break;
            }
            particles.FindComponent<Transform3D>().Position = position;
            particles.FindComponent<ParticleSystem3D>().Emit = true;

            // With instances at 3, the timer is named "particleTimer3" and the counter becomes 4.
            // The timer does not repeat, and whichever launch's timer expires first switches
            // emission off for the shared entity.
            WaveServices.TimerFactory.CreateTimer("particleTimer" + instances++, TimeSpan.FromSeconds(seconds), () => {
                particles.FindComponent<ParticleSystem3D>().Emit = false;
            }, false);
		}

     }
}
