/*
 * Holds one level's parameter curves, keyed by frame position, and reads, evaluates and writes
 * them. LoadLevel clears every curve and reads a keyframe count. It then reads one fixed record
 * per keyframe, adding one key to each of the sixteen curves at the same position, and finally
 * gives every curve constant extrapolation and flat tangents. The Get methods evaluate a curve at
 * a frame position, truncating to int or packing three curves into a Color. SaveLevel walks the
 * keys by index and writes the same record layout back, so it relies on all curves holding the
 * same number of keys in the same order, which a load produces.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using System.IO;




namespace LevelManagerAndORMReader
{
    /// <summary>
    /// Each public Curve field maps a frame position to one level parameter; because the fields are
    /// public, code that adds keys directly must add one to every curve at the same position, or
    /// SaveLevel will pair the wrong keys by index.
    /// </summary>
    public class OrganonLevelKeyframes
    {
        /// <summary>
        /// Whole-number parameters like this one are read and written as Int32 but kept as float
        /// key values; their getters truncate toward zero, so a value of 3.9 between keys reads
        /// back as 3.
        /// </summary>
        public Curve MaximumNumberOfGoodiesOnScreen;
        public Curve MaximumNumberOfBaddiesOnScreen;

        public Curve MaximumSpawnRateGoodies;
        public Curve MaximumSpawnRateBaddies;
        public Curve MinimumSpawnRateBaddies;
        public Curve MaximumDistanceCanTravel;

        public Curve AttackJumpHowManyBlocksInFront;
        public Curve SunEnergyMultiplier;

        //conclusion: can't really use boldness and agression given an inverted or actaully not inverted dependning on different levels.. 
        //..because oof the smoothness of the curves they have to stay the same accross the level...
        public Curve OrganismAggression;
        public Curve OrganismBoldness;

        /// <summary>
        /// Each colour channel is its own curve so it interpolates independently; GetSunOrbColour
        /// and GetSunraysColour recombine the three.
        /// </summary>
        public Curve SunOrbColourR;
        public Curve SunOrbColourG;
        public Curve SunOrbColourB;

        public Curve SunraysColourR;
        public Curve SunraysColourG;
        public Curve SunraysColourB;


        public OrganonLevelKeyframes()
        {

            // Creating empty curves here means every field is non-null before any load.
            Clear();
        }
        /// <summary>
        /// Replaces every curve with a new empty one; LoadLevel calls this first so loading twice
        /// does not append the second level's keys after the first's.
        /// </summary>
        void Clear()
        {
            MaximumNumberOfGoodiesOnScreen = new Curve();
            MaximumNumberOfBaddiesOnScreen = new Curve();

            MaximumSpawnRateGoodies = new Curve();
            MaximumSpawnRateBaddies = new Curve();
            MinimumSpawnRateBaddies = new Curve();
            MaximumDistanceCanTravel = new Curve();

            AttackJumpHowManyBlocksInFront = new Curve();
            SunEnergyMultiplier = new Curve();

            //conclusion: can't really use boldness and agression given an inverted or actaully not inverted dependning on different levels.. 
            //..because oof the smoothness of the curves they have to stay the same accross the level...
            OrganismAggression = new Curve();
            OrganismBoldness = new Curve();

            SunOrbColourR = new Curve();
            SunOrbColourG = new Curve();
            SunOrbColourB = new Curve();

            SunraysColourR = new Curve();
            SunraysColourG = new Curve();
            SunraysColourB = new Curve();
        }
        /// <summary>
        /// Reads the keyframe block from the reader's current position and leaves the reader just
        /// after it, so the caller's following reads line up. Each record is eighteen 4-byte fields
        /// (72 bytes): an ignored Int32, the time, two Int32 counts, three Single spawn rates, two
        /// Int32 values, then nine Single values for energy, aggression, boldness and the six
        /// colour channels. This layout must stay identical to the ContentReader overload and to
        /// SaveLevel.
        /// </summary>
        public void LoadLevel(BinaryReader binReader)
        {
            Clear();

            float timeInSeconds=0.0f;
            {
                int numberOfKeyFrames = binReader.ReadInt32();
                for (int i = 0; i < numberOfKeyFrames; ++i)
                {
                    binReader.ReadInt32();//active
                    timeInSeconds = binReader.ReadSingle();
                    // The stored time is scaled by 60 so key positions share units with the
                    // frameNumber the getters take; a stored 2.5 becomes position 150, and
                    // SaveLevel divides by 60 to undo it.
                    timeInSeconds *= 60f;
                    // Each ReadInt32 or ReadSingle runs when its statement does, so reordering
                    // these lines changes which file field lands in which curve.
                    MaximumNumberOfGoodiesOnScreen.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadInt32()));
                    MaximumNumberOfBaddiesOnScreen.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadInt32()));

                    MaximumSpawnRateGoodies.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                    MaximumSpawnRateBaddies.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                    MinimumSpawnRateBaddies.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));

                    MaximumDistanceCanTravel.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadInt32()));
                    AttackJumpHowManyBlocksInFront.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadInt32()));

                    SunEnergyMultiplier.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                    OrganismAggression.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                    OrganismBoldness.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));

                    SunOrbColourR.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                    SunOrbColourG.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                    SunOrbColourB.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));

                    SunraysColourR.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                    SunraysColourG.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                    SunraysColourB.Keys.Add(new CurveKey(timeInSeconds, binReader.ReadSingle()));
                }
            }
            // Loop settings and tangents are applied only after all keys are in, because
            // ComputeTangents works from the keys present when it is called.
            ProcessCurve(MaximumNumberOfGoodiesOnScreen);
            ProcessCurve(MaximumNumberOfBaddiesOnScreen);

            ProcessCurve(MaximumSpawnRateGoodies);
            ProcessCurve(MaximumSpawnRateBaddies);
            ProcessCurve(MinimumSpawnRateBaddies);

            ProcessCurve(MaximumDistanceCanTravel);
            ProcessCurve(AttackJumpHowManyBlocksInFront);

            ProcessCurve(SunEnergyMultiplier);
            ProcessCurve(OrganismAggression);
            ProcessCurve(OrganismBoldness);

            ProcessCurve(SunOrbColourR);
            ProcessCurve(SunOrbColourG);
            ProcessCurve(SunOrbColourB);
            ProcessCurve(SunraysColourR);
            ProcessCurve(SunraysColourG);
            ProcessCurve(SunraysColourB);
        }


        /// <summary>
        /// Same layout and steps as the BinaryReader overload, used when levels come through the
        /// content pipeline; a change to either must be made to both.
        /// </summary>
        public void LoadLevel(ContentReader conReader)
        {
            Clear();

            float timeInSeconds = 0.0f;
            {
                int numberOfKeyFrames = conReader.ReadInt32();
                for (int i = 0; i < numberOfKeyFrames; ++i)
                {
                    conReader.ReadInt32();//active
                    timeInSeconds = conReader.ReadSingle();
                    timeInSeconds *= 60f;
                    MaximumNumberOfGoodiesOnScreen.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadInt32()));
                    MaximumNumberOfBaddiesOnScreen.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadInt32()));

                    MaximumSpawnRateGoodies.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                    MaximumSpawnRateBaddies.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                    MinimumSpawnRateBaddies.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));

                    MaximumDistanceCanTravel.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadInt32()));
                    AttackJumpHowManyBlocksInFront.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadInt32()));

                    SunEnergyMultiplier.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                    OrganismAggression.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                    OrganismBoldness.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));

                    SunOrbColourR.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                    SunOrbColourG.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                    SunOrbColourB.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));

                    SunraysColourR.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                    SunraysColourG.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                    SunraysColourB.Keys.Add(new CurveKey(timeInSeconds, conReader.ReadSingle()));
                }
            }
            ProcessCurve(MaximumNumberOfGoodiesOnScreen);
            ProcessCurve(MaximumNumberOfBaddiesOnScreen);

            ProcessCurve(MaximumSpawnRateGoodies);
            ProcessCurve(MaximumSpawnRateBaddies);
            ProcessCurve(MinimumSpawnRateBaddies);

            ProcessCurve(MaximumDistanceCanTravel);
            ProcessCurve(AttackJumpHowManyBlocksInFront);

            ProcessCurve(SunEnergyMultiplier);
            ProcessCurve(OrganismAggression);
            ProcessCurve(OrganismBoldness);

            ProcessCurve(SunOrbColourR);
            ProcessCurve(SunOrbColourG);
            ProcessCurve(SunOrbColourB);
            ProcessCurve(SunraysColourR);
            ProcessCurve(SunraysColourG);
            ProcessCurve(SunraysColourB);
        }
        /// <summary>
        /// Constant pre- and post-loop make frames before the first key return the first key's
        /// value and frames after the last key return the last key's value, so the level keeps its
        /// final settings past its end. Flat tangents give every key a zero slope, so values ease
        /// in and out of each key instead of passing through it at an angle.
        /// </summary>
        void ProcessCurve(Curve curve)
        {
            curve.PreLoop = CurveLoopType.Constant;
            curve.PostLoop = CurveLoopType.Constant;
            curve.ComputeTangents(CurveTangent.Flat);
        }

        /// <summary>
        /// Evaluates the three channel curves at the frame and packs them with alpha 1; the Vector4
        /// constructor of Color takes channels from 0 to 1, so key values of 1, 0.5 and 0 give full
        /// red, about half green and no blue.
        /// </summary>
        public Color GetSunraysColour(float frameNumber)
        {
            Vector4 colourVec;

            colourVec = new Vector4(
                                  SunraysColourR.Evaluate(frameNumber),
                                  SunraysColourG.Evaluate(frameNumber),
                                  SunraysColourB.Evaluate(frameNumber),
                                    1);
            return new Color(colourVec);

        }
        public Color GetSunOrbColour(float frameNumber)
        {
            Vector4 colourVec;

            colourVec = new Vector4(
                                   SunOrbColourR.Evaluate(frameNumber),
                                   SunOrbColourG.Evaluate(frameNumber),
                                   SunOrbColourB.Evaluate(frameNumber),
                                    1);
            return new Color(colourVec);
        }
        /// <summary>
        /// Uses the flat-tangent interpolation and then truncates; with keys of 4 at frame 0 and 10
        /// at frame 120, frames in between yield whole numbers from 4 up to 9, and only frame 120
        /// or later returns 10.
        /// </summary>
        public int GetMaximumNumberOfGoodiesOnScreen(float frameNumber)
        {
            return (int)(MaximumNumberOfGoodiesOnScreen.Evaluate(frameNumber));
        }
        public int GetMaximumNumberOfBaddiesOnScreen(float frameNumber)
        {
            return (int)(MaximumNumberOfBaddiesOnScreen.Evaluate(frameNumber));
        }
        /// <summary>
        /// Float parameters come back straight from the curve, without rounding.
        /// </summary>
        public float GetMaximumSpawnRateGoodies(float frameNumber)
        {
            return MaximumSpawnRateGoodies.Evaluate(frameNumber);
        }
        public float GetMaximumSpawnRateBaddies(float frameNumber)
        {
            return MaximumSpawnRateBaddies.Evaluate(frameNumber);
        }
        public float GetMinimumSpawnRateBaddies(float frameNumber)
        {
            return MinimumSpawnRateBaddies.Evaluate(frameNumber);
        }
        public int GetMaximumDistanceCanTravel(float frameNumber)
        {
            return (int)(MaximumDistanceCanTravel.Evaluate(frameNumber));
        }
        public int GetAttackJumpHowManyBlocksInFront(float frameNumber)
        {
            return (int)(AttackJumpHowManyBlocksInFront.Evaluate(frameNumber));
        }


        public float GetSunEnergyMultiplier(float frameNumber)
        {
            return SunEnergyMultiplier.Evaluate(frameNumber);
        }
        public float GetOrganismAggression(float frameNumber)
        {
            return OrganismAggression.Evaluate(frameNumber);
        }
        public float GetOrganismBoldness(float frameNumber)
        {
            return OrganismBoldness.Evaluate(frameNumber);
        }



        /// <summary>
        /// Writes the layout LoadLevel reads. The keyframe count is taken from
        /// MaximumNumberOfGoodiesOnScreen and every other curve is indexed by the same i, so all
        /// sixteen curves must hold at least that many keys, in matching order.
        /// </summary>
        public void SaveLevel(BinaryWriter conWriter)
        {
            float timeInSeconds = 0.0f;
            int numberOfKeyFrames = MaximumNumberOfGoodiesOnScreen.Keys.Count;
            conWriter.Write(numberOfKeyFrames);
            for (int i = 0; i < numberOfKeyFrames; ++i)
            {
                // Fills the Int32 slot that LoadLevel reads and discards.
                conWriter.Write(0);
                timeInSeconds = MaximumNumberOfGoodiesOnScreen.Keys[i].Position;
                timeInSeconds /= 60f;
                conWriter.Write(timeInSeconds);

                // Integer parameters are cast back to Int32 to match the ReadInt32 calls on load;
                // a fractional key value such as 2.7 is saved as 2.
                conWriter.Write((int)MaximumNumberOfGoodiesOnScreen.Keys[i].Value);
                conWriter.Write((int)MaximumNumberOfBaddiesOnScreen.Keys[i].Value);

                conWriter.Write(MaximumSpawnRateGoodies.Keys[i].Value);
                conWriter.Write(MaximumSpawnRateBaddies.Keys[i].Value);
                conWriter.Write(MinimumSpawnRateBaddies.Keys[i].Value);

                conWriter.Write((int)MaximumDistanceCanTravel.Keys[i].Value);
                conWriter.Write((int)AttackJumpHowManyBlocksInFront.Keys[i].Value);

                conWriter.Write(SunEnergyMultiplier.Keys[i].Value);
                conWriter.Write(OrganismAggression.Keys[i].Value);
                conWriter.Write(OrganismBoldness.Keys[i].Value);

                conWriter.Write(SunOrbColourR.Keys[i].Value);
                conWriter.Write(SunOrbColourG.Keys[i].Value);
                conWriter.Write(SunOrbColourB.Keys[i].Value);

                conWriter.Write(SunraysColourR.Keys[i].Value);
                conWriter.Write(SunraysColourG.Keys[i].Value);
                conWriter.Write(SunraysColourB.Keys[i].Value);
            }
        }
    }
}
