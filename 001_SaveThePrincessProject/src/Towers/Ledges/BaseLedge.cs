/*
 * This is the base of every ledge on the tower wall. It holds an entity with a transform and a box
 * collider, placed on a ring around the axis from an angle and a height. Subclasses add the model
 * and the material and may override CollisionCondition, which allows contact by default. An
 * optional coin is attached as a child coinHeight above the ledge. A static counter names the
 * entities, and Dispose resets it.
 */
using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Materials;
using Math = System.Math;
using Color = WaveEngine.Common.Graphics.Color;

namespace SaveThePrincessProject.Towers.Ledges
{
    public abstract class BaseLedge : IDisposable
    {
        protected static Color baseTintColor = new Color(255, 150, 150, 255); 
        public static readonly float coinHeight = 2;
        /// <summary>
        /// This material is shared by every ledge that uses it, so changing it changes all of them.
        /// </summary>
        protected static BasicMaterial material = new BasicMaterial(Commons.Directories.TexturePath + "to_atrezzo_navidad.wpk")
        {
            LightingEnabled = true,
            AmbientLightColor = Tower.ambientColor,
        };

        public Entity entity;
        public static int instances = 0;
        public LedgeType type;
        /// <summary>
        /// This is a copy taken in UpdatePosition. The Position property below reads and writes the
        /// live transform instead.
        /// </summary>
        public Vector3 position;
        public float angle;
        public float posY;
        public string id;
        /// <summary>
        /// The builder uses this width to space ledge angles, so a wider ledge spreads the spiral
        /// further.
        /// </summary>
        public float collisionWidth = 20;
        
        public Towers.Coins.Coin coin;
        public Vector3 Position
        {
            get
            {
                return this.entity.FindComponent<Transform3D>().Position;
            }
            set
            {
                this.entity.FindComponent<Transform3D>().Position = value;
            }
        }

        public BaseLedge(float angle, float posY, bool hasCoin)
        {
            // Position comes first because UpdateCoin needs the entity and the angle that
            // UpdatePosition sets.
            this.UpdatePosition(angle, posY);
            this.UpdateCoin(hasCoin);
        }

        public void UpdatePosition(float angle, float posY)
        {
            // Adding 360 once maps inputs in (-360, 0) into range: -30 becomes 330.
            if (angle < 0)
                angle += 360;
            this.angle = angle % 360;
            // This sets the width back to 20 on every call. Subclasses that want a wider ledge
            // must set it after the base constructor.
            this.collisionWidth = 20;
            this.posY = posY;
            float rot = MathHelper.ToRadians(angle);
            // Ledges lower than 8 units stand 1.2 units further out from the wall than higher
            // ones.
            float radio = posY < 8 ? 1.2f : 0;
            Vector3 pos = new Vector3((float)Math.Sin(rot) * (Segment.radio + radio), posY, (float)Math.Cos(rot) * (Segment.radio + radio));
            Vector3 rotation = new Vector3(0, rot, 0);
            // An existing entity is moved in place. Otherwise a new one is created with a unique
            // name.
            if (this.entity != null)
            {
                var transform = this.entity.FindComponent<Transform3D>();
                transform.Position = pos;
                transform.Rotation = rotation;
            }
            else
            {
                this.entity = new Entity("Ledge" + (instances++))
                    .AddComponent(new Transform3D
                    {
                        Position = pos,
                        Rotation = rotation,
                    })
                    .AddComponent(new BoxCollider());
            }
            this.position = this.entity.FindComponent<Transform3D>().Position;
        }

        public void UpdateCoin(bool hasCoin)
        {
            // Each branch runs only when the state has to change, so repeated calls with the same
            // flag do nothing.
            if (hasCoin && this.coin == null)
            {
                var c = new Towers.Coins.Coin(this.angle, this.posY + coinHeight);
                this.entity.AddChild(c.Entity);
                this.coin = c;
            }
            else if (!hasCoin && this.coin != null)
            {
                // The coin is removed by its entity name, which the coin counter keeps distinct.
                this.entity.RemoveChild(this.coin.Entity.Name);
                this.coin = null;
            }
        }

        public virtual bool CollisionCondition(ref Players.BasePlayer player)
        {
            return true;
        }

        public virtual void Reset()
        {
            if (this.coin != null)
                this.coin.IsVisible = true;
        }

        //
        // Métodos de la interfaz IDisposable
        //-------------------------------------
        public virtual void Dispose()
        {
            instances = 0;
        }
       
        public override string ToString()
        {
            return "Ledge '" + this.id + "' (Position: " + this.position + ", angle: " + this.angle + ")";
        }
    }
}
