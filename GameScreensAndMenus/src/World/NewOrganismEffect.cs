/*
 * Draws a short-lived effect at a child organism's new home. It shows a textured beam from the
 * mother's position to one corner of a small cube around the home, and the cube's twelve edges
 * growing outward from that corner. Instances come from a shared pool through the static dispenser
 * methods, and each taken instance must get Initialise, which clears inherited state, stores both
 * positions and the step count, and builds the edge list. Each Update advances a progress value
 * from 0 to 1 that DrawBox hands to every edge, and flags the effect for deletion once the step
 * count is passed. BoxCorners supplies the corner offsets that both the beam and the edges use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using QualeTor;


namespace GameScreensAndMenus.World
{
    public class NewOrganismEffect : Emitter
    {
        /// <summary>
        /// Counts completed Update calls since Initialise; it drives both the progress value and
        /// the beam's sliding coordinates.
        /// </summary>
        int emitterLife = 0;
        public bool active = false;

        Vector3 mothersPosition, childsNewHomePosition;
        int stepsToHomes;
        float speedOfMovement;
        int boxDrawingCounter;
        Vector3 boxNearCorner, boxFarCorner;
        public static Texture2D beamTexture1;
        public static Texture2D narrowBeamTexture1;
        float boxLength;


        /// <summary>
        /// One entry per cube edge, filled by InitiliseBoxDrawing and drawn in index order by
        /// DrawBox.
        /// </summary>
        OrganismBoxLine[] boxLines = new OrganismBoxLine[12];

        /// <summary>
        /// Progress through the transit: emitterLife divided by stepsToHomes, rising from 0 to 1 on
        /// the final update.
        /// </summary>
        float timeToArrival = 0.0f;

        

        public void Initialise(Vector3 mothersPos, Vector3 childsNewHome, int stepsInTransitBetween, float speedOfTransit)
        {
            // Pooled instances keep fields from earlier use, so the base state and lists are
            // cleared before anything is set.
            this.ResetToInitialStateClearLists();

            position = childsNewHome;
            emitterLife = 0;
            active = true;

            mothersPosition = mothersPos;
            childsNewHomePosition = childsNewHome;
            stepsToHomes = stepsInTransitBetween;
            speedOfMovement = speedOfTransit;

            boxDrawingCounter = 0;
            boxNearCorner = new Vector3();
            boxFarCorner = new Vector3();
            // This is 1/128, so half of it is 1/256, the same half-size BoxCorners uses; the near
            // and far corners below therefore span the same cube the edges are drawn on.
            boxLength = 0.0078125f;

            timeToArrival = 0.0f;

            // Must follow the assignment of childsNewHomePosition, since the edges are built
            // around it.
            InitiliseBoxDrawing();

        }

        static NewOrganismEffect()
        {
            // Runs once before the type is first used, giving the dispenser the factory and a
            // count of 200.
            ItemDispenser2<NewOrganismEffect>.InitiliseItemDispenser(CreateNewInstance, 200);
        }


        /// <summary>
        /// Private, so outside code gets instances only through the dispenser.
        /// </summary>
        NewOrganismEffect()
        {
        }


        public static NewOrganismEffect CreateNewInstance()
        {
            return new NewOrganismEffect();
        }

        static public NewOrganismEffect GetItemFromDispenser()
        {
            return ItemDispenser2<NewOrganismEffect>.DispenseItem();
        }

        public static void ReturnItemToDispenser(NewOrganismEffect emitter)
        {
            ItemDispenser2<NewOrganismEffect>.ReturnItem(emitter);
        }

        public override void ReturnEmitterToDispenser()
        {
            ReturnItemToDispenser(this);
        }

        public static int NumberFreeInDispenser()
        {
            return ItemDispenser2<NewOrganismEffect>.ReservesLeft;
        }

        /// <summary>
        /// Sets the static textures shared by every instance; this must run before any instance is
        /// drawn.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            beamTexture1 = contentManager.Load<Texture2D>("AIGame\\beam3");
            narrowBeamTexture1 = contentManager.Load<Texture2D>("AIGame\\beamNarrow");
        }



        public override bool IsPermanentType { get { return false; } }


        public override void Update()
        {
            GenericUpdateParticles();

            // Computed before the increment. With stepsToHomes = 3, successive updates give 0,
            // 1/3, 2/3 and 1, and the update that gives 1 also marks the effect for deletion
            // because emitterLife then becomes 4.
            timeToArrival = (float)emitterLife / stepsToHomes;



            emitterLife++;

            if (emitterLife > stepsToHomes)
            {
                SetToBeDeleted();
            }
        }

        public override void SendToRenderer(PrimitiveRenderer polygonRenderer)
        {
            // The beam is drawn first in its own batch, then the cube edges in a second batch.
            DrawBeam(polygonRenderer);
            DrawBox(polygonRenderer);
         }


        private void DrawBeam(PrimitiveRenderer polygonRenderer)
        {
            polygonRenderer.StartNewBatch(PrimitiveRendererType.Quadrilateral);
            polygonRenderer.CurrentPrimitiveBatch.IsTextured = true;
            polygonRenderer.CurrentPrimitiveBatch.texture2D = beamTexture1;
            polygonRenderer.CurrentPrimitiveBatch.SetStateAdditiveBlend();
            // Border addressing makes U coordinates outside 0 to 1 sample the border colour
            // instead of repeating the texture.
            polygonRenderer.CurrentPrimitiveBatch.SamplerState0AddressU = TextureAddressMode.Border;

            // Both offsets move the ends up and down by 0.001 on Y, giving a quad 0.002 tall at
            // each end.
            Vector3 nullifiyingLineUp = new Vector3(0, 0.001f, 0);

            Vector3 nullifyingBeamWidth = new Vector3(0, 0.001f, 0);

            {
            // Float division, so the pair of values passed below shifts by 0.05 per update; at
            // emitterLife 10 it runs from 0.5 to 1.5.
            float slideTime = emitterLife / 20.0f;

                
                float beamLife = 1.0f;  

                Vector4 beamColour = new Vector4(1.0f, 1.0f, 1.0f, beamLife);


                // The beam ends at the cube corner where the edge growth starts, not at the cube's
                // centre.
                Vector3 beamStartPos = childsNewHomePosition + BoxCorners.Get(BoxCornerEnum.NegNegNeg);

                polygonRenderer.AddPolygon(beamStartPos + nullifyingBeamWidth, mothersPosition + nullifiyingLineUp,
                                                beamStartPos - nullifyingBeamWidth, mothersPosition - nullifiyingLineUp,
                                                slideTime, slideTime + 1.0f, new Color(beamColour));

            }
            
        }

        #region CubeDrawing
        

        /// <summary>
        /// Splits the twelve edges into three timed waves over progress 0 to 1, so the cube appears
        /// to grow from one corner to the opposite one.
        /// </summary>
        private void InitiliseBoxDrawing()
        {
            Vector3 halfBoxVect = new Vector3(boxLength * 0.5f, boxLength * 0.5f, boxLength * 0.5f);

            boxFarCorner = childsNewHomePosition +halfBoxVect;
            boxNearCorner = childsNewHomePosition -halfBoxVect ;

            float t1 = 0.0f;
            float t2 = 0.33f;
            float t3 = 0.66f;
            float t4 = 1.0f;

            Vector3 boxCentre = childsNewHomePosition;

            // First wave, 0 to 0.33: the three edges leaving the NegNegNeg corner.
            boxLines[0] = new OrganismBoxLine(boxCentre + BoxCorners.Get( BoxCornerEnum.NegNegNeg), boxCentre + BoxCorners.Get(BoxCornerEnum.PosNegNeg), t1, t2, 0);
            boxLines[1] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.NegNegNeg), boxCentre + BoxCorners.Get(BoxCornerEnum.NegNegPos), t1, t2, 0);
            boxLines[2] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.NegNegNeg), boxCentre + BoxCorners.Get(BoxCornerEnum.NegPosNeg), t1, t2, 0);

            // Second wave, 0.33 to 0.66: the six edges that join the corners reached by the first
            // wave to the corners next to PosPosPos.
            boxLines[3] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.PosNegNeg), boxCentre + BoxCorners.Get(BoxCornerEnum.PosPosNeg), t2, t3, 0);
            boxLines[4] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.PosNegNeg), boxCentre + BoxCorners.Get(BoxCornerEnum.PosNegPos), t2, t3, 0);

            boxLines[5] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.NegNegPos), boxCentre + BoxCorners.Get(BoxCornerEnum.NegPosPos), t2, t3, 0);
            boxLines[6] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.NegNegPos), boxCentre + BoxCorners.Get(BoxCornerEnum.PosNegPos), t2, t3, 0);

            boxLines[7] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.NegPosNeg), boxCentre + BoxCorners.Get(BoxCornerEnum.PosPosNeg), t2, t3, 0);
            boxLines[8] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.NegPosNeg), boxCentre + BoxCorners.Get(BoxCornerEnum.NegPosPos), t2, t3, 0);

            // Last wave, 0.66 to 1: the three edges meeting at PosPosPos, which close the cube.
            boxLines[9] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.PosPosNeg), boxCentre + BoxCorners.Get(BoxCornerEnum.PosPosPos), t3, t4, 0);
            boxLines[10] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.PosNegPos), boxCentre + BoxCorners.Get(BoxCornerEnum.PosPosPos), t3, t4, 0);
            boxLines[11] = new OrganismBoxLine(boxCentre + BoxCorners.Get(BoxCornerEnum.NegPosPos), boxCentre + BoxCorners.Get(BoxCornerEnum.PosPosPos), t3, t4, 0);

        }

        private void DrawBox(PrimitiveRenderer polygonRenderer)
        {
            polygonRenderer.StartNewBatch(PrimitiveRendererType.ThickLine);
            polygonRenderer.CurrentPrimitiveBatch.IsTextured = true;
            polygonRenderer.CurrentPrimitiveBatch.texture2D = beamTexture1;
            polygonRenderer.CurrentPrimitiveBatch.SetStateAdditiveBlend();


            // Each edge decides from timeToArrival whether to draw and how far, so edges whose
            // wave has not started add nothing.
            for (int i = 0; i < 12; i++)
            {
                boxLines[i].DrawWithThickLinePolygon(polygonRenderer, timeToArrival);

            }

        }


        #endregion

    }

    /// <summary>
    /// One cube edge drawn partially, growing from startPos toward endPos as the progress value
    /// moves through its time window.
    /// </summary>
    internal struct OrganismBoxLine
    {

        float startTime, endTime;
        Vector3 startPos, endPos;
        Vector3 up;



        internal OrganismBoxLine(Vector3 start, Vector3 end, float starttime, float endtime, int enumDirection)
        {

            startTime = starttime;
            endTime = endtime;
            startPos = start;
            endPos = end;
            up = Vector3.Up;

        }


        internal void DrawWithLine(PrimitiveRenderer polygonRenderer, float time)
        {
            if (time < startTime) return;
            // Fraction of the window covered, held at 1 after endTime. For the window 0.33 to 0.66
            // at time 0.5 it is 0.17/0.33, about 0.52.
            float amount = time > endTime ? amount = 1.0f :  (time - startTime) / (endTime - startTime);

            // Linear interpolation, equivalent to Vector3.Lerp(startPos, endPos, amount).
            Vector3 end = new Vector3(startPos.X + (endPos.X - startPos.X) * amount
                                        , startPos.Y + (endPos.Y - startPos.Y) * amount
                                        , startPos.Z + (endPos.Z - startPos.Z) * amount);
            
            
            polygonRenderer.AddLine(ref startPos, ref end, Color.White);

            return;

        }


        internal void DrawWithThickLinePolygon(PrimitiveRenderer polygonRenderer, float time)
        {
            // Before its window starts, the edge draws nothing at all.
            if (time < startTime) return;
            float amount = time > endTime ? amount = 1.0f : (time - startTime) / (endTime - startTime);

            const float DrawAheadSpeedMultiplier = 1.9f;


            Vector3 end = new Vector3(startPos.X + (endPos.X - startPos.X) * amount
                                        , startPos.Y + (endPos.Y - startPos.Y) * amount
                                        , startPos.Z + (endPos.Z - startPos.Z) * amount);
             

            // The two values after the end points grow at 1.9 times the overall progress, not this
            // edge's own window; the next value, 0.0007, is the same for every edge.
            polygonRenderer.AddThickLine(ref startPos, ref end, (time * DrawAheadSpeedMultiplier), (time * DrawAheadSpeedMultiplier) + 1.0f, 0.0007f, Color.White);


            
            return;

        }



    }


    /// <summary>
    /// Eight offsets of ±1/256 on each axis, the corners of a cube 1/128 wide centred on the
    /// origin.
    /// </summary>
    internal static class BoxCorners
    {
        private static Vector3[] corners;

        static BoxCorners()
        {
            const float BoundingBoxSize =  1.0f / 256.0f;
                
            corners = new Vector3[8];

            // The array index bits encode the signs: 4 means positive X, 2 positive Y and 1
            // positive Z, so index 5 is (+, −, +).
            corners[0] = new Vector3(-BoundingBoxSize, -BoundingBoxSize, -BoundingBoxSize);
            corners[1] = new Vector3(-BoundingBoxSize, -BoundingBoxSize, BoundingBoxSize);
            corners[2] = new Vector3(-BoundingBoxSize, BoundingBoxSize, -BoundingBoxSize);
            corners[3] = new Vector3(-BoundingBoxSize, BoundingBoxSize, BoundingBoxSize);

            corners[4] = new Vector3(BoundingBoxSize, -BoundingBoxSize, -BoundingBoxSize);
            corners[5] = new Vector3(BoundingBoxSize, -BoundingBoxSize, BoundingBoxSize);
            corners[6] = new Vector3(BoundingBoxSize, BoundingBoxSize, -BoundingBoxSize);
            corners[7] = new Vector3(BoundingBoxSize, BoundingBoxSize, BoundingBoxSize);
        }

        internal static Vector3 Get(BoxCornerEnum i)
        {
            // The enum's integer value is used directly as the array index, so each BoxCornerEnum
            // value must equal the index of its matching corner and lie in 0 to 7.
            return corners[(int)i];
        }

    
    }
}
