/*
 * Builds one tower segment as an entity with transform, collider, renderer and a model picked by
 * its type, and owns the ledges and boosts placed on it. Ledges and boosts come either from the
 * segment's XML element, read in the constructor, or from later calls to CreateLedge and
 * CreateBoost; both paths add the segment's Y to a relative height and attach the new entities as
 * children. All segments share one static material dictionary, and Reset, Dispose and the
 * RemoveAll methods act on the two lists the segment keeps.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Common.Math;
using WaveEngine.Common.Graphics;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Towers.Coins;
using SaveThePrincessProject.Towers.Ledges;
using SaveThePrincessProject.Towers.Legdes;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Towers.Boosts;

using WaveEngine.Components.Particles;
using System.Globalization;
using WaveEngine.Materials;
using SaveThePrincessProject.Players.Concrete;

namespace SaveThePrincessProject.Towers
{
    public class Segment : IDisposable
    {
        //Constants
        public static readonly float radio = 6.7f;
        public static readonly float height = 20;

        /// <summary>
        /// Root entity named "segment" plus the index; ledges, boosts and any smoke are attached to
        /// it as children.
        /// </summary>
        public Entity entity;
        public Transform3D transform;
        /// <summary>
        /// Ledges on this segment; CreateLedge appends, while RemoveAllLedges and Dispose empty it.
        /// </summary>
        public List<BaseLedge> ledges;
        public List<Boost> boosts;
        public int index;
        public SegmentType type;
        /// <summary>
        /// Y position given at construction or by the pool on reuse; the entity is placed at (0,
        /// posY, 0).
        /// </summary>
        public float posY;

        /// <summary>
        /// Shared by every segment and filled once by the static constructor with the "brick",
        /// "door" and "base" materials; SetColor looks up "brick".
        /// </summary>
        private static Dictionary<string, Material> materials;

        /// <summary>
        /// Runs once before the first Segment is used, taking the ambient colour from
        /// Tower.ambientColor as it stands then.
        /// </summary>
        static Segment()
        {

            materials = new Dictionary<string, Material>();

            materials.Add("brick", new NormalMappingMaterial(Directories.TexturePath + "BrickDiffuse_navidad.wpk", Directories.TexturePath + "BrickNormalSpec.wpk")
            {
                AmbientColor = Tower.ambientColor
            });
            materials.Add("door", new NormalMappingMaterial(Directories.TexturePath + "to_door_navidad.wpk", Directories.TexturePath + "to_doorNormalSpec.wpk")
            {
                AmbientColor = Tower.ambientColor
            });
            materials.Add("base", new NormalMappingMaterial(Directories.TexturePath + "to_base_navidad.wpk", Directories.TexturePath + "to_baseNormalSpec.wpk")
            {
                AmbientColor = Tower.ambientColor
            });
        }
        
        /// <summary>
        /// node is the segment's XML element; when null, as from SegmentSinglePool, the segment
        /// starts with no ledges or boosts.
        /// </summary>
        public Segment(int index, float posY, SegmentType type, XElement node = null)
        {

            this.index = index;
            this.type = type;
            this.posY = posY;

            this.entity = new Entity("segment" + index)
                .AddComponent(new Transform3D { Position = new Vector3(0, posY, 0) })
                .AddComponent(new BoxCollider())
                .AddComponent(new ModelRenderer());
            // Cached because CreateLedge, CreateBoost and CreateSmokeParticles read its Y to turn
            // relative heights into world ones.
            this.transform = this.entity.FindComponent<Transform3D>();

            // Components creation.
            // MaterialsMap
            MaterialsMap map = new MaterialsMap(materials);            

            this.entity.AddComponent(map);

            // End uses the same model as Normal; LAST matches no case, so the entity gets no
            // Model.
            switch (type)
            {
                case SegmentType.Door:
                    this.entity.AddComponent(new Model(Directories.ModelsPath + "Tower/DoorSegment.wpk"));
                    break;
                case SegmentType.End:
                case SegmentType.Normal:

                    this.entity.AddComponent(new Model(Directories.ModelsPath + "Tower/NormalSegment.wpk"));
                    break;
                case SegmentType.Hole:
                    this.entity.AddComponent(new Model(Directories.ModelsPath + "Tower/HoleSegment.wpk"));
                    // Only Hole segments get the smoke child, built after the transform above has
                    // been set.
                    CreateSmokeParticles();
                    break;
                case SegmentType.Top:
                    this.entity.AddComponent(new Model(Directories.ModelsPath + "Tower/TopSegment.wpk"));
                    break;
            }
            // Resets the static BaseLedge and Boost instance counters before this segment creates
            // its own ledges and boosts.
            BaseLedge.instances = 0;
            Boost.instances = 0;
            this.ledges = new List<BaseLedge>();
            this.boosts = new List<Boost>();
            if (node != null)
            {
                this.LoadLedges(node);
                this.LoadBoosts(node);
            }
        }

        /// <summary>
        /// Builds one smoke entity with a plane, collider, 100-particle system, alpha-layer smoke
        /// material and particle renderer, then attaches it to the segment. Its position is the
        /// segment position at this moment plus (2, 6, 2), so a segment at posY 40 puts it at (2,
        /// 46, 2), turned 45 degrees about Y.
        /// </summary>
        private void CreateSmokeParticles() {
            Entity smokeEntity = new Entity("smoke")
                                .AddComponent(new Transform3D
                                {
                                    Position = transform.Position + new Vector3(2f, 6f, 2f),
                                    Rotation = new Vector3(0, MathHelper.ToRadians(45), 0)
                                });

            Entity particles = smokeEntity.AddComponent(Model.CreatePlane())
                                  .AddComponent(new BoxCollider());

            // Particles drift at base velocity (0, 0.002, 0.07), since 7/1000*10 is 0.07, with
            // random jitter up to (0.03, 0.01, 0.02) and slight upward gravity, fading Orange to
            // Gray to Transparent over a 2 to 3 second life.
            Entity newChild = particles.AddComponent(new ParticleSystem3D()
            {
                NumParticles = 100,
                MinColor = Color.Orange,
                MaxColor = Color.Black,

                EndDeltaScale = 3f,

                LocalVelocity = new Vector3(0, 2f / 1000f, 7f / 1000f * 10),
                RandomVelocity = new Vector3(3f / 100f, 1f / 100f, 2f / 100f),

                MinLife = TimeSpan.FromSeconds(2),
                MaxLife = TimeSpan.FromSeconds(3),

                InitialAngle = 0.5f,
                MinRotateSpeed = -0.05f,
                MaxRotateSpeed = 0.05f,

                MinSize = 1f,
                MaxSize = 1.5f,

                EmitterSize = new Vector2(0.5f, 0.5f),

                Gravity = new Vector3(0, 1f / 1000f, 0),
                InterpolationColors = new List<Color>() { Color.Orange, Color.Gray, Color.Transparent },
                LinearColorEnabled = true,
                AlphaEnabled = false,
            }).AddComponent(new MaterialsMap(new BasicMaterial(Directories.TexturePath + "smoke.wpk", DefaultLayers.Alpha) { VertexColorEnabled = true }))
              .AddComponent(new ParticleSystemRenderer3D());
            entity.AddChild(newChild);
        }

        /// <summary>
        /// Reads every Ledge child of the segment element. angle, height, type and id must be
        /// present, since reading Value on a missing attribute throws; coin is optional and
        /// defaults to false. Numbers use en-US rules, so "2.5" parses the same on any device
        /// locale.
        /// </summary>
        private void LoadLedges(XElement node)
        {
            IEnumerable<XElement> ledgesNode = node.Elements("Ledge");
            CultureInfo us = new CultureInfo("en-US");

            foreach (XElement item in ledgesNode)
            {
                //angle
                float angle = float.Parse(item.Attribute("angle").Value, NumberStyles.Float, us );
                float height = float.Parse(item.Attribute("height").Value, NumberStyles.Float, us);
                string strType = item.Attribute("type").Value;
                string forceId = item.Attribute("id").Value;
                bool hasCoin = false;
                if (item.Attribute("coin")!=null)
                {
                    hasCoin = bool.Parse(item.Attribute("coin").Value);
                }

                //type
                LedgeType type = (LedgeType)Enum.Parse(typeof(LedgeType), strType);

                //extra
                var extra = new Dictionary<String, Object>();
                // The type text must match a LedgeType name exactly or Enum.Parse throws; only the
                // three types below add extra values, the rest pass an empty dictionary.
                switch (type)
                {
                    case LedgeType.Colored:
                        float red = float.Parse(item.Attribute("R").Value, NumberStyles.Float, us);
                        float green = float.Parse(item.Attribute("G").Value, NumberStyles.Float, us);
                        float blue = float.Parse(item.Attribute("B").Value, NumberStyles.Float, us);
                        // R, G and B are stored as 0 to 255 and scaled to 0 to 1, so R 255, G 51,
                        // B 0 gives (1, 0.2, 0).
                        Color c = new Color(red / 255, green / 255, blue / 255);
                        extra.Add("color", c);
                        break;

                    case LedgeType.WindowIn:
                        int _goto = int.Parse(item.Attribute("goTo").Value, us);
                        extra.Add("goto", _goto);
                        break;

                    // WindowOut reads its number from "target" and WindowIn from "goTo", but both
                    // store it under the "goto" key that CreateLedge reads.
                    case LedgeType.WindowOut:
                        int target = int.Parse(item.Attribute("target").Value, us);
                        extra.Add("goto", target);
                        break;
                }

                this.CreateLedge(angle, height, forceId, hasCoin, type, extra);
            }
        }

        /// <summary>
        /// Adds the segment's Y to the relative height, so height 5 on a segment at posY 40 places
        /// the ledge at 45. Colored, WindowIn and WindowOut need extra with a "color" or "goto"
        /// entry, else the lookup throws. OrangeSpring, BlueSpring and LAST match no case, so
        /// nothing is attached and null is returned.
        /// </summary>
        public BaseLedge CreateLedge(float angle, float height, String id = null, bool hasCoin = false, LedgeType ledgeType = LedgeType.Fixed, Dictionary<String, Object> extra = null)
        {
            BaseLedge newLedge = null;
            switch (ledgeType)
            {
                case LedgeType.Fixed:
                    newLedge = new FixedLedge(angle, this.transform.Position.Y + height, hasCoin: hasCoin);
                    break;

                case LedgeType.Breakable:
                    newLedge = new BreakableLedge(angle, this.transform.Position.Y + height, hasCoin: hasCoin);
                    break;

                case LedgeType.Colored:
                    Color c = (Color)extra["color"];
                    newLedge = new ColoredLedge(angle, this.transform.Position.Y + height, hasCoin: hasCoin, color: c);

                    break;
                case LedgeType.WindowIn:
                    int _goto = (int)extra["goto"];
                    newLedge = new WindowsIn(angle, this.transform.Position.Y + height, hasCoin: hasCoin, goTo: _goto);
                    break;
                case LedgeType.WindowOut:
                    int target = (int)extra["goto"];
                    newLedge = new WindowsOut(angle, this.transform.Position.Y + height, hasCoin: hasCoin, target: target);
                    break;
                case LedgeType.Timber:
                    newLedge = new Timber(angle, this.transform.Position.Y + height, hasCoin: hasCoin);
                    break;
                case LedgeType.Platform:
                    newLedge = new Platform(angle, this.transform.Position.Y + height, hasCoin: hasCoin);
                    break;
                case LedgeType.Drain:
                    newLedge = new Drain(angle, this.transform.Position.Y + height, hasCoin: hasCoin);
                    break;
                case LedgeType.Flag:
                    newLedge = new Flag(angle, this.transform.Position.Y + height, hasCoin: hasCoin);
                    break;
            }

            if (newLedge != null) { 
                if (id != null)
                {
                    newLedge.id = id;
                }

                // Attaching puts the ledge in the segment's entity tree; the list entry is what
                // Reset, Dispose and the pool work from.
                this.entity.AddChild(newLedge.entity);
                ledges.Add(newLedge);
            }
            

            return newLedge;
        }

        /// <summary>
        /// Detaches each ledge entity by name and empties the list, without calling Dispose on the
        /// ledges.
        /// </summary>
        public void RemoveAllLedges()
        {
            foreach (BaseLedge ledge in ledges)
            {
                this.entity.RemoveChild(ledge.entity.Name);
            }
            ledges.Clear();
        }

        public void RemoveAllBoosts()
        {
            foreach (Boost boost in boosts)
            {
                this.entity.RemoveChild(boost.entity.Name);
            }
            boosts.Clear();
        }

        /// <summary>
        /// Reads angle and height from every Boost child with en-US rules; each becomes a SHORT
        /// boost whatever the file holds.
        /// </summary>
        private void LoadBoosts(XElement node)
        {
            IEnumerable<XElement> boostsNode = node.Elements("Boost");
            CultureInfo us = new CultureInfo("en-US");

            foreach (XElement item in boostsNode)
            {
                //angle
                float angle = float.Parse(item.Attribute("angle").Value, NumberStyles.Float, us);
                float height = float.Parse(item.Attribute("height").Value, NumberStyles.Float, us);

                this.CreateBoost(angle, height, BoostType.SHORT);
            }
        }

        public void CreateBoost(float angle, float height, BoostType type)
        {
            Boost b = new Boost(angle, this.transform.Position.Y + height, type);
            this.entity.AddChild(b.entity);
            boosts.Add(b);
        }

        /// <summary>
        /// Resets each ledge and boost in place, keeping them attached; Tower uses this for towers
        /// loaded from a file.
        /// </summary>
        public void Reset() {
            foreach (BaseLedge b in ledges)
            {
                b.Reset();
            }

            foreach (Boost b in boosts)
            {
                b.Reset();
            }
        }

        /// <summary>
        /// Disposes and forgets the ledges and boosts; the segment entity stays attached, so
        /// Tower.RemoveSegment detaches it first.
        /// </summary>
        public void Dispose()
        {
            foreach (BaseLedge b in ledges)
            {
                b.Dispose();
            }
            ledges.Clear();

            foreach (Boost b in boosts)
            {
                b.Dispose();
            }
            boosts.Clear();
        }

        /// <summary>
        /// Tints the "brick" material reached through the segment's MaterialsMap, which the
        /// constructor always adds.
        /// </summary>
        public void SetColor(Color c) {
            MaterialsMap map = this.entity.FindComponentOfType<MaterialsMap>();
            NormalMappingMaterial brick = (NormalMappingMaterial)map.Materials["brick"];
            brick.DiffuseColor = c;
        }
    }
}
