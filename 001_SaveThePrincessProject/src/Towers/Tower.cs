/*
 * Assembles the tower from segments, either read from an XML content file or produced by an
 * ITowerBuilder, and keeps them in a static list that every new Tower replaces. Segments are
 * attached as children of the tower entity. Reset rebuilds a builder tower from scratch but resets
 * a file tower in place. UpdateTower forwards segment changes to the builder and then drops
 * segments far below the hero, which needs heroBehavior to be set first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WaveEngine.Framework;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Common.Math;
using System.Xml.Linq;
using System.IO;
using WaveEngine.Framework.Services;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Towers.Coins;
using SaveThePrincessProject.Towers.Ledges;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Towers.Legdes;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Towers.Boosts;
using System.Linq;
using SaveThePrincessProject.Towers.Builders;

namespace SaveThePrincessProject.Towers
{
    public class Tower : IDisposable
    {
        public Entity entity;
        /// <summary>
        /// Static, and replaced by an empty list in every Tower constructor, so it holds the
        /// segments of the most recently built tower.
        /// </summary>
        public static List<Segment> Segments;
        public BasePlayerBehavior heroBehavior, villainBehavior;
        /// <summary>
        /// Read by Segment's static constructor as the ambient colour of the shared segment
        /// materials.
        /// </summary>
        public static Color ambientColor = Color.White * 0.5f;
        protected ITowerBuilder builder;
        /// <summary>
        /// Static: set by the last tower built, true for a builder tower and false for a file one.
        /// </summary>
        public static bool isDynamic = false;

        public Tower()
        {
            this.entity = new Entity("Tower");
            Segments = new List<Segment>();   
        }
        
        public Tower(string filename) : this()
        {            
            isDynamic = false;
            LoadSegments(filename);
        }

        /// <summary>
        /// isDynamic is set before the builder runs, and the builder receives this tower to add
        /// segments to.
        /// </summary>
        public Tower(ITowerBuilder b) : this() {
            builder = b;
            isDynamic = true;
            builder.StartBuildTower(this);
        }        

        /// <summary>
        /// Finds Segment elements at any depth. index is parsed with the device culture and posY
        /// with en-US rules; the element is passed on so the segment loads its own ledges and
        /// boosts.
        /// </summary>
        private void LoadSegments(String filename)
        {
            XDocument doc = new XDocument();

            using (Stream xmlFile = WaveServices.Storage.OpenContentFile(filename))
            {
                using (StreamReader sr = new StreamReader(xmlFile))
                {
                    doc = XDocument.Load(sr);
                }
            }

            IEnumerable<XElement> segmentsNode = doc.Descendants("Segment");
            CultureInfo us = new CultureInfo("en-US");
            
            
            foreach (XElement item in segmentsNode)
            {
                Segment segment;
                //index
                int index = int.Parse(item.Attribute("index").Value);
                float posY = float.Parse(item.Attribute("posY").Value, NumberStyles.Float, us);
                String strtype = item.Attribute("type").Value;
                SegmentType type = (SegmentType)Enum.Parse(typeof(SegmentType), strtype);

                segment = new Segment(index, posY, type, item);
                this.entity.AddChild(segment.entity);
                Segments.Add(segment);                
            }
        }

        public void Reset() {
            if (isDynamic)
            {
                // Always removes the first entry, because RemoveSegment shrinks the list; a
                // foreach that removed while iterating would throw.
                while (Segments.Count > 0)
                {
                    RemoveSegment(Segments[0]);
                }
                builder.StartBuildTower(this);
            }
            else
            {
                foreach (Segment s in Segments)
                {
                    s.Reset();
                }
            }            
        }

        /// <summary>
        /// Disposes the segments and empties the list but leaves their entities attached to the
        /// tower entity.
        /// </summary>
        public void Dispose()
        {
            foreach (Segment s in Segments)
            {
                s.Dispose();
            }
            Segments.Clear();
        }

        /// <summary>
        /// Limpia todas las plataformas y refuerzos de la torre.
        /// </summary>
        public void ClearAllLedges()
        {
            for (int i = 0; i < Segments.Count; i++)
            {
                Segments[i].RemoveAllLedges();
                Segments[i].RemoveAllBoosts();
            }
        }

        /// <summary>
        /// Matches the SegmentChanged signature; file towers have no builder, so they only trim old
        /// segments.
        /// </summary>
        public void UpdateTower(object sender, SegmentChangedEventArgs args) {
            if (builder != null)
            {
                builder.UpdateTower(sender, args);
            }                        
            this.ClearOldSegments();
        }

        /// <summary>
        /// Keeps three segments below the hero. heroBehavior's result is used as a position in
        /// Segments and turned into that segment's index. With segments 0 to 9 and the hero at
        /// position 7, index 7, idxToDelete is 4 and indexes 0 to 3 go; nothing is removed until
        /// the hero reaches index 6.
        /// </summary>
        private void ClearOldSegments() {
            int keepBefore = 3;
            if (Segments.Count < keepBefore)
            {
                return;
            }

            int idxCurrentSegment = Segments[heroBehavior.GetCurrentTowerSegmentIndex()].index;
            int idxToDelete = idxCurrentSegment - keepBefore; 

            if (idxToDelete < keepBefore)
            {
                return;
            }

            Segment s = Segments[0];
            // Removes from the front, so it relies on Segments being in ascending index order.
            while (s.index < idxToDelete)
            {
                RemoveSegment(s);
                s = Segments[0];
            }        
        }

        /// <summary>
        /// Detaches by entity name, drops the list entry, then disposes the segment's ledges and
        /// boosts.
        /// </summary>
        public void RemoveSegment(Segment s) {
            this.entity.RemoveChild(s.entity.Name);
            Segments.Remove(s);
            s.Dispose();
        }
    }
}
