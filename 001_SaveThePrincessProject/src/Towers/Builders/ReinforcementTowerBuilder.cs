/*
 * Builds an endless tower procedurally, one segment at a time. StartBuildTower sets a target
 * height from the best height and the try count, then adds a fixed door segment and one generated
 * segment. UpdateTower, the segment-changed handler, recomputes difficulty as progress toward that
 * target and appends a segment when the player nears the top. Each new segment reuses the previous
 * ledge pattern unless a 15% roll picks a new one. Its ledges are placed relative to the last
 * ledge of the current top segment, and it gets up to two boosts. All randomness comes from one
 * seeded RandomFake, so a seed reproduces a layout.
 */
using System;
using System.Linq;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Towers.Boosts;
using SaveThePrincessProject.Towers.Ledges;
using SaveThePrincessProject.Players;

namespace SaveThePrincessProject.Towers.Builders
{
    public class ReinforcementTowerBuilder : ITowerBuilder
    {
        private Tower tower;
        private RandomFake random;

        /// <summary>
        /// Ranges from 0 to 1. Higher values add breakable and timber ledges, widen spacing, lower
        /// coin odds and change or remove boosts.
        /// </summary>
        private float difficultyLevel;
        /// <summary>
        /// Height at which difficulty reaches 1, provided it is at least 500.
        /// </summary>
        private float maxHeight;

        /// <summary>
        /// Persists across segments, so consecutive segments share a pattern until a roll replaces
        /// it.
        /// </summary>
        private ReinforcementSegmentTemplate lastSegmentTemplate;

        public ReinforcementTowerBuilder(uint seed = 0)
        {
            // A seed of 0 falls back to RandomFake's default seed.
            if (seed > 0)
            {
                random = new RandomFake(seed);
            }
            else
            {
                random = new RandomFake();
            }
        }

        public void StartBuildTower(Tower tower)
        {
            this.tower = tower;
            // Each try widens the target. Example: with 0 tries the target is the best height plus
            // 5 segment heights; with 2 tries it is the best plus 5 * 11 = 55 segment heights.
            this.maxHeight = GameModel.Instance.HighestHeight + (Segment.height * 5) * (5 * GameModel.Instance.NumberOfTries + 1);
            this.difficultyLevel = 0;
            Console.WriteLine(this.maxHeight);

            // The first two matches start with the easy SingleSpiral pattern.
            if (GameModel.Instance.NumberOfMatchPlayed < 2)
            {
                lastSegmentTemplate = ReinforcementSegmentTemplate.SingleSpiral;
            }

            // The base segment must exist first, because every generator anchors on the last ledge
            // of the last segment.
            this.CreateBaseSegment();
            this.AddDynamicSegments(1);
        }

        public void UpdateTower(object sender, SegmentChangedEventArgs args)
        {
            // Dividing by at least 500 softens difficulty when the target is small. Example:
            // height 250 with a target of 400 gives 250 / 500 = 0.5.
            this.difficultyLevel = Math.Min(1f, GameModel.Instance.CurrentHeight / Math.Max(500, this.maxHeight));

            int last = Tower.Segments.Count - 1;

            int current = args.SegmentIndex;
            // Example: with 10 segments, last is 9, so reaching segment 7 or higher appends one
            // more.
            if (current >= last - 2)
            {
                this.AddDynamicSegments(1);
            }
        }

        private void CreateBaseSegment()
        {
            // Index 0 at height 0. Its ledges step from 250 to 100 degrees while rising 2 units
            // each, and the final one (100 degrees, height 18) anchors the first generated
            // segment.
            Segment segment = new Segment(0, 0, SegmentType.Door);

            segment.CreateLedge(250, 8, null, true, LedgeType.Drain);
            segment.CreateLedge(210, 10, null, true, LedgeType.Platform);
            segment.CreateLedge(180, 12, null, true, LedgeType.Platform);
            segment.CreateLedge(150, 14, null, true, LedgeType.Platform);
            segment.CreateLedge(120, 16, null, true, LedgeType.Platform);
            segment.CreateLedge(100, 18, null, true, LedgeType.Platform);
            this.tower.entity.AddChild(segment.entity);
            Tower.Segments.Add(segment);
        }

        public void AddDynamicSegments(int n)
        {
            while (n-- > 0)
            {
                this.AddDynamicSegment();
            }
        }

        private void AddDynamicSegment()
        {
            // Index and height continue from the current top segment.
            int index = Tower.Segments[Tower.Segments.Count - 1].index + 1;
            float yPos = Tower.Segments[Tower.Segments.Count - 1].posY + Segment.height;
            // Next(10) gives 0 to 9, so 9 in 10 segments are Normal and 1 in 10 are End.
            int rand = random.Next(10);

            Segment segment = new Segment(index, yPos, rand < 9 ? SegmentType.Normal : SegmentType.End);

            // Ledges and boosts are generated before the segment joins Tower.Segments, so Last()
            // inside the generators still returns the previous segment.
            GenerateDynamicLedgesForSegment(segment);
            GenerateDynamicBoostForSegment(segment);

            this.tower.entity.AddChild(segment.entity);
            Tower.Segments.Add(segment);
        }

