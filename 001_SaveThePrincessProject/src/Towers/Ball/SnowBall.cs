/*
 * Builds the snowball entity, a box-collided 3D model moved by SnowBallFallBehavior, and offers
 * launching and a hit test against a player. Launch plays the impact sound, stores the angle and
 * hands placement and falling to the fall behavior. CheckCollision compares the ball's stored
 * angle and current height with the player's.
 */
using System;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Players;

namespace SaveThePrincessProject.Towers.Ball
{
    public class SnowBall : BaseDecorator
    {
        /// <summary>
        /// A shared radius used both as a height tolerance and as an angular tolerance in degrees
        /// for hits.
        /// </summary>
        public static float radio = 5;

        private WaveEngine.Framework.Graphics.Transform3D transform;
        private SnowBallFallBehavior fallBehavior;

        public float angle;

        public SnowBall()
            : base()
        {
            this.entity = new Entity("snowBall")
                .AddComponent(new Transform3D() { Position = new Vector3(0, 0, 10) })
                .AddComponent(new BoxCollider())
                .AddComponent(new MaterialsMap(new BasicMaterial(Directories.TexturePath + "to_base_navidad.wpk")))
                .AddComponent(new SnowBallFallBehavior())
                .AddComponent(new Model(Directories.ModelsPath + "SnowBall/snowBall.wpk"))
                .AddComponent(new ModelRenderer());

            // Both components are cached once here, because Launch and CheckCollision use them on
            // every call.
            this.transform = this.entity.FindComponent<WaveEngine.Framework.Graphics.Transform3D>();
            this.fallBehavior = this.entity.FindComponent<SnowBallFallBehavior>();
        }

        public void Launch(float angle, float height)
        {
            SoundsManager.Instance.PlaySound(SOUNDS.IceImpact);
            // Stored here because CheckCollision reads it; the fall behavior keeps its own copy.
            this.angle = angle;
            this.fallBehavior.Launch(angle, height);
        }

        public bool CheckCollision(BasePlayer player)
        {
            bool hit = false;
            BasePlayerBehavior playerBehavior = player.Entity.FindComponentOfType<BasePlayerBehavior>();

            // Both tests must pass. Example with radio 5: a player 3 units below the ball and 4
            // degrees away is hit, but at 6 degrees away is not.
            if (Math.Abs(player.Position.Y - this.transform.Position.Y) < SnowBall.radio
                    && MathUtils.DistanceBetweenDegree(playerBehavior.towerDegree, this.angle) < SnowBall.radio)
            {
                hit = true;
            }

            return hit;
        }        
    }
}
