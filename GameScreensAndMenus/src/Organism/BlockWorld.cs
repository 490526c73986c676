/*
 * Keeps a cubic grid of cells and a fixed pool of block organisms, and runs their per-frame life,
 * births, deaths and collisions. Each grid cell holds zero when free, or an organism's pool index
 * plus one. Each add takes an index from a queue of free pool indexes and each delete returns one,
 * so the grid, the pool and the counters must always change together. Each update snapshots the
 * active organisms, simulates them, drops dead ones, projects baddies to HUD radar markers and
 * picks an auto-aim target for the fighter. Energy bolts and the fighter are tested against
 * occupied cells, and either a level or the gameplay settings seed the grid at the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;


using QualeTor;
using GameScreensAndMenus.World;

using LevelManagerAndORMReader;

namespace GameScreensAndMenus.Organism
{
    class BlockWorld
    {
        /// <summary>
        /// This defines the size of the block population in the 3D block matrix of some width and height.
        /// For example, 0.25, 128x128x128 blocks = 2097152 blocks
        /// </summary>
        public const float PhysicalWidthDepthHeight = 1.0f;
        /// <summary>
        /// Caps how many baddie markers ImproveAimAndAddRadarMarkers writes to the HUD renderer
        /// each frame, so the renderer's marker array must hold at least this many entries.
        /// </summary>
        public const int NumberOfRadarBlips = 5;
        Random rand;
        /// <summary>
        /// The constructor sets this to the instance being built, and the static
        /// OM_CreateOffspring2 works through it. A BlockWorld must exist before any offspring is
        /// created, and a later construction sends those calls to the newer instance.
        /// </summary>
        private static BlockWorld blockworld;

        /// <summary>
        /// Cells per axis, and the constructor makes all three equal. Index order is A fastest,
        /// then B, then C, as in MatrixCellIndex.
        /// </summary>
        IntTriple matrixDimensions;
        /// <summary>
        /// World size of one cell: PhysicalWidthDepthHeight divided by the cells per axis, so 128
        /// cells give 0.0078125.
        /// </summary>
        float blockWidth;
        /// <summary>
        /// A value of 0 marks a free cell and any other value v names organisms[v - 1]. AddOrganism
        /// writes the cell at the organism's destination even while it is still in transit, and
        /// DeleteOrganism clears it.
        /// </summary>
        int[] matrixCells;      //numberOfMatrixCells elements (matrixDimensions.A * matrixDimensions.B * matrixDimensions.C)
        int numberOfMatrixCells;
        /// <summary>
        /// Fixed pool in which an entry counts only while IsActive; slots are reused through
        /// nextFreeOrganism2.
        /// </summary>
        BlockOrganism[] organisms;  //MaximumNumberOfOrganisms elements
        /// <summary>
        /// Filled at the start of each UpdateOrganisms with the indexes that are active at that
        /// moment.
        /// </summary>
        int[] IndexesOfOrganismsToProcessThisFrame; //MaximumNumberOfOrganisms elements
        int MaximumNumberOfOrganisms;
        int numberOfActiveOrganisms;
        int numberOfBaddieOrganisms;
        /// <summary>
        /// Free pool indexes in the order they were freed; ClearOrganisms refills it with 0 up to
        /// MaximumNumberOfOrganisms - 1. Each add takes one index and raises
        /// numberOfActiveOrganisms, and each delete returns one and lowers it.
        /// </summary>
        Queue<int> nextFreeOrganism2;
        int[] indexesOfOrganismsToBeRendered;   //MaximumNumberOfOrganisms elements
        int numberOfOrganismsTobeRendered;
        public Vector3 debugIntersectBoundary;

        /// <summary>
        /// Birth allowance that grows by the increment amount on every UpdateOrganisms. GiveBirth
        /// needs more than 1 and spends 1 per birth, so a fractional rate permits a birth every few
        /// frames.
        /// </summary>
        float NumberOfGoodiesWeCanAllocateNow;
        float NumberOfGoodiesWeCanAllocateNowIncrementAmount;

        /// <summary>
        /// Same scheme for baddies, but the increment is rescaled on every update from the current
        /// baddie population.
        /// </summary>
        float NumberOfBaddiesWeCanAllocateNow;
        float NumberOfBaddiesWeCanAllocateNowIncrementAmount;

        /// <summary>
        /// Births counted since the last ClearMatrixAndResetOrganisms, compared against the
        /// settings' total spawn limits.
        /// </summary>
        int NumberOfGoodieBirths;
        int NumberOfBaddieBirths;

        int nextRadarMarkerToWrite;
        Vector4[] radarMarkersPositionList;
        /// <summary>
        /// Per-frame auto-aim search state: the chosen baddie's centre, the best score so far, and
        /// whether any baddie beat the starting threshold.
        /// </summary>
        Vector3 positionOfBestTarget;
        float bestTargetedDistance;
        bool haveGotBestTarget;
        
        /// <summary>
        /// Cached once per frame by ClearRadarMarkersListAndClosestOrganismIndex, so every baddie
        /// in the pass is projected with the same camera.
        /// </summary>
        Matrix viewProjectionMatrix;
        Matrix viewMatrix;

        public void CheckForCollisions()
        {
            // Both tests see only organisms that are active and have arrived in their cell, so
            // in-transit newborns are not hit.
            CheckEnergyBoltOrganismCollisions();
            CheckForCollisionsWithFighter();
        }

        /// <summary>
        /// Walks the manager's active bolt list and removes each bolt that struck an organism,
        /// after the struck organism has been sent its hit message.
        /// </summary>
        public void CheckEnergyBoltOrganismCollisions()
        {
            EnergyBoltManager energyBoltManager = Game1.GameGlobal.World.energyBoltManager;
            LinkedListNode<EnergyBolt> currentNode;
            LinkedListNode<EnergyBolt> nodeToDelete;

            currentNode = energyBoltManager.activeEnergyBolts.First;

            while (currentNode != null)
            {
                // The next node is read before any removal, because a node removed from a
                // LinkedList no longer links to its neighbours and the walk would stop there.
                nodeToDelete = currentNode;
                currentNode = currentNode.Next;
                if (CheckForEnergyBoltCollision(nodeToDelete.Value))
                {
                    energyBoltManager.RemoveEnergyBolt(nodeToDelete);
                }
            }
        }

        /// <summary>
        /// Tests only the single cell containing the bolt's position. A position outside the grid
        /// maps to an out-of-range cell, which IsMatrixCellOccupiedNow reports as empty.
        /// </summary>
        public bool CheckForEnergyBoltCollision2(EnergyBolt energyBolt)
        {
            IntTriple cell_pos = new IntTriple();
            Vector3 pos;
            
            energyBolt.GetPosition(out pos);
            cell_pos = MatrixCellPosition(pos);

            if (IsMatrixCellOccupiedNow(cell_pos))
            {
                SendMessageToOrganismThatItHasBeenHitByEnergyBolt(cell_pos);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Tests a cube of the given edge around the bolt's current position only, with no sweep
        /// along its path.
        /// </summary>
        public bool CheckForEnergyBoltCollision_Good(EnergyBolt energyBolt)
        {
            IntTriple cell_pos;
            Vector3 pos = energyBolt.GetPosition();
            const float energyBoltRadiusApprox = 0.0078125f;

            if (GetFirstOccupiedMatrixCellColliding(pos, energyBoltRadiusApprox, out cell_pos))
            {
                SendMessageToOrganismThatItHasBeenHitByEnergyBolt(cell_pos);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sweeps a test cube back along the bolt's direction for a distance of Speed behind its
        /// current position, so cells between two sampled positions are still checked. The first
        /// struck cell found gets the hit message.
        /// </summary>
        public bool CheckForEnergyBoltCollision(EnergyBolt energyBolt)
        {
            IntTriple cell_pos;
            Vector3 pos = energyBolt.GetPosition();
            Vector3 dir;
            energyBolt.GetDirection(out dir);
            float speed = energyBolt.Speed;

            // Used both as the edge of the test cube and as the length of each sweep step.
            const float energyBoltRadiusApprox = 0.0078125f;

            if (GetFirstOccupiedMatrixCellColliding(pos, energyBoltRadiusApprox, dir, speed, out cell_pos))
            {
                SendMessageToOrganismThatItHasBeenHitByEnergyBolt(cell_pos);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the closest settled block whose centre lies within the fighter's sphere plus a
        /// block half-size. It tells the game whether that block was a goodie and sends the block
        /// its own hit message.
        /// </summary>
        void CheckForCollisionsWithFighter()
        {
            Vector3 fighterPos = Game1.GameGlobal.World.FighterVessel.GetPosition();
            Vector3 deflection;
            IntTriple collidingCellPosition;
            const float fighterRadiusApprox = 0.00546875f;

            if(GetFirstOccupiedMatrixCellCollidingSphere(fighterPos, fighterRadiusApprox, out deflection, out collidingCellPosition))
            {
                // Defaults to goodie if the lookup fails, though the occupied cell found above
                // always maps to a pool index.
                bool isGoodie=true;
                int organismIndex;
                if (GetOrganismIndex(collidingCellPosition, out organismIndex))
                {
                    isGoodie = organisms[organismIndex].IsGoodie;
                }
                GameWorld.SendMessage_FighterCollidedWithOrganism(isGoodie);
                SendMessageToOrganismThatItHasBeenHitByTheFighter(collidingCellPosition);
            }
        }

        /// <summary>
        /// Birth that is subject to the allowance and the population caps.
        /// </summary>
        public static GiveBirthReturnValue OM_CreateOffspring2(ref BlockOrganism parentOrganism, Vector3 direction, float distance)
        {
            return OM_CreateOffspring2(ref parentOrganism, direction, distance, false);
        }

        /// <summary>
        /// Spawns a child of parentOrganism aimed distance along direction from the parent's cell
        /// centre. The target point is pulled back inside the world, turned into a cell and clamped
        /// to 0..127. If that cell is free, the child starts in transit from the parent toward it;
        /// otherwise a small block of cells at the target is searched. The pool-full test comes
        /// first, so the AddOrganism inside GiveBirth always finds a free index.
        /// </summary>
        public static GiveBirthReturnValue OM_CreateOffspring2(ref BlockOrganism parentOrganism, Vector3 direction, float distance, bool BirthAlwaysSucceeds)
        {
            // A full pool returns the same value as a spent allowance, so callers cannot tell the
            // two cases apart.
            if (blockworld.numberOfActiveOrganisms >= blockworld.MaximumNumberOfOrganisms)
            {
                //This is supposed to indicate that there aren't enough resources for this
                //organism to reproduce
                OM_WorldOverPopulated();
                return GiveBirthReturnValue.NoMoreAllowedThisSecond;
            }

            const float organismSpeed = 0.00390625f;
            int timeReachedIn;

            Vector3 position = blockworld.WorldPositionFromMatrixCoordinates(parentOrganism.matrixPosition, BlockTopology.Centre);
            Vector3 destination = blockworld.OrgNav_RestrictVectorToWorld(position, direction, distance);
            IntTriple destinationMatPos = blockworld.MatrixCellPosition(destination);

            BlockOrganism offspring = parentOrganism.GeneratePossibleChild(GenerateRandom.Float());
            // Clamping keeps the cell inside a 128-per-side grid even when a coordinate of exactly
            // 1.0 truncates to 128.
            destinationMatPos.ClampInPlace(IntTriple.Zero, new IntTriple(127, 127, 127));
            offspring.matrixPosition = destinationMatPos;
            // IsMatrixCellOccupiedOrTaken also counts cells reserved by in-transit organisms and
            // the region tested by IsInvalidPositionTooCloseToSun, so a child never targets
            // either.
            if (!blockworld.IsMatrixCellOccupiedOrTaken(destinationMatPos))
            {
                // The child starts at the parent's centre and moves at organismSpeed;
                // timeReachedIn comes back for the birth message.
                offspring.SetState_InTransit(position, organismSpeed, out timeReachedIn);
                GiveBirthReturnValue rtn = blockworld.GiveBirth(offspring, BirthAlwaysSucceeds);
                if (rtn == GiveBirthReturnValue.GaveBirth)
                {
                    //send an IList <WorldEvent> event to the GameStateManager
                    GameWorld.SendMessage_OrganismBeingBorn(
                        offspring.GetInTransitPosition(),
                        offspring.GetInTransitDestinationPosition(),
                        timeReachedIn,
                        organismSpeed);

                    if (BirthAlwaysSucceeds)
                    {
                        //the organism is inheriting its parents life value
                        offspring.life = parentOrganism.life;
                    }
                }
                return rtn;
            }
            // A search width of 3 gives a half-width of 1 with half-open ranges, so only cells at
            // target - 1 and at target are tried on each axis. For target (10, 10, 10), x, y and z
            // each run over 9 and 10: eight cells, in z, y, x order. The out argument writes
            // straight into the child's position.
            if (blockworld.FindNearestAlternativeMatrixCell(destinationMatPos, out offspring.matrixPosition, 3))
            {
                offspring.SetState_InTransit(position, organismSpeed, out timeReachedIn);
                GiveBirthReturnValue rtn = blockworld.GiveBirth(offspring, BirthAlwaysSucceeds);
                if (rtn == GiveBirthReturnValue.GaveBirth)
                {
                    //send an IList <WorldEvent> event to the GameStateManager
                    GameWorld.SendMessage_OrganismBeingBorn(
                        offspring.GetInTransitPosition(),
                        offspring.GetInTransitDestinationPosition(),
                        timeReachedIn,
                        organismSpeed);

                    if (BirthAlwaysSucceeds)
                    {
                        //the organism is inheriting its parents life value
                        offspring.life = parentOrganism.life;
                    }
                }
                return rtn;

            }
            // Reached when the target and all fallback cells are taken; the child is discarded and
            // no counter changes.
            return GiveBirthReturnValue.CouldNotFindPlace;
        }

        public static void OM_WorldOverPopulated()
        {
        }

        public int NumberOfActiveOrganisms
        {
            get
            {
                return numberOfActiveOrganisms;
            }
        }

        public int NumberOfBaddieOrganisms
        {
            get
            {
                return numberOfBaddieOrganisms;
            }
        }

        public int NumberOfGoodieOrganisms
        {
            get
            {
                // Anything not counted as a baddie is counted as a goodie.
                return numberOfActiveOrganisms - numberOfBaddieOrganisms;
            }
        }

        /// <summary>
        /// Builds a world of dimensionsInBlocks cells per axis with a pool of 2000 organisms, and
        /// becomes the instance the static methods use. Allocation must come before
        /// DebugTestsBlockWorld, which reads matrixDimensions. levelManager stays null here until
        /// LoadLevels runs.
        /// </summary>
        public BlockWorld(int dimensionsInBlocks)
        {
            rand = new Random();
            blockworld = this;
            AllocateMatrixCellsAndOrganisms(dimensionsInBlocks, 2000);
            ClearMatrixCells();
            InitialiseDebugStuff();
            DebugTestsBlockWorld();
            debugIntersectBoundary = new Vector3();
            nextRadarMarkerToWrite = 0;
            radarMarkersPositionList = new Vector4[NumberOfRadarBlips];
            positionOfBestTarget = new Vector3();
            // Placeholder only; ClearRadarMarkersListAndClosestOrganismIndex sets the real
            // threshold on the first update.
            bestTargetedDistance = 100000.0f;
            haveGotBestTarget = false;
            viewProjectionMatrix = new Matrix();
            viewMatrix = new Matrix();
            InitialiseLevelLoaderStuff();
        }

        /// <summary>
        /// Sets up a cube of side BlockWorldWidthBreathHeight: a side of 128 gives 2,097,152 cells
        /// and a blockWidth of 0.0078125. Every pool slot starts free through ClearOrganisms.
        /// </summary>
        bool AllocateMatrixCellsAndOrganisms(int BlockWorldWidthBreathHeight, int MaxNumberOfOrganisms)
        {
            MaximumNumberOfOrganisms = MaxNumberOfOrganisms;
            nextFreeOrganism2 = new Queue<int>(MaxNumberOfOrganisms);
            // Sides above 1290 overflow this int product.
            numberOfMatrixCells = BlockWorldWidthBreathHeight * BlockWorldWidthBreathHeight * BlockWorldWidthBreathHeight;
            matrixDimensions = new IntTriple(BlockWorldWidthBreathHeight, BlockWorldWidthBreathHeight, BlockWorldWidthBreathHeight);
            blockWidth = PhysicalWidthDepthHeight / BlockWorldWidthBreathHeight;
            matrixCells = new int[numberOfMatrixCells];
            organisms = new BlockOrganism[MaximumNumberOfOrganisms];
            IndexesOfOrganismsToProcessThisFrame = new int[MaximumNumberOfOrganisms];
            indexesOfOrganismsToBeRendered = new int[MaximumNumberOfOrganisms];
            numberOfOrganismsTobeRendered = 0;
            numberOfActiveOrganisms = 0;
            numberOfBaddieOrganisms = 0;
            ClearOrganisms();
            return true;
        }

        /// <summary>
        /// ClearMatrixAndResetOrganisms() re-initialises all the blocks in the the world matrix.
        /// It also reads from the current profile, for the current player, the start conditions
        /// that the level should start with. Call this method when a level has started.
        /// </summary>
        public void ClearMatrixAndResetOrganisms()
        {
            // Allowances restart at zero, so the first births of a level wait until enough updates
            // have pushed them above 1.
            NumberOfGoodiesWeCanAllocateNow = 0.0f;
            NumberOfBaddiesWeCanAllocateNow = 0.0f;
            // This runs before ClearOrganisms, so it scales the baddie rate by the previous
            // population. UpdateOrganisms recomputes the rate every frame, so that value lasts
            // only until the first update.
            GetSpawnRateSettingsFromGameplayTweakablesOrLevelFile();
            NumberOfGoodieBirths = 0;
            NumberOfBaddieBirths = 0;
            ClearMatrixCells();
            ClearOrganisms();
        }

        /// <summary>
        /// Goodies get a fixed rate. The baddie rate is interpolated from the minimum rate when no
        /// baddies are alive to the full rate when the population is at or above the starting
        /// count. With 100 starting baddies and 25 alive, the factor is 0.25 and the rate is min +
        /// 0.25 * (full - min), so a shrinking baddie population spawns more slowly.
        /// </summary>
        private void GetSpawnRateSettingsFromGameplayTweakablesOrLevelFile()
        {
            NumberOfGoodiesWeCanAllocateNowIncrementAmount = GameWorld.GameplaySettings.GoodieSpawnRate;

            float minSpawn01 = (float)(numberOfBaddieOrganisms) / GameWorld.GameplaySettings.StartingNumberOfBaddieBlocks;
            if (minSpawn01 > 1)
            {
                minSpawn01 = 1;
            }
            else if (minSpawn01 < 0)
            {
                minSpawn01 = 0;
            }
            NumberOfBaddiesWeCanAllocateNowIncrementAmount = MathHelper.Lerp(
                GameWorld.GameplaySettings.MinimumBaddieSpawnRate,
                GameWorld.GameplaySettings.BaddieSpawnRate,
            minSpawn01);
        }

        /// <summary>
        /// Marks every cell free without touching the pool, so it must be paired with
        /// ClearOrganisms to keep grid and pool in step.
        /// </summary>
        private void ClearMatrixCells()
        {
            if (matrixCells == null) return;
            for (int i = 0; i < matrixCells.Length; i++)
            {
                matrixCells[i] = 0; //index = CubeValue - 1
            }
        }

        /// <summary>
        /// Replaces every pool entry with a fresh BlockOrganism and refills the free queue in
        /// ascending order, so the next adds use slots 0, 1, 2 and so on.
        /// </summary>
        void ClearOrganisms()
        {
            if (organisms == null || MaximumNumberOfOrganisms==0) return;
            nextFreeOrganism2.Clear();
            for (int i = 0; i < MaximumNumberOfOrganisms; i++)
            {
                organisms[i] = new BlockOrganism();
                nextFreeOrganism2.Enqueue(i);
            }
            numberOfActiveOrganisms = 0;
            numberOfBaddieOrganisms = 0;
        }

        /// <summary>
        /// Called once per UpdateOrganisms. With a goodie rate of 0.25, the allowance reaches 1.25
        /// after five updates, which permits one goodie birth and leaves 0.25.
        /// </summary>
        void CalculateThePossiblePopulationIncrease()
        {
            GetSpawnRateSettingsFromGameplayTweakablesOrLevelFile();
            NumberOfGoodiesWeCanAllocateNow += NumberOfGoodiesWeCanAllocateNowIncrementAmount;
            NumberOfBaddiesWeCanAllocateNow += NumberOfBaddiesWeCanAllocateNowIncrementAmount;
        }

        public bool ReachedPhysicalMaximumNumberOfOrganism()
        {
            bool isMaxReached = numberOfActiveOrganisms >= MaximumNumberOfOrganisms;
            return isMaxReached;
        }

        /// <summary>
        /// Stores in debugIntersectBoundary where the point 0.3 ahead along the fighter's heading
        /// ends up once it is kept inside the world.
        /// </summary>
        void DebugBoundaryCollision()
        {
            Vector3 dir = Game1.GameGlobal.World.FighterVessel.GetDirection();
            Vector3 pos = Game1.GameGlobal.World.FighterVessel.GetPosition();
            dir.Normalize();
            debugIntersectBoundary = OrgNav_RestrictVectorToWorld(pos, dir, 0.3f);
        }

        /// <summary>
        /// This updates the BlockWorld by updating every organism.  If an organo-organismal event
        /// needs to be sent (such as one organism drawing life from another), this function will
        /// send it using a separate function that effects the change.
        //  
        //  Old Comments:
        //  If an organism changes its matrix position in the world, its old position and its that
        //  organism's pointer should still be correct. Since two organisms can't physically occupy the
        //  same space, the organism's pointer can always be located directly based on its matrixPosition
        //  value.
        //  
        //  If an organism dies in the frame, an ORM notification occurs, and within the GameStateManager,
        //  an organism may be asked to give birth if it was satisfied, so a function is sent to the 
        //  block world stating that the organism at this position has performed an action that requires
        //  the first organism to react to a change in the block world.
        /// </summary>
        public void UpdateOrganisms()
        {
            // Resets the radar and aim state and caches the camera matrices before any baddie is
            // projected.
            ClearRadarMarkersListAndClosestOrganismIndex();
            // Adds this frame's birth allowance before any organism runs, so any birth later in
            // the frame can spend it.
            CalculateThePossiblePopulationIncrease();

            int i = 0;
            int numOrg = 0;
            int orgIndex = 0;
            
            //copy indexes so that it is possible for new organisms to be born without the game getting confused
            for (i = 0; i < MaximumNumberOfOrganisms; i++)
            {
                if (organisms[i].IsActive)
                {
                    IndexesOfOrganismsToProcessThisFrame[numOrg] = i;
                    numOrg += 1;
                }
            }
            // Only the snapshot is walked. An organism added during this loop is first simulated
            // next frame, and a slot freed here is not revisited.
            for (i = 0; i < numOrg; i++)
            {
                orgIndex = IndexesOfOrganismsToProcessThisFrame[i];
                organisms[orgIndex].SimulateLife();
                // Only baddies are projected to radar markers and scored as auto-aim targets.
                if (organisms[orgIndex].IsBaddie)
                {
                    ImproveAimAndAddRadarMarkers(orgIndex);                
                }

                // An organism is removed once it is dead (life at or below zero); the removal
                // comes after the radar and aim pass have already seen it.
                if (organisms[orgIndex].IsDead)
                {
                    // Frees the grid cell and returns the slot to the free queue, so a later birth
                    // in this frame can reuse it.
                    DeleteOrganism(orgIndex);
                }
            }
            // Applied after every baddie has been scored, so the fighter aims at the best target
            // of the whole frame.
            SetFighterTargetingToFighter();
        }

        /// <summary>
        /// Per-frame reset. The threshold is 3.25 squared, 10.5625, and it is compared against the
        /// score built in ImproveAimAndAddRadarMarkers. Auto-aim is switched off here and turned
        /// back on only if some baddie beats the threshold.
        /// </summary>
        void ClearRadarMarkersListAndClosestOrganismIndex()
        {
            nextRadarMarkerToWrite = 0;
            float autoAimRange = 3.25f;
            bestTargetedDistance = autoAimRange*autoAimRange;
            
            haveGotBestTarget = false;

            //needs to be done just once per frame, so that the HUD can draw the markers.
            viewProjectionMatrix = Game1.GameGlobal.World.GameCamera.GetViewProjectionMatrix();
            viewMatrix = Game1.GameGlobal.World.GameCamera.GetViewMatrix();
            
            //setting the method to "manual selecting" is just a temporary solution, until a better way presents itself

            Game1.GameGlobal.World.FighterVessel.UseAutoAimThisFrame(false);
            // The HUD marker count restarts at zero, which frees all NumberOfRadarBlips marker
            // slots for this frame.
            Game1.GameGlobal.GameRenderer.HudPieRenderer.ResetRadarBlipsToDrawnZero();
        }

        /// <summary>
        /// Projects one baddie's cell centre to HUD coordinates and scores it as an aim target.
        /// </summary>
        void ImproveAimAndAddRadarMarkers(int iOrg)
        {
            const int HeightOfSimpleViewportWindow = 720;
            const int WidthOfSimpleViewportWindow = 1280;

            Vector3 LocationOfOrganism = GetWorldPositionOfTheCentreOfThisBlock(iOrg);

            //This part draws the organism HUD markers
            if (Game1.GameGlobal.GameRenderer.HudPieRenderer.numberOfRadarMarkersToDraw < NumberOfRadarBlips)
            {
                // Clip-space X and Y are divided by |W| and scaled by half of a fixed 1280 by 720
                // viewport, which gives pixels from the screen centre with Y pointing down. For
                // example, clip (2, 1, z, 4) maps to (2 * 640 / 4, -1 * 360 / 4) = (320, -90).
                // Using |W| keeps the signs of X and Y when W is negative.
                Vector4 transformedXY = Vector4.Transform(LocationOfOrganism, viewProjectionMatrix);
                float inverseAbsW = 1.0f / Math.Abs(transformedXY.W);
                transformedXY.X = transformedXY.X * ((WidthOfSimpleViewportWindow / 2) * inverseAbsW);
                transformedXY.Y = transformedXY.Y * -((HeightOfSimpleViewportWindow / 2) * inverseAbsW);
                Game1.GameGlobal.GameRenderer.HudPieRenderer.radarMarkersPositionList[Game1.GameGlobal.GameRenderer.HudPieRenderer.numberOfRadarMarkersToDraw] = transformedXY;
                Game1.GameGlobal.GameRenderer.HudPieRenderer.numberOfRadarMarkersToDraw += 1;
            }

            //this section calculates aim, by finding the closest organism to the center of the screen
            //transforming using what appears to be viewmatrix instead of viewprojection matrix,
            //because it uses angles in its calculations
            
            
            Vector3 transformedXYZ = Vector3.Transform(LocationOfOrganism, viewMatrix);
            
            // In view space the camera looks down negative Z, so only baddies in front of it are
            // scored.
            if (transformedXYZ.Z < -0.01f)
            {
                float power;

                // After normalising, Z is minus the cosine of the angle off the view axis, so 1 +
                // Z is 0 dead ahead and grows with the angle; 60 degrees off gives 0.5 * 10000 =
                // 5000. Against the 10.5625 threshold only baddies within about 2.6 degrees of
                // centre qualify, and the smallest score wins.
                transformedXYZ.Normalize();
                power = (1.0f + transformedXYZ.Z)*10000.0f;
                if (power < bestTargetedDistance)
                {
                    bestTargetedDistance = power;
                    haveGotBestTarget = true;
                    positionOfBestTarget = LocationOfOrganism;
                }
            }
        }

        /// <summary>
        /// Turns auto-aim on with this frame's best target if one was found; otherwise it stays
        /// off.
        /// </summary>
        void SetFighterTargetingToFighter()
        {
            //should query if the player input method is automatic
            //if it is automatic, and it found a target, then the method above should be used

            if (haveGotBestTarget)
            {
                Game1.GameGlobal.World.FighterVessel.UseAutoAimThisFrame(true);
                Game1.GameGlobal.World.FighterVessel.SetAutoAimTarget(ref positionOfBestTarget);
                
            }
            else
            {
                Game1.GameGlobal.World.FighterVessel.UseAutoAimThisFrame(false);
            }
        }

        void AddOrganism(BlockOrganism organism)
        {
            AddOrganism(ref organism);
        }

        /// <summary>
        /// Puts an organism in the next free pool slot and marks its cell with slot + 1.
        /// Queue.Dequeue throws InvalidOperationException when no slot is free, and
        /// OM_CreateOffspring2 checks the count before it gets here. The cell is written unchecked,
        /// so the callers test IsMatrixCellOccupiedOrTaken first. The baddie count follows
        /// dna.IsABaddieBlock.
        /// </summary>
        void AddOrganism(ref BlockOrganism organism)
        {
            int next_vacant_slot = nextFreeOrganism2.Dequeue();
            SetMatrixCell(organism.matrixPosition, next_vacant_slot + 1);
            organisms[next_vacant_slot] = organism;
            organisms[next_vacant_slot].Activate();
            if (organisms[next_vacant_slot].dna.IsABaddieBlock)
            {
                numberOfBaddieOrganisms++;
            }
            numberOfActiveOrganisms++;
        }

        GiveBirthReturnValue GiveBirth(BlockOrganism organism)
        {
            return GiveBirth(organism, false);
        }
        /// <summary>
        /// Decides whether a birth is allowed. BirthAlwaysSucceeds adds the organism at once and
        /// leaves allowances and birth counts untouched. Otherwise its type needs an allowance
        /// above 1, with its live and total-born counts at or below the settings; the comparisons
        /// are inclusive, so a count equal to its setting still passes. A refusal leaves the
        /// organism unplaced.
        /// </summary>
        GiveBirthReturnValue GiveBirth(BlockOrganism organism, bool BirthAlwaysSucceeds)
        {
            if (BirthAlwaysSucceeds)
            {
                if (organism.dna.IsABaddieBlock)
                {
                    AddOrganism(ref organism);
                    return GiveBirthReturnValue.GaveBirth;
                }
                else
                {
                    AddOrganism(ref organism);
                    return GiveBirthReturnValue.GaveBirth;
                }
            }
            if (organism.dna.IsABaddieBlock)
            {
                if (NumberOfBaddiesWeCanAllocateNow > 1
                    && NumberOfBaddieOrganisms <= GameWorld.GameplaySettings.MaximumNumberOfBaddieBlocksOnScreen
                    && NumberOfBaddieBirths <= GameWorld.GameplaySettings.MaximumNumberOfBaddieBlocksToBeSpawned)
                {
                    NumberOfBaddieBirths++;
                    NumberOfBaddiesWeCanAllocateNow--;
                    AddOrganism(ref organism);
                    return GiveBirthReturnValue.GaveBirth;
                }
            }
            else
            {
                if (NumberOfGoodiesWeCanAllocateNow > 1
                    && NumberOfGoodieOrganisms <= GameWorld.GameplaySettings.MaximumNumberOfGoodieBlocksOnScreen
                    && NumberOfGoodieBirths <= GameWorld.GameplaySettings.MaximumNumberOfGoodieBlocksToBeSpawned)
                {
                    NumberOfGoodieBirths++;
                    NumberOfGoodiesWeCanAllocateNow--;
                    AddOrganism(ref organism);
                    return GiveBirthReturnValue.GaveBirth;
                }
            }
            return GiveBirthReturnValue.NoMoreAllowedThisSecond;
        }

        /// <summary>
        /// Undoes AddOrganism: lowers the counts, frees the cell named by matrixPosition,
        /// deactivates the slot and queues it for reuse. matrixPosition must still be the cell
        /// AddOrganism marked.
        /// </summary>
        void DeleteOrganism(int index)
        {
            if (organisms[index].dna.IsABaddieBlock)
            {
                numberOfBaddieOrganisms--;
            }
            SetMatrixCell(organisms[index].matrixPosition, 0); //index = CubeValue - 1
            organisms[index].Deactivate();
            nextFreeOrganism2.Enqueue(index);
            numberOfActiveOrganisms--;
        }

        /// <summary>
        /// Precondition: the cell holds an organism, because a free cell yields index -1.
        /// </summary>
        void DeleteOrganism(IntTriple matrixPos)
        {
            int i = MatrixCellIndex(matrixPos);
            int index = matrixCells[i] - 1;
            DeleteOrganism(index);
        }

        /// <summary>
        /// Returns false with index 0 for free cells and for cells outside the grid.
        /// </summary>
        bool GetOrganismIndex(IntTriple matrixPos, out int index)
        {
            if (!IsMatrixCellOccupiedOrTaken(matrixPos))
            {
                index = 0;
                return false;
            }
            int i = MatrixCellIndex(matrixPos);
            index = matrixCells[i] - 1;
            return true;
        }

        /// <summary>
        /// Precondition: the cell holds an organism. Both callers pass a cell that was just found
        /// occupied.
        /// </summary>
        void SendMessageToOrganismThatItHasBeenHitByEnergyBolt(IntTriple matrixPos)
        {
            int i = MatrixCellIndex(matrixPos);
            int index = matrixCells[i] - 1;
            organisms[index].SendMessage_HaveBeenHitByEnergyBolt();
        }

        void SendMessageToOrganismThatItHasBeenHitByTheFighter(IntTriple matrixPos)
        {
            int i = MatrixCellIndex(matrixPos);
            int index = matrixCells[i] - 1;
            organisms[index].SendMessage_HaveBeenHitByFighter();
        }

        /// <summary>
        /// Writes 0 to free a cell or slot + 1 to claim it. There is no bounds check, so matrixPos
        /// must lie inside the grid.
        /// </summary>
        void SetMatrixCell(IntTriple matrixPos, int cellValue)
        {
            int i = MatrixCellIndex(matrixPos);
            matrixCells[i] = cellValue; //index = CubeValue - 1
        }

        bool IsMatrixCellOccupiedNow(int a, int b, int c)
        {
            return IsMatrixCellOccupiedNow(new IntTriple(a, b, c));
        }

        /// <summary>
        /// True only when the cell is in range and its organism is active and has arrived. Cells
        /// reserved by in-transit organisms count as empty here, and the collision tests rely on
        /// this.
        /// </summary>
        bool IsMatrixCellOccupiedNow(IntTriple matrixPos)
        {
            if (!IsMatrixCellPositionValid(matrixPos))
            {
                return false;
            }
            int i = MatrixCellIndex(matrixPos);
            if (matrixCells[i] > 0)
            {
                int index = matrixCells[i] - 1;
                {
                    return organisms[index].IsActiveAndNotInTransit;
                }
            }
            return false;
        }

        bool IsMatrixCellOccupiedOrTaken(int a, int b, int c)
        {
            return IsMatrixCellOccupiedOrTaken(new IntTriple(a, b, c));
        }

        /// <summary>
        /// Answers whether a new organism may target the cell. Out-of-range cells count as free, so
        /// placement code clamps positions first. Cells in the IsInvalidPositionTooCloseToSun
        /// region count as taken, and otherwise any claimed cell, arrived or in transit, is taken.
        /// </summary>
        bool IsMatrixCellOccupiedOrTaken(IntTriple matrixPos)
        {
            if (!IsMatrixCellPositionValid(matrixPos))
            {
                return false;
            }
            //use this function to specify the bounds of the area that must not be occupied, 
            //but is not automatically created
            if (IsInvalidPositionTooCloseToSun(ref matrixPos))
            {
                return true;
            }
            return matrixCells[MatrixCellIndex(matrixPos)] > 0;
        }

        /// <summary>
        /// True when all three coordinates lie in 58..69 inclusive, a cube 12 cells wide; callers
        /// treat those cells as taken.
        /// </summary>
        bool IsInvalidPositionTooCloseToSun(ref IntTriple matrixPos)
        {
            bool isPositionValid = ((matrixPos.A >= 58) && (matrixPos.A <= 69))
                                        && ((matrixPos.B >= 58) && (matrixPos.B <= 69))
                                            && ((matrixPos.C >= 58) && (matrixPos.C <= 69));
            return isPositionValid; 
        }

        bool IsMatrixCellOccupied(int a, int b, int c, CellOccupancy occupancy)
        {
            return IsMatrixCellOccupied(new IntTriple(a, b, c), occupancy);
        }

        /// <summary>
        /// One lookup answers three questions: OccupiedOrAlreadyTaken matches any claim,
        /// OccupiedAndLivingThere an arrived active organism, and TakenButNotArrivedYet one still
        /// in transit. Out-of-range cells and any other occupancy value give false. Unlike
        /// IsMatrixCellOccupiedOrTaken, it ignores the IsInvalidPositionTooCloseToSun region.
        /// </summary>
        bool IsMatrixCellOccupied(IntTriple matrixPos, CellOccupancy occupancy)
        {
            if (!IsMatrixCellPositionValid(matrixPos))
            {
                return false;
            }
            bool isOccupied = matrixCells[MatrixCellIndex(matrixPos)] > 0;
            if (isOccupied)
            {
                if (occupancy == CellOccupancy.OccupiedOrAlreadyTaken)
                {
                    //it is enough to know that the matrixpos is occupied
                    return true;
                }
                //matrixCells index through by CubeValue - 1.
                int iOrganismInMatrix = matrixCells[MatrixCellIndex(matrixPos)] - 1;
                if (occupancy == CellOccupancy.OccupiedAndLivingThere)
                {
                    return organisms[iOrganismInMatrix].IsActiveAndNotInTransit;
                }
                if (occupancy == CellOccupancy.TakenButNotArrivedYet)
                {
                    return organisms[iOrganismInMatrix].IsInTransitToCell;
                }
            }
            return false;
        }

        /// <summary>
        /// The world position represents the block's top, left, back corner
        /// </summary>
        /// <param name="cubePosition">The block's top, left, back corner</param>
        /// <param name="cubeHeight">A block's width, breadth and height</param>
        /// <returns>number of matrix cells occupied by the block of width, breadth and height</returns>
        int NumberOfMatrixCellsColliding(Vector3 cubePosition, float cubeHeight)
        {
            // Halved into a half-extent, so the box built below is centred on cubePosition.
            cubeHeight /= 2;
            Vector3 topLeftBack;
            Vector3 bottomRightFront;
            topLeftBack = new Vector3(cubePosition.X - cubeHeight, cubePosition.Y - cubeHeight,
                cubePosition.Z - cubeHeight);
            bottomRightFront = new Vector3(cubePosition.X + cubeHeight, cubePosition.Y + cubeHeight,
                cubePosition.Z + cubeHeight);

            IntTriple maxMatrixDim = new IntTriple(
                matrixDimensions.A - 1,
                matrixDimensions.B - 1,
                matrixDimensions.C - 1);
            IntTriple matrixTopLeftBack = MatrixCellPosition(topLeftBack);
            IntTriple matrixBottomRightFront = MatrixCellPosition(bottomRightFront);

            matrixTopLeftBack.ClampInPlace(IntTriple.Zero, maxMatrixDim);
            matrixBottomRightFront.ClampInPlace(IntTriple.Zero, maxMatrixDim);
            int numberOfMatrixCellsColliding = 0;
            // Upper bounds are exclusive here, so the cell holding the far corner is not counted
            // on any axis.
            for (int i = matrixTopLeftBack.A; i < matrixBottomRightFront.A; i++)
            {
                for (int j = matrixTopLeftBack.B; j < matrixBottomRightFront.B; j++)
                {
                    for (int k = matrixTopLeftBack.C; k < matrixBottomRightFront.C; k++)
                    {
                        if (IsMatrixCellOccupiedNow(i, j, k))
                        {
                            numberOfMatrixCellsColliding += 1;
                        }
                    }
                }
            }
            return numberOfMatrixCellsColliding;
        }

        /// <summary>
        /// Builds an axis-aligned box of edge cubeHeight centred on cubePosition, turns its corners
        /// into cells, clamps them into the grid and scans the covered cells inclusively, A
        /// outermost and C innermost. It returns the first settled organism in that scan order, not
        /// the closest one. With 128 cells and an edge of 0.0078125, the box spans one or two cells
        /// per axis depending on alignment.
        /// </summary>
        bool GetFirstOccupiedMatrixCellColliding(Vector3 cubePosition, float cubeHeight, out IntTriple firstOccupiedCellPos)
        {
            //checks for a block existing in a cell that is occupied by a block at location (cubePosition)
            cubeHeight /= 2;
            Vector3 topLeftBack;
            Vector3 bottomRightFront;
            topLeftBack = new Vector3(cubePosition.X - cubeHeight, cubePosition.Y - cubeHeight,
                cubePosition.Z - cubeHeight);
            bottomRightFront = new Vector3(cubePosition.X + cubeHeight, cubePosition.Y + cubeHeight,
                cubePosition.Z + cubeHeight);
            IntTriple maxMatrixDim = new IntTriple(
                matrixDimensions.A-1,
                matrixDimensions.B-1,
                matrixDimensions.C-1);
            IntTriple matrixTopLeftBack = MatrixCellPosition(topLeftBack);
            IntTriple matrixBottomRightFront = MatrixCellPosition(bottomRightFront);

            // Clamping makes a box that pokes outside the world test its edge cells instead of
            // indexing outside the grid.
            matrixTopLeftBack.ClampInPlace(IntTriple.Zero, maxMatrixDim);
            matrixBottomRightFront.ClampInPlace(IntTriple.Zero, maxMatrixDim);

            for (int i = matrixTopLeftBack.A; i <= matrixBottomRightFront.A; i++)
            {
                for (int j = matrixTopLeftBack.B; j <= matrixBottomRightFront.B; j++)
                {
                    for (int k = matrixTopLeftBack.C; k <= matrixBottomRightFront.C; k++)
                    {
                        if (IsMatrixCellOccupiedNow(i, j, k))
                        {
                            firstOccupiedCellPos = new IntTriple(i, j, k);
                            return true;
                        }
                    }
                }
            }
            firstOccupiedCellPos = new IntTriple();
            return false;
        }

        /// <summary>
        /// Samples the box at steps of cubeHeight backward from cubePosition along direction. With
        /// movement 0.03 and cubeHeight 0.0078125, (int)3.84 is 3, so the box is tested at 3, 2, 1
        /// and 0 steps back. Testing starts farthest back, so the earliest cell along the path is
        /// the one reported. Movement below cubeHeight tests only the current position.
        /// </summary>
        bool GetFirstOccupiedMatrixCellColliding(
            Vector3 cubePosition, float cubeHeight,
            Vector3 direction, float movement,
            out IntTriple firstOccupiedCellPos)
        {
            direction.Normalize();
            int numberOfIterations = (int)(movement / cubeHeight);
            Vector3 movementVector = direction * cubeHeight;
            Vector3 finalPosition = cubePosition - movementVector*numberOfIterations;
            
            for (int i = 0; i <= numberOfIterations; i++)
            {
                if (GetFirstOccupiedMatrixCellColliding(finalPosition, cubeHeight, out firstOccupiedCellPos))
                {
                    return true;
                }
                finalPosition += movementVector;
            }
            firstOccupiedCellPos = new IntTriple();
            return false;
        }
        
        /// <summary>
        /// Gets the position of the nearest and occupied matrix cell colliding with the fighter.
        /// Using the center of the blocks as the centers of collision, collision occurs when one block
        /// begins to intersect the sphere around an in-game object (the fighter, for example).
        /// </summary>
        /// <param name="spherePosition">position of the object's center (ie the fighter)</param>
        /// <param name="sphereRadius">radius of the sphere around the object's center</param>
        /// <param name="deflection">The normalised direction from the block's center to the object's center.</param>
        /// <param name="collidingCellPosition">The location of the block being intersected.</param>
        /// <returns>yes if collision occurs</returns>
        bool GetFirstOccupiedMatrixCellCollidingSphere(
            Vector3 spherePosition, float sphereRadius, 
            out Vector3 deflection, out IntTriple collidingCellPosition)
        {
            Vector3 topLeftBack;
            Vector3 bottomRightFront;
            topLeftBack = new Vector3(spherePosition.X - sphereRadius, spherePosition.Y - sphereRadius,
                spherePosition.Z - sphereRadius);
            bottomRightFront = new Vector3(
                spherePosition.X + sphereRadius, 
                spherePosition.Y + sphereRadius,
                spherePosition.Z + sphereRadius);
            IntTriple maxMatrixDim = new IntTriple(
                matrixDimensions.A - 1,
                matrixDimensions.B - 1,
                matrixDimensions.C - 1);
            IntTriple matrixTopLeftBack = MatrixCellPosition(topLeftBack);
            IntTriple matrixBottomRightFront = MatrixCellPosition(bottomRightFront);

            matrixTopLeftBack.ClampInPlace(IntTriple.Zero, maxMatrixDim);
            matrixBottomRightFront.ClampInPlace(IntTriple.Zero, maxMatrixDim);
            Vector3 blockCenter;

            // Added to sphereRadius as each block's reach, so a block counts as hit when its
            // centre lies within sphereRadius plus this value of the sphere centre.
            const float cubeHalfHeight = 0.0067658233f;
            float closestValue = 10000;
            float distance;
            bool hasCollided = false;
            Vector3 closestDeflection = new Vector3();
            IntTriple cellPos = new IntTriple();

            for (int i = matrixTopLeftBack.A; i <= matrixBottomRightFront.A; i++)
            {
                for (int j = matrixTopLeftBack.B; j <= matrixBottomRightFront.B; j++)
                {
                    for (int k = matrixTopLeftBack.C; k <= matrixBottomRightFront.C; k++)
                    {
                        if (IsMatrixCellOccupiedNow(i, j, k))
                        {
                             blockCenter = WorldPositionFromMatrixCoordinates(new IntTriple(i, j, k), BlockTopology.Centre);
                             distance = Vector3.Distance(blockCenter, spherePosition);
                             // Keeps the closest hit, and because the comparison is strict, the
                             // first block scanned wins among equally distant ones. With the
                             // fighter's radius of 0.00546875 the reach is about 0.0122, so a
                             // block centre 0.01 away is a hit.
                             if ((sphereRadius + cubeHalfHeight >= distance) && (distance < closestValue))
                             {
                                 hasCollided = true;
                                 closestValue=distance;
                                 cellPos = new IntTriple(i, j, k);
                                 closestDeflection = spherePosition-blockCenter;
                                 closestDeflection.Normalize();
                             }
                        }
                    }
                }    
            }
            collidingCellPosition = cellPos;
            deflection = closestDeflection;
            return hasCollided;
        }

        /// <summary>
        /// A varies fastest, then B, then C. With 128 per side, (1, 2, 3) maps to 1 + 2 * 128 + 3 *
        /// 16384 = 49409. There is no range check, so out-of-range parts land on another cell or
        /// outside the array.
        /// </summary>
        int MatrixCellIndex(IntTriple matrixPos)
        {
            int ret = matrixPos.A + matrixPos.B * matrixDimensions.A
                + matrixPos.C * matrixDimensions.A * matrixDimensions.B;
            return ret;
        }

        int MatrixCellIndex(int a, int b, int c)
        {
            int ret = a + b * matrixDimensions.A + c * matrixDimensions.A * matrixDimensions.B;
            return ret;
        }

        /// <summary>
        /// Get the coordinates of (X,Y,Z) points from a value
        /// </summary>
        IntTriple MatrixCellPosition(int fromIndex)
        {
            IntTriple triple = new IntTriple();
            // Inverse of MatrixCellIndex: 49409 / 16384 gives C = 3, the remainder 257 / 128 gives
            // B = 2, and 1 is left for A.
            int v = fromIndex / (matrixDimensions.A * matrixDimensions.B);
            fromIndex -= v * matrixDimensions.A * matrixDimensions.B;
            int u = fromIndex / matrixDimensions.A;
            fromIndex -= (u * matrixDimensions.A);
            int s = fromIndex;
            triple = new IntTriple(s, u, v);
            return triple;
        }

        /// <summary>
        /// Get the coordinates of (X,Y,Z) points from a value
        /// </summary>
        IntTriple MatrixCellPosition_JustForLevelLoad(int fromIndex, bool changeOrientationToZY)
        {
            IntTriple triple = new IntTriple();
            // Decodes like MatrixCellPosition, then optionally swaps the first and third
            // coordinates and mirrors B as 127 - B. Index 49409 decodes to (1, 2, 3) and becomes
            // (1, 125, 3), or (3, 125, 1) when swapped. The fixed 127 matches a grid of 128 per
            // side.
            int v = fromIndex / (matrixDimensions.A * matrixDimensions.B);
            fromIndex -= v * matrixDimensions.A * matrixDimensions.B;
            int u = fromIndex / matrixDimensions.A;
            fromIndex -= (u * matrixDimensions.A);
            int s = fromIndex;

            if (changeOrientationToZY)
            {
                //switches the back plane to the bottom plane
                int tempV = s;
                s = v;
                v = tempV;
            }

            triple = new IntTriple(s, (127 - u), v);
            return triple;
        }

        /// <summary>
        /// Maps a cell to a point of its cube. The centre adds half a blockWidth per axis, each
        /// named corner adds a full blockWidth on its positive axes, and any value without its own
        /// case falls to default, the cell's minimum corner. With blockWidth 0.0078125, cell (64,
        /// 0, 1) has its centre at (0.50390625, 0.00390625, 0.01171875).
        /// </summary>
        public Vector3 WorldPositionFromMatrixCoordinates(IntTriple blockPos, BlockTopology LocationWithinBlock)
        {
            Vector3 position = new Vector3();
            float halfWidth = blockWidth * 0.5f;
            switch (LocationWithinBlock)
            {
                case BlockTopology.Centre:
                    {
                        position.X = blockPos.A * blockWidth + halfWidth;
                        position.Y = blockPos.B * blockWidth + halfWidth;
                        position.Z = blockPos.C * blockWidth + halfWidth;
                    }
                    break;
                default:
                    {
                        position.X = blockPos.A * blockWidth;
                        position.Y = blockPos.B * blockWidth;
                        position.Z = blockPos.C * blockWidth;
                    }
                    break;
                case BlockTopology.Corner_NegX_NegY_PosZ:
                    {
                        position.X = blockPos.A * blockWidth;
                        position.Y = blockPos.B * blockWidth;
                        position.Z = blockPos.C * blockWidth + blockWidth;
                    }
                    break;
                case BlockTopology.Corner_NegX_PosY_NegZ:
                    {
                        position.X = blockPos.A * blockWidth;
                        position.Y = blockPos.B * blockWidth + blockWidth;
                        position.Z = blockPos.C * blockWidth;
                    }
                    break;
                case BlockTopology.Corner_NegX_PosY_PosZ:
                    {
                        position.X = blockPos.A * blockWidth;
                        position.Y = blockPos.B * blockWidth + blockWidth;
                        position.Z = blockPos.C * blockWidth + blockWidth;
                    }
                    break;
                case BlockTopology.Corner_PosX_PosY_NegZ:
                    {
                        position.X = blockPos.A * blockWidth + blockWidth;
                        position.Y = blockPos.B * blockWidth + blockWidth;
                        position.Z = blockPos.C * blockWidth;

                    }
                    break;
                case BlockTopology.Corner_PosX_PosY_PosZ:
                    {
                        position.X = blockPos.A * blockWidth + blockWidth;
                        position.Y = blockPos.B * blockWidth + blockWidth;
                        position.Z = blockPos.C * blockWidth + blockWidth;
                    }
                    break;
                case BlockTopology.Corner_PosX_NegY_NegZ:
                    {
                        position.X = blockPos.A * blockWidth + blockWidth;
                        position.Y = blockPos.B * blockWidth;
                        position.Z = blockPos.C * blockWidth;
                    }
                    break;
                case BlockTopology.Corner_PosX_NegY_PosZ:
                    {
                        position.X = blockPos.A * blockWidth + blockWidth;
                        position.Y = blockPos.B * blockWidth;
                        position.Z = blockPos.C * blockWidth + blockWidth;
                    }
                    break;
            }
            return position;
        }

        /// <summary>
        /// Centre of the cell that pool slot i holds, the same as
        /// WorldPositionFromMatrixCoordinates with Centre. It reads matrixPosition, so for a
        /// newborn still in transit it gives the destination cell.
        /// </summary>
        public Vector3 GetWorldPositionOfTheCentreOfThisBlock(int i)
        {
            Vector3 WorldPositionOfTheCentreOfThisBlock;
            WorldPositionOfTheCentreOfThisBlock = new Vector3();
            IntTriple blockPos = organisms[i].matrixPosition;
            float halfWidth = blockWidth * 0.5f;
            WorldPositionOfTheCentreOfThisBlock.X = blockPos.A * blockWidth + halfWidth;
            WorldPositionOfTheCentreOfThisBlock.Y = blockPos.B * blockWidth + halfWidth;
            WorldPositionOfTheCentreOfThisBlock.Z = blockPos.C * blockWidth + halfWidth;

            return WorldPositionOfTheCentreOfThisBlock;
        }
    
        /// <summary>
        /// Gives the same offsets as WorldPositionFromMatrixCoordinates, but relative to a cell's
        /// minimum corner and with a fixed cube size. The two agree only when blockWidth is
        /// 0.0078125, which is a world of 128 cells per side.
        /// </summary>
        public static Vector3 BlockTopologyOffsetFromCorner(BlockTopology LocationWithinBlock)
        {
            Vector3 position = new Vector3();
            float cubeSize = 0.0078125f;
            float halfWidth = (float)cubeSize * 0.5f;
            switch (LocationWithinBlock)
            {
                case BlockTopology.Centre:
                    {
                        position.X = halfWidth;
                        position.Y = halfWidth;
                        position.Z = halfWidth;
                    }
                    break;
                default:
                    {
                        position.X = 0;
                        position.Y = 0;
                        position.Z = 0;
                    }
                    break;
                case BlockTopology.Corner_NegX_NegY_PosZ:
                    {
                        position.X = 0;
                        position.Y = 0;
                        position.Z = cubeSize;
                    }
                    break;
                case BlockTopology.Corner_NegX_PosY_NegZ:
                    {
                        position.X = 0;
                        position.Y = cubeSize;
                        position.Z = 0;
                    }
                    break;
                case BlockTopology.Corner_NegX_PosY_PosZ:
                    {
                        position.X = 0;
                        position.Y = cubeSize;
                        position.Z = cubeSize;
                    }
                    break;
                case BlockTopology.Corner_PosX_PosY_NegZ:
                    {
                        position.X = cubeSize;
                        position.Y = cubeSize;
                        position.Z = 0;

                    }
                    break;
                case BlockTopology.Corner_PosX_PosY_PosZ:
                    {
                        position.X = cubeSize;
                        position.Y = cubeSize;
                        position.Z = cubeSize;
                    }
                    break;
                case BlockTopology.Corner_PosX_NegY_NegZ:
                    {
                        position.X = cubeSize;
                        position.Y = 0;
                        position.Z = 0;
                    }
                    break;
                case BlockTopology.Corner_PosX_NegY_PosZ:
                    {
                        position.X = cubeSize;
                        position.Y = 0;
                        position.Z = cubeSize;
                    }
                    break;
            }
            return position;
        }

        /// <summary>
        /// Truncates each scaled coordinate toward zero. In a 128 world, 0.5 gives 64, values just
        /// below 0 (above -1/128) also give 0, and exactly 1.0 gives 128, one past the last cell.
        /// Results are not clamped, so callers clamp or validate them.
        /// </summary>
        IntTriple MatrixCellPosition(Vector3 point)
        {
            return new IntTriple() {
                A = (int)((point.X / PhysicalWidthDepthHeight) * matrixDimensions.A),
                B = (int)((point.Y / PhysicalWidthDepthHeight) * matrixDimensions.B),
                C = (int)((point.Z / PhysicalWidthDepthHeight) * matrixDimensions.C)
            };
        }

        /// <summary>
        /// Finds a free matrix cell within five blocks of the given position, in the same Z plane.
        /// </summary>
        bool FindNearestAlternativeMatrixCell(IntTriple matrixPos, out IntTriple triple)
        {
            //int v = 5, which corresponds to about 5 blocks of the new position.
            int v = 5;
            // Half-open ranges: x and y run from position - 5 up to position + 4, clipped to the
            // grid, which is up to 10 by 10 cells in the C plane. It returns the first free cell
            // in row order from the low corner, which need not be the nearest one.
            int ux = Math.Min(matrixPos.A + v, matrixDimensions.A);
            int lx = Math.Max(matrixPos.A - v, 0);
            int uy = Math.Min(matrixPos.B + v, matrixDimensions.B);
            int ly = Math.Max(matrixPos.B - v, 0);
            

            for (int y = ly; y < uy; y++)
            {
                for (int x = lx; x < ux; x++)
                {
                    if (!IsMatrixCellOccupiedOrTaken(x,y,matrixPos.C))
                    {
                        triple = new IntTriple(x,y,matrixPos.C);
                        return true;
                    }
                }
            }
            triple = new IntTriple();
            return false;
        }

        bool FindNearestAlternativeMatrixCell(IntTriple matrixPos, out IntTriple triple, 
            int searchCubeWidthHeightDepth)
        {
            // The same search through a cube. v is searchCubeWidthHeightDepth / 2 and each axis
            // runs from position - v up to position + v - 1, so a width of 3 tests 2 cells per
            // axis and a width of 5 tests 4. The free cell with the lowest z, then y, then x is
            // returned, using the taken rules of IsMatrixCellOccupiedOrTaken.
            int v = searchCubeWidthHeightDepth/2;
            int ux = Math.Min(matrixPos.A + v, matrixDimensions.A);
            int lx = Math.Max(matrixPos.A - v, 0);
            int uy = Math.Min(matrixPos.B + v, matrixDimensions.B);
            int ly = Math.Max(matrixPos.B - v, 0);
            int uz = Math.Min(matrixPos.C + v, matrixDimensions.C);
            int lz = Math.Max(matrixPos.C - v, 0);

            for (int z = lz; z < uz; z++)
            {
                for (int y = ly; y < uy; y++)
                {
                    for (int x = lx; x < ux; x++)
                    {
                        if (!IsMatrixCellOccupiedOrTaken(x, y, z))
                        {
                            triple = new IntTriple(x, y, z);
                            return true;
                        }
                    }
                }
            }
            triple = new IntTriple();
            return false;
        }

        /// <summary>
        /// Converts the direction into a whole number of blocks along each axis.
        /// </summary>
        /// <param name="direction">1.0 for the maximum movement in a direction</param>
        /// <param name="NumberOfBlocks">The number of blocks to move along the direction</param>
        IntTriple DirectionInBlocks(Vector3 direction, int NumberOfBlocks)
        {
            // Each part truncates toward zero. (-3.3, 0, 0) with 2 blocks normalises to (-1, 0, 0)
            // and gives (-2, 0, 0). A diagonal (1, 1, 0) with 2 blocks gives (1, 1, 0), because
            // each part is about 1.41.
            direction.Normalize();
            direction *= NumberOfBlocks;
            return new IntTriple(
                (int)direction.X,
                (int)direction.Y,
                (int)direction.Z
                );
        }

        IntTriple GetMatrixCellPositionFrom(IntTriple startPos, Vector3 movement)
        {
            return new IntTriple();
        }

        IntTriple GetMatrixCellPositionFrom(IntTriple startPos, Vector3 direction, int distanceBlocks)
        {
            startPos += DirectionInBlocks(direction, distanceBlocks);
            return new IntTriple();
        }

        IntTriple FindAlternativeMatrixCell_PullInFromOutsideBoundary(IntTriple invalidPos)
        {
            return new IntTriple();
        }

        bool IsMatrixCellPositionValid(IntTriple pos)
        {
            return (pos.A >= 0 && pos.A < matrixDimensions.A) &&
                (pos.B >= 0 && pos.B < matrixDimensions.B) &&
                (pos.C >= 0 && pos.C < matrixDimensions.C);
        }

        bool IsMatrixCellPositionValid(int A, int B, int C)
        {
            return (A >= 0 && A < matrixDimensions.A) &&
                (B >= 0 && B < matrixDimensions.B) &&
                (C >= 0 && C < matrixDimensions.C);
        }

        /// <summary>
        /// For some of you, this will be shocking; BlockWorld is the class that contains
        /// all the level of abstraction between the ORM and the rest of the game.
        /// This is set above all rendering functions so that if it is exchanged for
        /// some other abstraction type, the rest of the game does not need to change
        /// </summary>
        /// <param name="bwr">The renderer that receives the per-cube data</param>
        public void Hack_CopyDataToRenderer(BlockWorldRenderer bwr)
        {
            // Packs two texels per settled organism into bwr.PerCubePixelBuffer: the first holds
            // the cell's A, B and C in 10-bit channels, the second holds miscValue and heartBeat.
            // Rgba1010102 scales each 0..1 float to 0..1023, so dividing a coordinate by 1023
            // stores the integer itself, and coordinates up to 1023 fit. In-transit organisms are
            // left out, and the buffer must hold two texels per settled organism.
            int i = 0;
            for (int o = 0; o < MaximumNumberOfOrganisms; o++)
            {
                if (organisms[o].IsActiveAndNotInTransit)
                {
                    bwr.PerCubePixelBuffer[i]
                        = new Rgba1010102(
                        organisms[o].matrixPosition.A / 1023.0f,
                        organisms[o].matrixPosition.B / 1023.0f,
                        organisms[o].matrixPosition.C / 1023.0f,
                        0).PackedValue;
                    
                    
                    bwr.PerCubePixelBuffer[i + 1]
                        = new Rgba1010102(
                        organisms[o].miscValue,
                        organisms[o].heartBeat,
                        0,
                        0
                        ).PackedValue;
                    i += 2;
                }
            }

            // Each organism used two texels, so the count to draw is half of those written.
            // SetData then uploads the whole buffer, including the entries past that count.
            numberOfOrganismsTobeRendered = i / 2;
            bwr.numberOfCubesToRender = (i / 2);
            bwr.TextureForPerCubeData.SetData<uint>(bwr.PerCubePixelBuffer);
        }

        /// <summary>
        /// Writes the centres of settled organisms into the caller's array and stops filling it
        /// when it is full. numberOfOrganisms is set only when at least one centre is written, so
        /// the caller should zero it first.
        /// </summary>
        public void Debug_DrawMarkersForAllOrganisms(
            ref Vector3[] positionsOfOrgainsms, ref int numberOfOrganisms)
        {
            int maxNumberOfDebugEntities = positionsOfOrgainsms.Length;
            IntTriple matPos;
            Vector3 worldPos;

            int count = 0;
            for (int o = 0; o < MaximumNumberOfOrganisms; o++)
            {
                if (organisms[o].IsActiveAndNotInTransit && count < maxNumberOfDebugEntities)
                {
                    matPos = organisms[o].matrixPosition;
                    worldPos = WorldPositionFromMatrixCoordinates(matPos, BlockTopology.Centre);
                    
                    positionsOfOrgainsms[count].X = worldPos.X;
                    positionsOfOrgainsms[count].Y = worldPos.Y;
                    positionsOfOrgainsms[count].Z = worldPos.Z;
                    numberOfOrganisms = count + 1;
                    count++;
                }
            }
        }

        /// <summary>
        /// Draws the first mesh of model once per settled organism at its cell centre, up to 20000
        /// of them, setting effect.World before each draw.
        /// </summary>
        public void Debug_DrawMarkersForAllOrganisms(Model model, BasicEffect effect, Matrix scale)
        {
            const int maxNumberOfDebugEntities = 20000;
            IntTriple matPos;
            Vector3 worldPos;

            int count = 0;
            int drawn = 0;
            for (int o = 0; o < MaximumNumberOfOrganisms; o++)
            {
                if (organisms[o].IsActiveAndNotInTransit && drawn < maxNumberOfDebugEntities)
                {
                    matPos = organisms[o].matrixPosition;
                    worldPos = WorldPositionFromMatrixCoordinates(matPos, BlockTopology.Centre);
                    effect.World = scale *
                        Matrix.CreateTranslation(worldPos);
                    model.Meshes[0].Draw();
                    count = drawn + 1;
                    drawn++;
                }
            }
            count += 0;
        }

        /// <summary>
        /// Practical tests for the BlockWorld class.
        /// </summary>
        void DebugTestsBlockWorld()
        {
            DirectionInBlocks(new Vector3(-3.3f, 0, 0), 2);
            DirectionInBlocks(new Vector3(3.3f, 0, 0), 2);
            IntTriple p = MatrixCellPosition(1000000);
            IntTriple q = MatrixCellPosition(1280);
            MatrixCellIndex(p);
            MatrixCellIndex(q);
        }

        /// <summary>
        /// Seeds the world with the settings' starting counts at random cells, goodies first and
        /// then baddies, retrying whenever a random cell is taken. It calls AddOrganism directly,
        /// so allowances, caps and birth counters are bypassed. The loop ends only once every
        /// organism has found a free cell.
        /// </summary>
        public void DebugTest_CreateBlockWorldUsingGameplayTweakables()
        {
            ClearMatrixAndResetOrganisms();
            for (int j = 0; j < 2; j++)
            {

                int numberOfThisTypeOfOrganism;
                bool isBaddie;
                if (j == 0)
                {
                    numberOfThisTypeOfOrganism = GameWorld.GameplaySettings.StartingNumberOfGoodieBlocks;
                    isBaddie = false;
                }
                else
                {
                    numberOfThisTypeOfOrganism = GameWorld.GameplaySettings.StartingNumberOfBaddieBlocks;
                    isBaddie = true;
                }
                while (numberOfThisTypeOfOrganism > 0)
                {
                    BlockOrganism organism = BlockOrganism.GenerateOrganismRandomPosition(isBaddie, true);
                    if(!IsMatrixCellOccupiedOrTaken(organism.matrixPosition)){
                        AddOrganism(organism);
                        numberOfThisTypeOfOrganism--;
                    }
                }
            }
        }

        /// <summary>
        /// Seeds the world from the selected level. Each stored integer is a flat cell index
        /// decoded by MatrixCellPosition_JustForLevelLoad, with axes swapped when
        /// gdFlipOrientationInfo is positive. A random organism of the right type is made and its
        /// position is then replaced by that cell. Entries whose cell is already taken, or lies in
        /// the IsInvalidPositionTooCloseToSun region, are skipped rather than retried, so the world
        /// can hold fewer blocks than the level lists.
        /// </summary>
        public void CreateBlockWorldFromOrganonLevel()
        {
            OrganonLevel orgLevelToBeginWith = GetCurrentlySelectedLevel();
            ClearMatrixAndResetOrganisms();
            for (int j = 0; j < 2; j++)
            {
                bool isBaddie;
                int numberOfThisTypeOfOrganism;
                bool needsToFlipZAndYAxes = orgLevelToBeginWith.gdFlipOrientationInfo > 0 ? true : false;
                if (j == 0)
                {
                    numberOfThisTypeOfOrganism = orgLevelToBeginWith.goodiesBlocks.Length;
                    isBaddie = false;
                }
                else
                {
                    numberOfThisTypeOfOrganism = orgLevelToBeginWith.baddiesBlocks.Length;
                    isBaddie = true;
                }
                int numberOfBlocksInLevel = numberOfThisTypeOfOrganism;
                int count = 0;
                // count bounds the loop to the array length, so a skipped entry does not cause
                // another attempt.
                while (numberOfThisTypeOfOrganism > 0 && count < numberOfBlocksInLevel)
                {
                    BlockOrganism organism = BlockOrganism.GenerateOrganismRandomPosition(isBaddie, true);

                    if (j == 0)
                    {
                        organism.matrixPosition = MatrixCellPosition_JustForLevelLoad(orgLevelToBeginWith.goodiesBlocks[count], needsToFlipZAndYAxes);
                    }
                    else
                    {
                        organism.matrixPosition = MatrixCellPosition_JustForLevelLoad(orgLevelToBeginWith.baddiesBlocks[count], needsToFlipZAndYAxes);
                    }

                    if (!IsMatrixCellOccupiedOrTaken(organism.matrixPosition))
                    {
                        AddOrganism(organism);
                        numberOfThisTypeOfOrganism--;
                    }
                    count++;
                }
            }
        }

        public Dictionary<int, int> debug_isStillThereNew;
        public Dictionary<int, int> debug_isStillThereOld;
        void InitialiseDebugStuff()
        {
            debug_isStillThereNew = new Dictionary<int, int>();
            debug_isStillThereOld = new Dictionary<int, int>();
        }

        /// <summary>
        /// Validates that all the organisms are actually in a valid matrix position.
        /// </summary>
        public void DebugTest_ValidateBlockPositions()
        {
            // Breaks into an attached debugger when any pool entry, active or not, has a
            // coordinate outside 0..127.
            int numberOfOrgs = organisms.Length;
            for (int i = 0; i < numberOfOrgs; i++)
            {
                if ((organisms[i].matrixPosition.A > 127)
                    || (organisms[i].matrixPosition.A < 0)
                    || (organisms[i].matrixPosition.B > 127)
                    || (organisms[i].matrixPosition.B < 0)
                    || (organisms[i].matrixPosition.C > 127)
                    || (organisms[i].matrixPosition.C < 0))
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        LevelManagerAndORMReader.LevelManager levelManager;

        /// <summary>
        /// levelManager stays null until LoadLevels runs, so GetNumberOfLevelsLoaded,
        /// GetCurrentlySelectedLevel and LevelsAreLoaded must be called after it.
        /// </summary>
        public void InitialiseLevelLoaderStuff()
        {
            levelManager = null;
        }

        public int GetNumberOfLevelsLoaded()
        {
            return levelManager.GetNumberOfLevels();
        }

        /// <summary>
        /// Returns the number of levels loaded into the game's block world.
        /// </summary>
        /// <returns>the number of levels loaded</returns>
        public static int GetNumberOfLevels()
        {
            // Reaches the world through the game's global object, not through the static
            // blockworld field.
            int numberOfLevels = Game1.GameGlobal.World.blockWorld.GetNumberOfLevelsLoaded();
            return numberOfLevels;
        }

        internal OrganonLevel GetCurrentlySelectedLevel()
        {
            // Subtracting 1 turns the game state's level number into the index passed to
            // GetSelectedLevel, so level 1 becomes 0.
            int levelID = Game1.GameGlobal.GameState.GetLevelToPlay()-1;
            OrganonLevel orgLevelToBeginWith = levelManager.GetSelectedLevel(levelID);
            return orgLevelToBeginWith;
        }

        public bool LevelsAreLoaded()
        {
            return levelManager.LevelsAreLoaded();
        }

        public void LoadLevels(ContentManager content)
        {
            // Loads the level collection through the content pipeline under the asset name
            // LevelsMegaFile.
            levelManager = content.Load<LevelManager>("LevelsMegaFile");
        }

        #region Geometry tests  
        public static bool FloatEqualsZero(float val)
        {
            // Open interval: only values strictly between -0.0001 and 0.0001 count as zero.
            if (val < 0.0001f && val > -0.0001f) return true;
            return false;
        }

        /// <summary>
        /// Moves position along the normalised direction by distance. If the result leaves the unit
        /// cube, it slides back along the same line until each offending axis sits on 0 or 1,
        /// handling X, then Y, then Z, each on the point already adjusted. For example, position
        /// (0.9, 0.5, 0.5), direction (1, 1, 0) and distance 0.3 reach about (1.112, 0.712, 0.5); X
        /// overshoots by 0.112, and sliding back with y_per_x of 1 gives (1.0, 0.6, 0.5).
        /// </summary>
        Vector3 OrgNav_RestrictVectorToWorld(Vector3 position, Vector3 direction, float distance)
        {
            //normalise direction regardless, because we don't need to go faster than a certain speed
            direction.Normalize();

            Vector3 restrictedPosition = position + direction * distance;
            if ((restrictedPosition.X > 1.0f) || (restrictedPosition.X < 0))
            {
                // A direction nearly parallel to this face cannot be slid back along, so the final
                // clamp handles that axis instead.
                if (!FloatEqualsZero(direction.X))
                {
                    float y_per_x = direction.Y / direction.X;
                    float z_per_x = direction.Z / direction.X;

                    //use the restriction of this axis to set the limits of the others.
                    float dist = restrictedPosition.X > 1.0f ? 1.0f - restrictedPosition.X : -restrictedPosition.X;
                    restrictedPosition = new Vector3(
                        restrictedPosition.X + dist,
                        restrictedPosition.Y + y_per_x * dist,
                        restrictedPosition.Z + z_per_x * dist);
                }
            }
            if ((restrictedPosition.Y > 1.0f) || (restrictedPosition.Y < 0))
            {
                if (!FloatEqualsZero(direction.Y))
                {
                    float x_per_y = direction.X / direction.Y;
                    float z_per_y = direction.Z / direction.Y;

                    float dist = restrictedPosition.Y > 1.0f ? 1.0f - restrictedPosition.Y : -restrictedPosition.Y;
                    restrictedPosition = new Vector3(
                        restrictedPosition.X + x_per_y * dist,
                        restrictedPosition.Y + dist,
                        restrictedPosition.Z + z_per_y * dist);
                }
            }
            if ((restrictedPosition.Z > 1.0f) || (restrictedPosition.Z < 0))
            {
                if (!FloatEqualsZero(direction.Z))
                {
                    float x_per_z = direction.X / direction.Z;
                    float y_per_z = direction.Y / direction.Z;

                    float dist = restrictedPosition.Z > 1.0f ? 1.0f - restrictedPosition.Z : -restrictedPosition.Z;
                    restrictedPosition = new Vector3(
                        restrictedPosition.X + x_per_z * dist,
                        restrictedPosition.Y + y_per_z * dist,
                        restrictedPosition.Z + dist);
                }
            }
            //make sure that all three axes are within the range of 0 and 1;
            restrictedPosition = Vector3.Clamp(restrictedPosition, Vector3.Zero, Vector3.One);
            return restrictedPosition;
        }
        #endregion
    }
}