        protected bool HasCoin()
        {
            // The coin chance falls from 0.65 at difficulty 0 to 0.15 at difficulty 1.
            return random.NextDouble() < 0.5f * (1.3f - this.difficultyLevel);
        }

        /*
         * Pyramid
         * Matrix
         * Spiral
         * Vertical
         * DobleVertical
         * Stair
         * SpiralSingle
         * Diamond
         */
        public void GenerateDynamicLedgesForSegment(Segment segment)
        {
            // NextDouble falls below 0.15 for 15 of its 100 values; Next(8) then gives 0 to 7,
            // cast to the template.
            if (random.NextDouble() < 0.15)
            {
                this.lastSegmentTemplate = (ReinforcementSegmentTemplate)random.Next(8);
            }

            switch (this.lastSegmentTemplate)
            {
                case ReinforcementSegmentTemplate.Pyramid:
                    this.GeneratePyramidForSegment(segment);
                    break;
                case ReinforcementSegmentTemplate.Matrix:
                    this.GenerateMatrixForSegment(segment);
                    break;
                case ReinforcementSegmentTemplate.Spiral:
                    this.GenerateSpiralForSegment(segment);
                    break;
                case ReinforcementSegmentTemplate.Stair:
                    this.GenerateStairForSegment(segment);
                    break;
                case ReinforcementSegmentTemplate.Vertical:
                    this.GenerateVerticalLineForSegment(segment);
                    break;
                case ReinforcementSegmentTemplate.DoubleVertical:
                    this.GenerateTwoVerticalLineForSegment(segment);
                    break;
                case ReinforcementSegmentTemplate.SingleSpiral:
                    this.GenerateSingleSpiralForSegment(segment);
                    break;
                case ReinforcementSegmentTemplate.Diamond:
                    this.GenerateDiamondForSegment(segment);
                    break;
            }
        }

