/*
 * A halo is a ring entity at a given height, drawn additively with its own translucent material
 * and a box collider. Its behaviour decides what happens when the player reaches it. One factory
 * places a yellow halo at the best height recorded in GameModel. The other builds a red halo for a
 * building set.
 */
using SaveThePrincessProject.Managers;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Materials;

namespace SaveThePrincessProject.Towers.Halos
{
    public class Halo : BaseDecorator
    {
        public static Halo createHighscoreHalo()
        {
            float height = GameModel.Instance.HighestHeight;
            var halo = new Halo(height, new Color(1.0f, 1.0f, 0f, 0.1f));
            halo.entity.AddComponent(new HighscoreHaloBehavior());
            return halo;
        }

        public static Halo createBuildingHaloForSet(int set)
        {
            // The behaviour is created before the halo because the halo's height comes from the
            // building that the behaviour picks at random.
            var behavior = new BuildingHaloBehavior(set);
            var halo = new Halo(behavior.Height, new Color(1.0f, 0.1f, 0.0f, 0.5f));
            halo.entity.AddComponent(behavior);
            return halo;
        }

        public Halo(float height, Color color)
        {
            // Each halo gets its own BasicMaterial, so its colour and alpha do not affect other
            // halos.
            this.entity = new Entity("halo-" + height)
                .AddComponent(new Transform3D { Position = new Vector3(0, height, 0) })
                .AddComponent(new MaterialsMap(new BasicMaterial(color, DefaultLayers.Additive)))
                .AddComponent(new BoxCollider())
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/halo.wpk"))
                .AddComponent(new ModelRenderer());
        }
    }
}
