/*
 * Builds a spiralling tower from stacked segments, each holding ledges whose angles wander on from
 * the last ledge of the segment below. StartBuildTower must be called first: it stores the tower,
 * places the door segment at height 0 and stacks three segments on it. Each new segment reads the
 * top entry of the shared Tower.Segments list for its index, its height and its starting angle.
 * UpdateTower answers segment-change events by stacking two more segments as the player nears the
 * top.
 */
using System;
using System.Linq;
using SaveThePrincessProject.Towers;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Towers.Ledges;
using WaveEngine.Framework.Services;
using Color = WaveEngine.Common.Graphics.Color;
using SaveThePrincessProject.Towers.Coins;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Towers.Boosts;

namespace SaveThePrincessProject.Towers.Builders
{
    public class StairsTowerBuilder : ITowerBuilder
    {
        Tower tower;

        public void StartBuildTower(Tower tower)
        {
            this.tower = tower;
            this.CreateBaseSegment();
            this.AddDynamicSegments(3);
        }

        public void UpdateTower(object sender, SegmentChangedEventArgs args)
        {
            // This keeps two segments above the reached one. With 4 segments the limit is 4 - 1 -
            // 2 = 1, so reaching index 1 or higher adds two more.
            int buildingLimit = Tower.Segments.Count - 1 - 2;

            // if base segment is reached, a new floor is built
            if (args.SegmentIndex >= buildingLimit)
                this.AddDynamicSegments(2);
        }

        public void AddDynamicSegments(int n)
        {
            while (n-- > 0)
            {
                // create a new segment on the top of the tower
                this.AddDynamicSegment();
            }
        }

        private void AddDynamicSegment()
        {
            // Index and height continue from the current top segment, one Segment.height above it.
            // An empty list would throw here, so CreateBaseSegment must run first.
            int index = Tower.Segments[Tower.Segments.Count - 1].index + 1;
            float posY = Tower.Segments[Tower.Segments.Count - 1].posY + Segment.height;
            int randomValue = WaveServices.Random.Next(10);


            Segment segment = new Segment(index, posY, SegmentType.Normal);
            // Ledges are generated before the segment is appended, so Tower.Segments.Last() in
            // GenerateDynamicLedgesForSegment still means the segment below.
            this.GenerateDynamicLedgesForSegment(segment);
            this.GenerateDynamicBoostForSegment(segment);
            tower.entity.AddChild(segment.entity);
            Tower.Segments.Add(segment);
        }

        public void GenerateDynamicLedgesForSegment(Segment segment)
        {
            float angle = 0;
            // Only the door segment at the base gets the fixed starting angle; every other segment
            // continues from the last ledge of the segment below.
            if (segment.type == SegmentType.Door)
            {
                angle = 180;
            }
            else
            {
                angle = Tower.Segments.Last().ledges.Last().angle;
            }
            float totalHeight = Segment.height - 3; //not exact
            // This is how many half-jumps fit in the usable height. The loop below runs
            // numberOfLedges + 1 times, because it tests before decrementing and stops only below
            // zero.
            int numberOfLedges = (int)(totalHeight / (BasePlayerBehavior.maxJumpHeight * 0.5f));
            float distanceAmongLedges = totalHeight / numberOfLedges; //not exact
            float posY = segment.posY == 0 ? 4 : 0;

            float currentAngle = angle;
            while (numberOfLedges-- >= 0)
            {
                int type = WaveServices.Random.Next(10);
                BaseLedge ledge;
                // A draw of 9 (one in ten) gives a timber ledge without a coin. Any other draw
                // gives a coin on a coin toss.
                if (type >= 9)
                    ledge = segment.CreateLedge(currentAngle, posY, hasCoin: false, ledgeType: LedgeType.Timber);
                else
                    ledge = segment.CreateLedge(currentAngle, posY, hasCoin: WaveServices.Random.NextBool());

                float newAngle = 0;
                // With a coin the step is exactly ±1.25 widths (±25 degrees for width 20). Without
                // one it is uniform within ±2 widths (±40 degrees).
                if (ledge.coin != null)
                {
                    newAngle = ledge.collisionWidth * 1.25f * (WaveServices.Random.NextBool() ? -1 : 1);
                }
                else
                {
                    newAngle = (((float)WaveServices.Random.NextDouble()) * 2 - 1) * ledge.collisionWidth * 2;
                }

                currentAngle += newAngle;
                // This wraps the angle into [0, 360): 350 + 25 gives 15, and 10 - 25 gives 345.
                if (currentAngle < 0)
                    currentAngle += 360;
                currentAngle %= 360;
                posY += distanceAmongLedges;
                // The door segment starts at 4, so its final ledges are held at totalHeight
                // instead of rising past it.
                posY = MathHelper.Clamp(posY, 0, totalHeight);
            }
        }

        private void GenerateDynamicBoostForSegment(Segment segment)
        {
            // Each dynamic segment gets one boost at angle 50 and height 5, with a type of
            // NextInt() modulo 4. The base segment gets no boost.
            segment.CreateBoost(angle: 50,
                                height: 5,
                                type: (BoostType)(WaveServices.Random.NextInt() % 4));
        }

        private void CreateBaseSegment()
        {
            Segment segment = new Segment(0, 0, SegmentType.Door);
            this.GenerateDynamicLedgesForSegment(segment);
            tower.entity.AddChild(segment.entity);
            Tower.Segments.Add(segment);
        }
    }
}
