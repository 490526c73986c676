/*
 * Simulates the living blocks of the game world. BlockOrganismDNA holds heritable traits and the
 * life value at which the organism reproduces; PassOnDNA copies them with random drift, clamping
 * the traits to 0..1. BlockOrganism is a struct ticked by SimulateLife. An organism still
 * travelling from its parent only moves along its birth path. Otherwise it gains life from the
 * sun, checks whether the fighter is near, and tries to reproduce through
 * BlockWorld.OM_CreateOffspring2: toward the sun, at random, toward the fighter or away from it.
 * Energy bolt hits and fighter contact lower or end its life and report to GameWorld. As a value
 * type, changes only last when made on the stored instance, not on a copy.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using QualeTor;

namespace GameScreensAndMenus.Organism
{ 
    internal struct BlockOrganismDNA
    {
        /// <summary>
        /// The life value an organism must exceed before it can give birth. GenerateRandomDNA
        /// leaves it at 0, so GenerateOrganism sets it.
        /// </summary>
        public int SpawnAtTimeInLife;
        public bool IsABaddieBlock;
        public float Boldness;
        public float Agitatability;
        public float Aggression;

#region static stuff
        public static BlockOrganismDNA GenerateRandomDNA()
        {
           BlockOrganismDNA dna = new BlockOrganismDNA();
           dna.RandomomizeDNA();
           return dna;
        }
#endregion

        public void RandomomizeDNA()
        {
            RandomomizeDNA_Original();
        }

        public void RandomomizeDNA_Original()
        {
            // Clears the baddie flag and leaves SpawnAtTimeInLife as it was.
            IsABaddieBlock = false;
            Boldness = GenerateRandom.Float(); 
            Agitatability = GenerateRandom.Float(); 
            Aggression = GenerateRandom.Float(); 
        }

        public void RandomomizeDNA_TestSettings()
        {
            IsABaddieBlock = false;
            Boldness = 0.99f;
            Agitatability = 0.5f;
            Aggression = 0.01f;
        }

        public BlockOrganismDNA PassOnDNA(float variation)
        {
            // Zero variation returns an exact copy and skips the clamps below.
            if (variation == 0)
            {
                return this;
            }
            // Each trait drifts by a random offset bounded by 0.1 * variation and is then clamped
            // to 0..1; with variation 0.5 the bound is 0.05.
            float max_variation = 0.1f * variation;
            BlockOrganismDNA dna = new BlockOrganismDNA();
            dna.Agitatability = MathHelper.Clamp(Agitatability + GenerateRandom.FloatPositiveOrNegative(max_variation), 0.0f, 1.0f); 
            dna.Boldness = MathHelper.Clamp(Boldness + GenerateRandom.FloatPositiveOrNegative(max_variation), 0.0f, 1.0f);
            dna.Aggression = MathHelper.Clamp(Aggression + GenerateRandom.FloatPositiveOrNegative(max_variation), 0.0f, 1.0f);
            dna.IsABaddieBlock = IsABaddieBlock; //copy baddie indicator
            // The spawn threshold drifts by a random integer bounded by (int)(60 * variation),
            // which is 30 for variation 0.5. The result is then kept within 6..595 (MaxLife - 5).
            dna.SpawnAtTimeInLife = Math.Max(Math.Min(SpawnAtTimeInLife + GenerateRandom.IntegerPositiveOrNegative((int)(60 * variation)), BlockOrganism.MaxLife - 5), 6);
            return dna;
        }
    }

    internal struct BlockOrganism
    {
        /// <summary>
        /// Ceiling for life; energy gained from the sun is capped here.
        /// </summary>
        public const int MaxLife = 600;

        public bool IsActive;
        /// <summary>
        /// Set while the organism travels from its parent toward its cell; SimulateLife then only
        /// moves it.
        /// </summary>
        public bool IsInTransitToCell;
        /// <summary>
        /// Energy and health in one value: above 0 is alive. Reproduction resets it to 1, and death
        /// sets it to -1.
        /// </summary>
        public float life;
        public IntTriple matrixPosition;
        public BlockOrganismDNA dna;
        public int numberOfChildren;
        /// <summary>
        /// Starts at 0.8 and is set to 0 on every living tick for baddies.
        /// </summary>
        public float miscValue;
        public int hitsTaken;
        /// <summary>
        /// A phase advanced by 0.01 per living tick and wrapped back to 0.
        /// </summary>
        public float heartBeat;

        private BlockOrganismStates state;
        /// <summary>
        /// While in transit, this holds the current position rather than the fixed starting point.
        /// </summary>
        private Vector3 birthPlace;
        /// <summary>
        /// After SetState_InTransit, this is the per-step movement vector, not a unit direction.
        /// </summary>
        private Vector3 birthDirection;
        private int stepsFromBirthPlaceToMatrixCell;

        public bool IsActiveAndNotInTransit
        {
            get  { return (IsActive && !IsInTransitToCell); }
        }

        public void Activate()
        {
            IsActive = true;
        }

        public void Deactivate()
        {
            IsActive = false;
        }

        #region static stuff
        public static BlockOrganism GenerateOrganism()
        {
            // Returns an inactive, non-travelling organism at the default matrix position. It has
            // life 1, random traits, a spawn threshold from GenerateRandom.Integer(300, 400) and a
            // random heartbeat phase.
            BlockOrganism org = new BlockOrganism();
            org.dna = BlockOrganismDNA.GenerateRandomDNA();
            org.IsActive = false;
            org.IsInTransitToCell = false;
            org.life = 1;
            org.matrixPosition = new IntTriple();
            org.dna.SpawnAtTimeInLife = GenerateRandom.Integer(300, 400);
            org.numberOfChildren = 0;
            org.miscValue = 0.8f;
            org.hitsTaken = 0;
            org.state = BlockOrganismStates.Normal;
            org.birthPlace = new Vector3();
            org.birthDirection = new Vector3();
            org.stepsFromBirthPlaceToMatrixCell = 0;
            org.heartBeat = GenerateRandom.Float();
            return org;
        }

        public static BlockOrganism GenerateOrganismRandomPosition(bool isBaddieBlock, bool randomiseStartingEnergy)
        {
            BlockOrganism o = GenerateOrganism();
            o.matrixPosition = IntTriple.GenerateRandomIntTriple(128);

            o.dna.IsABaddieBlock = isBaddieBlock;
            if (randomiseStartingEnergy)
            {
                // Start-up organisms get life below their spawn threshold, so they reach it on
                // different ticks.
                o.RandomiseAmountOfLifeForLevelStartUp();
            }

            return o;
        }

        public static BlockOrganism GenerateOrganism(IntTriple position, bool isBaddieBlock, bool randomiseStartingEnergy)
        {
            BlockOrganism o = GenerateOrganism();
            o.matrixPosition = position;

            o.dna.IsABaddieBlock = isBaddieBlock;
            if (randomiseStartingEnergy)
            {
                o.RandomiseAmountOfLifeForLevelStartUp();
            }
            return o;
        }
        #endregion

        public BlockOrganism GeneratePossibleChild(float variation)
        {
            // The child takes default organism state and position, and only its DNA is inherited;
            // the caller sets where it goes.
            BlockOrganism child = BlockOrganism.GenerateOrganism();
            child.dna = this.dna.PassOnDNA(variation);
            return child;
        }

        public void RandomiseAmountOfLifeForLevelStartUp()
        {
            // Life is drawn from 1 up to the spawn threshold with GenerateRandom.Integer.
            life = GenerateRandom.Integer(1, dna.SpawnAtTimeInLife);
        }

        public void SimulateLife()
        {
            // Dead organisms are skipped entirely.
            if (IsDead) { return; }

            if (IsInTransitToCell)
            {
                // Travel uses the whole tick: no energy is gained and no birth is attempted until
                // the organism arrives.
                SimulateLifeTransportFromMotherToMatrixCell();
                return;
            }

            // Energy is added before the threat check and the birth attempt, so GiveBirth's
            // threshold test sees this tick's gain.
            GetEnergyFromEnvironment();
            UseEnergyToSustainItself();
            GatherInformationAboutEnvironmentAndSituation();
            TakeAction();
            UpdateHeartbeat();
        }

        private void UpdateHeartbeat()
        {
            // Wraps back to 0 once it passes 1, roughly every hundred ticks.
            heartBeat += 0.01f;
            if (heartBeat > 1.0f)
            {
                heartBeat = 0.0f;
            }
        }

        private void SimulateLifeTransportFromMotherToMatrixCell()
        {
            // Each remaining step adds the step vector. Once the steps reach 0, the next tick
            // clears the transit flag, so n steps take n + 1 ticks.
            if (stepsFromBirthPlaceToMatrixCell > 0)
            {
                birthPlace += birthDirection;
                stepsFromBirthPlaceToMatrixCell--;
                return;
            }
            IsInTransitToCell = false;
        }

        public Vector3 GetInTransitPosition()
        {
            return birthPlace;
        }

        public Vector3 GetInTransitDestinationPosition()
        {
            // The destination is the centre of the organism's matrix cell in world space.
            return Game1.GameGlobal.World.blockWorld.WorldPositionFromMatrixCoordinates(matrixPosition, BlockTopology.Centre);
        }

        private void GatherInformationAboutEnvironmentAndSituation()
        {
            Vector3 fighter_pos = Game1.GameGlobal.World.GetFighterPosition();
            Vector3 this_pos = Game1.GameGlobal.World.blockWorld.WorldPositionFromMatrixCoordinates(matrixPosition, BlockTopology.Centre);
            float dist_from_fighter = Vector3.Distance(this_pos, fighter_pos);

            // Agitatability 0 reacts only to a fighter within 0.015625; Agitatability 1 reacts out
            // to 0.515625.
            float max_agitatable_distance = 0.015625f + dna.Agitatability * 0.5f;
            if (dist_from_fighter < max_agitatable_distance)
            {
                // The state chosen here picks the birth strategy in TakeAction on the same tick.
                state = BlockOrganismStates.UnderThreat;
            }
            else
            {
                state = BlockOrganismStates.Normal;
            }

            if (dna.IsABaddieBlock)
            {
                miscValue = 0f;
            }
        }

        public bool IsAlive
        {
            get { return life > 0; }
        }

        public bool IsDead
        {
            get { return life <= 0; }
        }

        public bool IsGoodie
        {
            get { return (!dna.IsABaddieBlock); }
        }

        public bool IsBaddie
        {
            get { return dna.IsABaddieBlock; }
        }

        private void GetEnergyFromEnvironment()
        {
            float dist = Vector3.Distance(Game1.GameGlobal.World.GetSunPosition(), Game1.GameGlobal.World.blockWorld.WorldPositionFromMatrixCoordinates(matrixPosition, BlockTopology.Centre));
            float centralDist = 1.0f;
            // Within 0.40625 of the sun the rate is the top value, 2.5; beyond that it falls
            // linearly to 1 at distance 1.68. For example, distance 1.043125 gives centralDist 0.5
            // and rate 1.75, which is then scaled by SunEnergyMultiplier and capped at MaxLife.
            if (dist > 0.40625f)
            {
                centralDist = (dist - 0.40625f) / 1.27375f;
                if (centralDist > 1.0f)
                {
                    centralDist = 1.0f;
                }
            }
            else
            {
                centralDist = 0.0f;
            }
            float energy_rate = MathHelper.Lerp(2.5f, 1f, centralDist);
            life += energy_rate * GameScreensAndMenus.World.GameWorld.GameplaySettings.SunEnergyMultiplier;
            if (life > MaxLife)
            {
                life = MaxLife;
            }
        }

        private void UseEnergyToSustainItself()
        {
        }

        private void CheckForNeighbouringOrganisms()
        {

        }

        private void TakeAction()
        {
            if (state == BlockOrganismStates.Normal)
            {
                TryToGiveBirthUnderNormalConditions();
            }
            else
            {
                TryToGiveBirthWhenUnderThreat();
            }
        }

        private void GiveBirth()
        {
            Vector3 birth_dir = GenerateRandom.DirectionVector();
            // Random direction at a fixed short distance.
            float birth_dist = 0.0234375f;
            GiveBirth(birth_dir, birth_dist);
        }

        private void GiveBirth(Vector3 direction, float distance)
        {
            // Nothing happens until life exceeds the spawn threshold.
            if (life > dna.SpawnAtTimeInLife)
            {
                if (numberOfChildren < 1)
                {
                    // First birth: the organism is passed by ref, so the world works on this
                    // instance in place. NoMoreAllowedThisSecond still counts as a child. Life
                    // resets to 1 whatever the result, so the threshold must be reached again.
                    GiveBirthReturnValue v = BlockWorld.OM_CreateOffspring2(ref this, direction, distance);
                    if (v == GiveBirthReturnValue.GaveBirth || v == GiveBirthReturnValue.NoMoreAllowedThisSecond)
                    {
                        numberOfChildren++;
                    }
                    life = 1.0f;
                }
                else
                {
                    // Later births pass an extra true flag. Only a successful birth counts, and it
                    // sets life to -1, so the parent dies with its second counted child. Other
                    // results leave life above the threshold, and the attempt repeats next tick.
                    GiveBirthReturnValue v = BlockWorld.OM_CreateOffspring2(ref this, direction, distance, true); 
                    if (v == GiveBirthReturnValue.GaveBirth)
                    {                        
                        numberOfChildren++;
                        life = -1;
                    }
                }
            }
        }
        
        private void TryToGiveBirthWhenUnderThreat()
        {
            Vector3 dir;
            float dist;

            Vector3 fighter_pos = Game1.GameGlobal.World.FighterVessel.GetPositionInFrontOfFighter(0.0078125f * GameScreensAndMenus.World.GameWorld.GameplaySettings.SpawnHowFarInfrontOfShip);
            Vector3 this_pos = Game1.GameGlobal.World.blockWorld.WorldPositionFromMatrixCoordinates(matrixPosition, BlockTopology.Centre);
           
            // A higher AggressionLevelAddition lowers the bar: with 0.2 the bar is 0.8, so
            // Aggression 0.85 fights and 0.5 flees.
            float isAggressive = GeneralMathsHelpers.Clamp0To1( 1.0f - GameScreensAndMenus.World.GameWorld.GameplaySettings.AggressionLevelAddition);

            if (dna.Aggression > isAggressive)
            {
                //fight
                dir = (fighter_pos - this_pos);
                dist = dir.Length();
                // The child aims at a point ahead of the fighter, capped at the maximum travel
                // distance.
                dist = Math.Min(dist, GameScreensAndMenus.World.GameWorld.GameplaySettings.MaximumDistanceCanTravel * 0.0078125f);
                dir.Normalize();
                GiveBirth(dir, dist);
            }
            else
            {
                //run away
                fighter_pos = Game1.GameGlobal.World.FighterVessel.GetPositionInFrontOfFighter(0.0078125f);

                // Fleeing uses the full maximum distance, pointing from a point just ahead of the
                // fighter out through this organism.
                dir = (this_pos - fighter_pos);
                dist = 0.0078125f * GameScreensAndMenus.World.GameWorld.GameplaySettings.MaximumDistanceCanTravel;
                dir.Normalize();
                GiveBirth(dir, dist);
            }
        }

        private void TryToGiveBirthUnderNormalConditions()
        {
            Vector3 sun_pos = Game1.GameGlobal.World.GetSunPosition();
            Vector3 this_pos = Game1.GameGlobal.World.blockWorld.WorldPositionFromMatrixCoordinates(matrixPosition, BlockTopology.Centre);
            Vector3 dir = sun_pos - this_pos;
            float distFromSun = dir.Length();
            float dist = GameScreensAndMenus.World.GameWorld.GameplaySettings.MaximumDistanceCanTravel * 0.0078125f;

            float isTimid = GeneralMathsHelpers.Clamp0To1(1.0f - GameScreensAndMenus.World.GameWorld.GameplaySettings.BoldnessAddition);

            // Bold organisms farther than 0.25 from the sun send their child the full distance
            // toward it. All others, including any organism within 0.25 of the sun, spawn in a
            // random direction at a third of that distance.
            if (dna.Boldness > isTimid && distFromSun > 0.25f)
            {
                dir.Normalize();
                GiveBirth(dir, dist);
            }
            else
            {
                Vector3 randDir = GenerateRandom.DirectionVector();
                GiveBirth(randDir, dist / 3);
            }
        }

        private void TakeAction_Goodie()
        {

        }

        public void SendMessage_HaveBeenHitByEnergyBolt()
        {
            hitsTaken++;
            Vector3 pos = Game1.GameGlobal.World.blockWorld.WorldPositionFromMatrixCoordinates(matrixPosition, BlockTopology.Centre);
            if (dna.IsABaddieBlock)
            {
                life -= GameScreensAndMenus.World.GameWorld.GameplaySettings.BlasterDamageToBaddieBlocks;
                // The third hit kills whatever life remains.
                if (hitsTaken >= 3)
                {
                    life = -1;
                }
                if (IsDead)
                {
                    // A destroyed message is sent only when the organism is dead after this hit;
                    // the hit message is always sent, with whether it survived.
                    GameScreensAndMenus.World.GameWorld.SendMessage_OrganismDestroyed(pos, Game1.GameGlobal.World.FighterVessel.GetDirection(), true);
                }
                GameScreensAndMenus.World.GameWorld.SendMessage_EnergyBoltHasHit_BaddieOrganism(pos, IsAlive);
            }
            else
            {
                life -= GameScreensAndMenus.World.GameWorld.GameplaySettings.BlasterDamageToGoodieBlocks;
                if (hitsTaken >= 3)
                {
                    life = -1;
                }
                if (IsDead)
                {
                    GameScreensAndMenus.World.GameWorld.SendMessage_OrganismDestroyed(pos, Game1.GameGlobal.World.FighterVessel.GetDirection(), false);
                }
                GameScreensAndMenus.World.GameWorld.SendMessage_EnergyBoltHasHit_GoodieOrganism(pos, IsAlive);
            }
        }

        public void SendMessage_HaveBeenHitByFighter()
        {
            // Fighter contact kills at once, whatever life is left; the flag tells GameWorld
            // whether it was a baddie.
            life = -1;
            Vector3 pos = Game1.GameGlobal.World.blockWorld.WorldPositionFromMatrixCoordinates(matrixPosition, BlockTopology.Centre);

            if (dna.IsABaddieBlock)
            {
                GameScreensAndMenus.World.GameWorld.SendMessage_OrganismDestroyed(pos, Game1.GameGlobal.World.FighterVessel.GetDirection(), true);
            }
            else
            {
                GameScreensAndMenus.World.GameWorld.SendMessage_OrganismDestroyed(pos, Game1.GameGlobal.World.FighterVessel.GetDirection(), false);
            }
        }



        public void SetState_InTransit(Vector3 birthplace, float transitSpeed, out int numberOfStepsToDest)
        {
            IsInTransitToCell = true;
            this.birthPlace = birthplace;
            Vector3 dest = Game1.GameGlobal.World.blockWorld.WorldPositionFromMatrixCoordinates(matrixPosition, BlockTopology.Centre);
            birthDirection = dest - this.birthPlace;
            float distFromBirthplaceToMatrixCell = birthDirection.Length();
            birthDirection.Normalize();
            // Steps are the distance divided by the speed, truncated: a distance of 0.1 at speed
            // 0.03 gives 3 steps of about 0.0333 each. The out value is taken before the clamp
            // below, so it is 0 when the cell is closer than one step, while the organism still
            // travels there in one step.
            stepsFromBirthPlaceToMatrixCell = (int)((float)distFromBirthplaceToMatrixCell / transitSpeed);
            numberOfStepsToDest = stepsFromBirthPlaceToMatrixCell;
            if (stepsFromBirthPlaceToMatrixCell < 1)
            {
                stepsFromBirthPlaceToMatrixCell = 1;
            }
            float distPerStep = (float)distFromBirthplaceToMatrixCell / stepsFromBirthPlaceToMatrixCell;
            // Scales the unit direction to one step's length, so each transit tick covers an equal
            // share of the distance.
            birthDirection *= distPerStep;
        }
    }
}
