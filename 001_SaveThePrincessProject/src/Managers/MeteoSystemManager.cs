/*
 * Wraps a "Meteo" entity that shows the current weather as a 3D particle effect kept above the
 * camera. The constructor builds the entity with a Transform3D and a MeteoCameraFollow, then calls
 * ChangeWheather. That method strips any particle system, renderer and materials map, adds a fresh
 * set for rain or snow, refreshes the entity's dependencies and records the new weather. Sunny
 * hides the effect instead of adding particles.
 */
using System;
using System.Collections.Generic;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Components.Graphics2D;
using SaveThePrincessProject.Scenes;
using WaveEngine.Common.Attributes.Visible;
using SaveThePrincessProject.Cameras;
using WaveEngine.Common.PhysicEngine;
using WaveEngine.Components.Cameras;
using WaveEngine.Components.Particles;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Sound;
using WaveEngine.Materials;

namespace SaveThePrincessProject.Managers
{
    public class MeteoSystemManager : BaseDecorator
    {
        public enum Wheather { Sunny, Rain, Snow }

        /// <summary>
        /// Written only at the end of ChangeWheather, after the components are in place.
        /// </summary>
        private MeteoSystemManager.Wheather currentWheather;
        public MeteoSystemManager.Wheather CurrentWheather
        {
            get { return this.currentWheather; }
        }

        public MeteoSystemManager(MeteoSystemManager.Wheather type, GameCamera2 gameCamera)
        {
            // The starting Y of 60 only lasts until the first update of MeteoCameraFollow moves
            // the entity relative to the camera.
            this.entity = new Entity("Meteo")
                .AddComponent(new Transform3D { Position = new Vector3(0, 60, 0) })
                .AddComponent(new MeteoCameraFollow(gameCamera));
            this.ChangeWheather(type);
        }

        public void ChangeWheather(MeteoSystemManager.Wheather wheather)
        {
            // Clearing these three components first keeps repeated calls from stacking effects,
            // and calling again with the same weather rebuilds it from scratch.
            this.entity.RemoveComponent<ParticleSystem3D>();
            this.entity.RemoveComponent<ParticleSystemRenderer3D>();
            this.entity.RemoveComponent<MaterialsMap>();

            switch (wheather)
            {
                // Sunny leaves the entity hidden and with no particle components.
                case MeteoSystemManager.Wheather.Sunny: this.entity.IsVisible = false; break;
                case MeteoSystemManager.Wheather.Rain:
                    {
                        this.entity.IsVisible = true;
                        var particlesSystem = this.CreateRainSystem();
                        this.entity.AddComponent(particlesSystem);
                        // The texture is drawn on the additive layer with vertex colors on, so
                        // each particle's white-to-gray color tints it.
                        var materialsMap = new MaterialsMap(
                            new BasicMaterial(SaveThePrincessProject.Commons.Directories.TexturePath + "rain.wpk", DefaultLayers.Additive) { VertexColorEnabled = true }
                        );
                        this.entity.AddComponent(materialsMap);
                        this.entity.AddComponent(new ParticleSystemRenderer3D());
                    }
                    break;
                case MeteoSystemManager.Wheather.Snow:
                    {
                        this.IsVisible = true;
                        var particlesSystem = this.CreateSnowSystem();
                        this.entity.AddComponent(particlesSystem);
                        var materialsMap = new MaterialsMap(
                            new BasicMaterial(SaveThePrincessProject.Commons.Directories.TexturePath + "snow.wpk", DefaultLayers.Additive) { VertexColorEnabled = true }
                        );
                        this.entity.AddComponent(materialsMap);
                        this.entity.AddComponent(new ParticleSystemRenderer3D());
                    }
                    break;
            }

            // Resolves the requirements among the components added above before they are used.
            this.entity.RefreshDependencies();
            this.currentWheather = wheather;
        }

        /// <summary>
        /// Rain uses 200 short-lived drops (1 to 3 s) tilted 10 degrees with no spin. They start
        /// with a small upward speed, and gravity pulls them down and slightly toward negative X.
        /// They are emitted from a 30 by 30 sphere.
        /// </summary>
        private ParticleSystem3D CreateRainSystem()
		{
			ParticleSystem3D particlesSystem = new ParticleSystem3D()
			{
				NumParticles = 200, 

                MinColor = Color.White,
                MaxColor = Color.Gray,
                InterpolationColors = new List<Color>() { Color.White, Color.Gray },
                LinearColorEnabled = true,
                AlphaEnabled = false,

                InitialAngle = MathHelper.ToRadians(10), 
				MinRotateSpeed = 0,
				MaxRotateSpeed = 0,

				MinSize = 0.2f,
				MaxSize = 0.5f,

				LocalVelocity = new Vector3(0, 0.1f, 0),
				RandomVelocity = new Vector3(0.01f, 0.01f, 0.01f),

				MinLife = TimeSpan.FromSeconds(1), 
				MaxLife = TimeSpan.FromSeconds(3),
			  
				Gravity = new Vector3(-0.001f, -0.01f, 0),

				EmitterShape = ParticleSystem3D.Shape.Sphere,
				EmitterSize = new Vector2(30,30)
            };

			return particlesSystem;
		}

        /// <summary>
        /// Snow uses 300 flakes that live 7 to 12 s and spin slowly. They have more sideways
        /// randomness than rain and a downward gravity one twentieth of rain's, so the flakes drift
        /// and linger.
        /// </summary>
        private ParticleSystem3D CreateSnowSystem()
		{
			ParticleSystem3D particlesSystem = new ParticleSystem3D() 
			{
				NumParticles = 300,
				
				MinColor = Color.White,
                MaxColor = Color.Gray,
                InterpolationColors = new List<Color>() { Color.White, Color.Gray },
				LinearColorEnabled = true,
                AlphaEnabled = false,

				InitialAngle = 0.5f, 
				MinRotateSpeed = 0.01f,
				MaxRotateSpeed = 0.02f,

				MinSize = 0.2f,
				MaxSize = 0.5f,

				LocalVelocity = new Vector3(0, 0.005f, 0),
				RandomVelocity = new Vector3(0.05f, 0.01f, 0.05f),

				MinLife = TimeSpan.FromSeconds(7), 
				MaxLife = TimeSpan.FromSeconds(12),
			  
				Gravity = new Vector3(0, -0.0005f, 0),

				EmitterShape = ParticleSystem3D.Shape.Sphere,
				EmitterSize = new Vector2(30,30)
			};

			return particlesSystem;
		}
    }
}