        public void GenerateDiamondForSegment(Segment segment)
        {
            // Example with an anchor at 100 degrees, width 10 and direction 1.5: the upper branch
            // puts pairs at 85/115, 70/130, 55/145 and 40/160 degrees, at heights 1, 6, 12 and 17.
            BaseLedge lastLedge = Tower.Segments.Last().ledges.Last();
            float timberDirection = random.NextBool() ? -1.5f : 1.5f;

            // Low segments get a single line stepping one width per row in the negative direction
            // instead of mirrored pairs.
            if (segment.posY <= 60)
            {
                segment.CreateLedge(lastLedge.angle - lastLedge.collisionWidth, 1, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle - 2 * lastLedge.collisionWidth, 6, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle - 3 * lastLedge.collisionWidth, 12, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle - 4 * lastLedge.collisionWidth, 17, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
            }
            else
            {
                segment.CreateLedge(lastLedge.angle + timberDirection * lastLedge.collisionWidth, 1, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle - timberDirection * lastLedge.collisionWidth, 1, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle + 2 * timberDirection * lastLedge.collisionWidth, 6, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle - 2 * timberDirection * lastLedge.collisionWidth, 6, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle + 3 * timberDirection * lastLedge.collisionWidth, 12, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle - 3 * timberDirection * lastLedge.collisionWidth, 12, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle + 4 * timberDirection * lastLedge.collisionWidth, 17, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                segment.CreateLedge(lastLedge.angle - 4 * timberDirection * lastLedge.collisionWidth, 17, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
            }
        }

        public void GeneratePyramidForSegment(Segment segment)
        {
            BaseLedge lastLedge = Tower.Segments.Last().ledges.Last();
            // Rows are one sixth of a segment apart. Rows 1 to 3 and row 5 get pairs mirrored 2.5,
            // 5, 7.5 and 6 widths from the anchor; row 4 stays empty.
            float timberGap = (Segment.height) / 6f;

            segment.CreateLedge(lastLedge.angle - 2.5f * lastLedge.collisionWidth, timberGap, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);
            segment.CreateLedge(lastLedge.angle + 2.5f * lastLedge.collisionWidth, timberGap, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);

            segment.CreateLedge(lastLedge.angle - 5 * lastLedge.collisionWidth, 2 * timberGap, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);
            segment.CreateLedge(lastLedge.angle + 5 * lastLedge.collisionWidth, 2 * timberGap, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);

            segment.CreateLedge(lastLedge.angle - 7.5f * lastLedge.collisionWidth, 3 * timberGap, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);
            segment.CreateLedge(lastLedge.angle + 7.5f * lastLedge.collisionWidth, 3 * timberGap, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);

            segment.CreateLedge(lastLedge.angle - 6 * lastLedge.collisionWidth, 5 * timberGap, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);
            segment.CreateLedge(lastLedge.angle + 6 * lastLedge.collisionWidth, 5 * timberGap, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);
        }

        public void GenerateSingleSpiralForSegment(Segment segment)
        {
            BaseLedge lastLedge = Tower.Segments.Last().ledges.Last();
            int side = (random.NextBool()) ? 1 : -1;

            // One ledge every 2 units of height, each one width further round in the chosen
            // direction. A gap above 17 ends the loop, so there are at most 8 ledges (heights 2 to
            // 16), with coins on even steps.
            for (int jump = 1; jump < (Segment.height / 2) + 1; jump++)
            {
                float gap = jump * 2;

                if (gap > 17)
                {
                    return;
                }

                segment.CreateLedge(lastLedge.angle + jump * side * lastLedge.collisionWidth, jump * 2, hasCoin: (jump % 2 == 0), ledgeType: LedgeType.Platform);
            }
        }

        public void GenerateSpiralForSegment(Segment segment)
        {
            BaseLedge lastLedge = Tower.Segments.Last().ledges.Last();
            // Four rows a quarter segment apart, with two ledges at each row height.
            float timberGap = (Segment.height) / 4f;
            int side = (random.NextBool()) ? -1 : 1;
            LedgeType type = LedgeType.Fixed;

            for (int cyclePower = 0; cyclePower < 4; cyclePower++)
            {
                for (int timber = 0; timber < 2; timber++)
                {
                    // At full difficulty every ledge is Timber; below it, the chance of Breakable
                    // over Fixed equals the difficulty.
                    if (this.difficultyLevel == 1)
                    {
                        type = LedgeType.Timber;
                    }
                    else
                    {
                        type = (random.Next(100) < 100 * difficultyLevel) ? LedgeType.Breakable : LedgeType.Fixed;
                    }

                    // Each ledge becomes the anchor for the next, stepping (1.5 + difficulty)
                    // widths, e.g. 1.5 widths at difficulty 0 and 2.5 at difficulty 1.
                    lastLedge = segment.CreateLedge(lastLedge.angle + side * lastLedge.collisionWidth * (1.5f + this.difficultyLevel), cyclePower * timberGap, hasCoin: this.HasCoin(), ledgeType: type);
                }
            }
        }

        public void GenerateMatrixForSegment(Segment segment)
        {
            BaseLedge lastLedge = Tower.Segments.Last().ledges.Last();

            for (int j = 0; j < 3; j++)
            {
                // Columns per row are 360 over four widths; e.g. width 10 gives 9 ledges (i from 0
                // to 8), spaced (3 + difficulty) widths apart. Rows 0 and 2 are shifted one width,
                // and rows sit a third of a segment apart.
                for (int i = 0; i < 360 / (4 * lastLedge.collisionWidth); i++)
                {
                    // Each ledge rolls its own type, with Breakable chosen at a rate equal to the
                    // difficulty.
                    LedgeType type = (random.Next(100) < this.difficultyLevel * 100) ? LedgeType.Breakable : LedgeType.Fixed;
                    float gapPos = i * (3 + this.difficultyLevel) * lastLedge.collisionWidth + ((j % 2 == 0) ? lastLedge.collisionWidth : 0);
                    float timberGap = Segment.height / 3f;

                    segment.CreateLedge(lastLedge.angle + gapPos, j * timberGap, hasCoin: this.HasCoin(), ledgeType: type);
                }
            }
        }

        public void GenerateVerticalLineForSegment(Segment segment)
        {
            BaseLedge lastLedge = Tower.Segments.Last().ledges.Last();

            // Opens with a spring at the anchor angle, Orange for 20 of NextDouble's 100 values
            // and Blue otherwise.
            segment.CreateLedge(lastLedge.angle, 0, hasCoin: false, ledgeType: (random.NextDouble() < 0.2) ? LedgeType.OrangeSpring : LedgeType.BlueSpring);

            for (int jump = 1; jump < (Segment.height / 4); jump++)
            {
                // Platforms every 4 units, nudged up to 3 * difficulty widths in the positive
                // direction only, so the line stays straight at difficulty 0.
                segment.CreateLedge((float)(lastLedge.angle + 3 * random.NextDouble() * this.difficultyLevel * lastLedge.collisionWidth), 4 * jump, hasCoin: this.HasCoin(), ledgeType: LedgeType.Platform);
            }
        }

        public void GenerateTwoVerticalLineForSegment(Segment segment)
        {
            BaseLedge lastLedge = Tower.Segments.Last().ledges.Last();

            // Rows every 4 units from height 0, each a pair placed two widths on either side of
            // the anchor.
            for (int jump = 0; jump < (Segment.height / 4); jump++)
            {
                // Both ledges in a row share the type; the chance of Timber over Fixed equals the
                // difficulty.
                LedgeType ledgeType = (random.Next(100) < 100 * difficultyLevel) ? LedgeType.Timber : LedgeType.Fixed;

                segment.CreateLedge(lastLedge.angle + lastLedge.collisionWidth * 2, 4 * jump, hasCoin: this.HasCoin(), ledgeType: ledgeType);
                segment.CreateLedge(lastLedge.angle - lastLedge.collisionWidth * 2, 4 * jump, hasCoin: this.HasCoin(), ledgeType: ledgeType);
            }
        }

        public void GenerateStairForSegment(Segment segment)
        {
            float lastAngle = Tower.Segments.Last().ledges.Last().angle;
            float segmentHeight = Segment.height - 3;
            // Steps are half the player's maximum jump apart. Example: segment height 20 and
            // maxJumpHeight 6 give int(17 / 3) = 5 jumps of 17 / 5 = 3.4.
            int jumps = (int)(segmentHeight / (BasePlayerBehavior.maxJumpHeight * 0.5f));
            float heightGap = segmentHeight / jumps;
            float height = (segment.posY == 0) ? 4 : 0;
            float angle = lastAngle;

            // Post-decrement with >= 0 runs jumps + 1 times, e.g. 6 ledges at heights 0 to 17 for
            // 5 jumps.
            while (jumps-- >= 0)
            {
                // Goes negative with a chance of about the difficulty, which then splits evenly
                // between Timber and Breakable; otherwise the ledge is Fixed.
                double randomValue = random.NextDouble() - this.difficultyLevel;
                BaseLedge ledge;

                if (randomValue < 0)
                {
                    if (random.NextDouble() > 0.5)
                    {
                        ledge = segment.CreateLedge(angle, height, hasCoin: this.HasCoin(), ledgeType: LedgeType.Timber);
                    }
                    else
                    {
                        ledge = segment.CreateLedge(angle, height, hasCoin: this.HasCoin(), ledgeType: LedgeType.Breakable);
                    }
                }
                else
                {
                    ledge = segment.CreateLedge(angle, height, hasCoin: this.HasCoin(), ledgeType: LedgeType.Fixed);
                }

                // A ledge with a coin moves the next step exactly 1.25 widths either way; others
                // move a random amount within two widths either side.
                float jump = 0;
                if (ledge.coin != null)
                {
                    //Offset for coin
                    jump = ledge.collisionWidth * 1.25f * (random.NextBool() ? -1 : 1);
                }
                else
                {
                    jump = (float)(random.NextDouble() * 2 - 1) * ledge.collisionWidth * 2;
                }

                angle += jump;

                // Negative angles wrap up by 360, and %= 360 then wraps any angle at or above 360.
                if (angle < 0)
                {
                    angle += 360;
                }

                angle %= 360;
                height += heightGap;
                // The clamp holds the final step at segmentHeight.
                height = MathHelper.Clamp(height, 0, segmentHeight);
            }
        }
        
        private void GenerateDynamicBoostForSegment(Segment segment)
        {
            // Two boosts per segment: one at a random angle and one 90 to 179 degrees further
            // round, each at a random height within the segment.
            float angle = random.Next(350);
            float angleOpposite = (angle + 90 + random.Next(90)) % 360;

            // Below difficulty 0.5 the boost size depends on distance; from 0.5 up to 1 the type
            // comes from NextInt() % 4; at 1 no boosts are added.
            if (this.difficultyLevel < 0.5)
            {
                BoostType type;
                // The number of whole segment heights by which the best height lies above this
                // segment. Integer division truncates, so more than 60 gives LARGE, more than 30
                // MEDIUM, and anything else, including a segment above the best, SHORT.
                int lastSegmentHeightPassed = (int)(GameModel.Instance.HighestHeight - segment.posY) / (int)Segment.height;

                if (lastSegmentHeightPassed > 60)
                {
                    type = BoostType.LARGE;
                }
                else if (lastSegmentHeightPassed > 30)
                {
                    type = BoostType.MEDIUM;
                }
                else
                {
                    type = BoostType.SHORT;
                }

                segment.CreateBoost(angle, (float)random.NextDouble() * Segment.height, type);
                segment.CreateBoost(angleOpposite, (float)random.NextDouble() * Segment.height, type);
            }
            else if (this.difficultyLevel < 1)
            {
                segment.CreateBoost(angle, (float)random.NextDouble() * Segment.height, (BoostType)(random.NextInt() % 4));
                segment.CreateBoost(angleOpposite, (float)random.NextDouble() * Segment.height, (BoostType)(random.NextInt() % 4));
            }
        }
    }
}
