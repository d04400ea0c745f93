/*
 * When the player reaches this halo, it shows the photo of a building chosen at random from one
 * building set. The sets are loaded once from Building.xml into a static dictionary shared by
 * every instance, keyed by the zero-based order of the building_set elements. The photo is a child
 * GUI entity that slides from Y -220 to 0 in 1.6 s. Five seconds after the halo is reached it
 * bounces back in 0.8 s, and then it is hidden and marked destroyed. The base Update reads that
 * destroyed flag and hides the halo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SaveThePrincessProject.Commons;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using Color = WaveEngine.Common.Graphics.Color;

namespace SaveThePrincessProject.Towers.Halos
{
    public class BuildingHaloBehavior : HaloBehavior
    {
        /// <summary>
        /// This cache is shared by all instances and filled lazily by LoadBuildings.
        /// </summary>
        public static Dictionary<int, List<BuildingData>> buildings;
        public int buildingSetIndex;
        public BuildingData data;

        private Entity photo;
        private SingleAnimation showAnimation, hideAnimation;
        private AnimationUI animation;

        public static int NumberOfSets
        {
            get
            {
                if (buildings == null)
                    LoadBuildings();
                return buildings.Count;
            }
        }
        public int Height
        {
            get
            {
                return data.height;
            }
        }

        public BuildingHaloBehavior(int idx)
            :base(amplitude: 0.5f, velocity: 3.0f)
        {
            if (buildings == null)
                LoadBuildings();
            // idx must lie in [0, NumberOfSets), or the dictionary lookup throws.
            List<BuildingData> examples = buildings[idx];
            int randomIdx = WaveServices.Random.Next(examples.Count);
            this.data = examples[randomIdx];

            // The photo starts at Y -220 with no sprite. Its Sprite and renderer are added only in
            // HaloReached.
            this.photo = new Entity()
                .AddComponent(new Transform2D { Y = -220 })
                .AddComponent(new AnimationUI());

            this.animation = this.photo.FindComponent<AnimationUI>();
            this.showAnimation = new SingleAnimation(-220, 0, TimeSpan.FromSeconds(1.6), EasingFunctions.None);
            this.hideAnimation = new SingleAnimation(0, -220, TimeSpan.FromSeconds(0.8), EasingFunctions.Bounce);
            // Setting destroyed here makes the base Update hide the halo entity on its next frame.
            this.hideAnimation.Completed += (s, o) =>
            {
                this.photo.IsVisible = false;
                this.destroyed = true;
            };
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();
            // base.ResolveDependencies runs first, so the halo's initial height is taken before
            // the photo child is added.
            this.Owner.AddChild(this.photo);
        }

        public static void LoadBuildings()
        {
            // Only the first call loads the file, so every set index stays the same for the rest
            // of the run.
            if (buildings != null)
                return;

            buildings = new Dictionary<int, List<BuildingData>>();
            XDocument xmlDoc = new XDocument();
            string fileName = Directories.ConfigPath + "Building.xml";
            using (Stream stream = WaveServices.Storage.OpenContentFile(fileName))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    xmlDoc = XDocument.Load(reader);
                }
            }

            IEnumerable<XElement> sets = xmlDoc.Descendants("building_set");
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
            int setIdx = 0;
            foreach (XElement set in sets)
            {
                List<BuildingData> xmlBuildings = new List<BuildingData>();
                foreach (XElement building in set.Descendants("building"))
                {
                    BuildingData b = new BuildingData();
                    b.title = building.Attribute("title").Value;
                    b.photoName = building.Attribute("photo").Value;
                    // Each building element needs title, photo and height attributes. A missing
                    // attribute throws, and height must parse as an integer.
                    b.height = int.Parse(building.Attribute("height").Value);

                    xmlBuildings.Add(b);
                }
                // Keys follow document order: the first building_set is 0, the next is 1, and so
                // on.
                buildings.Add(setIdx++, xmlBuildings);
            }
        }

        public override void HaloReached()
        {
            // This turns the music down to a quarter for 1.5 s while the positive sound plays.
            WaveServices.MusicPlayer.Volume = 0.25f;
            WaveServices.TimerFactory.CreateTimer("building-restore-music-volume", TimeSpan.FromSeconds(1.5), () => WaveServices.MusicPlayer.Volume = 1f, false);
            Managers.SoundsManager.Instance.PlaySound(Managers.SOUNDS.Positive_Sound_1);
            this.photo.AddComponent(new Sprite(Directories.UIPath + "Photos/" + data.photoName + ".wpk"));
            this.photo.AddComponent(new SpriteRenderer(DefaultLayers.GUI));

            this.photo.IsVisible = true;
            this.animation.BeginAnimation(Transform2D.YProperty, this.showAnimation);
            // The timer name includes the building height, so halos for different heights get
            // distinct timer names.
            WaveServices.TimerFactory.CreateTimer("timerHalo-" + Height, TimeSpan.FromSeconds(5), () =>
            {
                this.animation.BeginAnimation(Transform2D.YProperty, this.hideAnimation);
            }, false);
        }
    }
}
