/*
 * Draws an animated lightning effect: a main bolt built as a triangle strip between a start and an
 * end point, plus a fixed pool of branch bolts that fork from it toward hit positions. The
 * constructors set the endpoints and branch count. Init then fills a per-instance random table,
 * and CreateGeometry builds every strip. Each frame, Update re-jitters the main strip sideways,
 * records anchor points along it in m_vPositionsForSubBolts, and reshapes each visible branch to
 * start at its anchor. Display then draws branches, the main bolt's halo and its core.
 * SetHittedPosition hands in target points, which Redistribuate assigns to free branch slots,
 * while one static index shared by all instances walks through the random tables.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
    public class Lightning
    {
        /// <summary>
        /// Endpoints; the shape is computed in X and Y. Main-strip vertices take m_vStart.Z, except
        /// the last pair in Update, which takes m_vEnd.Z.
        /// </summary>
        protected Vector3 m_vStart = new Vector3();
        protected Vector3 m_vEnd = new Vector3();

        /// <summary>
        /// Number of vertex pairs in the main strip, so its geometry holds 2 * m_iStep vertices,
        /// and Update rewrites exactly that many.
        /// </summary>
        protected int m_iStep;
        /// <summary>
        /// Vertex pairs per branch strip, set to 12 by Init, so each branch holds 24 vertices.
        /// </summary>
        protected int m_iSubStep;
        /// <summary>
        /// Random ints filled once in Init; offsets are taken as entry % m_iWidth, so each lies in
        /// 0..m_iWidth-1 before shifting.
        /// </summary>
        protected int[] m_tRandomNumber;
        protected int m_iMaxRandom;
        /// <summary>
        /// Shared by every instance: each generated or updated vertex pair reads the entry at this
        /// index, then advances it, wrapping at m_iMaxRandom.
        /// </summary>
        public static int m_iIndice = 0;

        /// <summary>
        /// Size of the branch pool; CreateGeometry makes this many slots, and Redistribuate wraps
        /// its cursor at this count.
        /// </summary>
        protected int m_iMaxSubBolt;
        /// <summary>
        /// Jitter range and the modulus applied to table entries, so it must stay above zero.
        /// </summary>
        protected int m_iWidth;
        /// <summary>
        /// Each main-strip pair sits m_iBoltWidth either side of its jittered centre, so the strip
        /// is 2 * m_iBoltWidth units wide.
        /// </summary>
        protected int m_iBoltWidth;
        /// <summary>
        /// Half-width of branch strips, used the same way as m_iBoltWidth.
        /// </summary>
        protected int m_iSubBoltWidth;
        protected LightningInfo m_pMainBolt;
        protected List<LightningInfo> m_vLightInfo = new List<LightningInfo>();

        protected Geometry m_pBackgroundGeometry;

        /// <summary>
        /// Halo pass colour; Update overwrites its alpha each frame with a random flicker.
        /// </summary>
        protected Vector4 m_vColorMarkHalo;
        protected Vector4 m_vColorMark;
        /// <summary>
        /// End minus start in X and Y, shared by vertex placement, Recalculate and Redistribuate.
        /// </summary>
        protected Vector2 m_vDistance;
        /// <summary>
        /// Unit vector perpendicular to the bolt, along which every sideways offset is applied.
        /// </summary>
        protected Vector3 m_vAlongRandomVector;
        /// <summary>
        /// Added to every offset, shifting the whole strip sideways along m_vAlongRandomVector.
        /// </summary>
        protected int m_iCenterOffset;

        /// <summary>
        /// Core texture for branches and the main bolt's second pass; halo texture for its first
        /// pass; mask bound on unit 2 when the geometry is multitextured.
        /// </summary>
        protected Texture2D m_pTexture;
        protected Texture2D m_pHaloTexture;
        protected Texture2D m_pTextureMask;

        protected Scene m_Scene;

        /// <summary>
        /// Pending hit positions waiting for a free branch slot, and Redistribuate removes each one
        /// it assigns. SetHittedPosition stores the caller's list itself, so the removals show up
        /// in that list.
        /// </summary>
        protected List<Vector2> m_vPositions = new List<Vector2>();
        /// <summary>
        /// Rebuilt by every Update with one entry per main-strip step except the last, holding two
        /// inner points of that pair (X,Y and Z,W) where a branch is anchored.
        /// </summary>
        protected List<Vector4>	m_vPositionsForSubBolts = new List<Vector4>();
        /// <summary>
        /// Slot where the next search for a free branch begins; it persists between calls, so slots
        /// are filled round-robin.
        /// </summary>
        protected int m_iSubBoltIndex;
        /// <summary>
        /// Lifetime in seconds for each pending position, kept index-aligned with m_vPositions.
        /// </summary>
        protected List<float>	m_vTimeToLast = new List<float>();

        /// <summary>
        /// Per-strip state, used for the main bolt and for each branch slot.
        /// </summary>
        public class LightningInfo
        {
            public Geometry s_pGeometry;
            /// <summary>
            /// Segment direction angle plus a quarter turn; s_fDist holds the negated segment
            /// length.
            /// </summary>
            public float s_fAngle;
            /// <summary>
            /// Branch start on the straight start-end line; middle vertices are laid out from here
            /// along s_vDist.
            /// </summary>
            public Vector2 s_vPosition;
            public Vector2 s_vEnd;
            public Vector2 s_vDist;
            public float s_fDist;
            public bool s_bIsSub;
            /// <summary>
            /// Main-strip step whose entry in m_vPositionsForSubBolts anchors this branch's first
            /// vertex pair.
            /// </summary>
            public int s_iIndexOfParent;
            /// <summary>
            /// Display draws a branch only while this is positive: it is 0 at creation and 10..29
            /// once assigned.
            /// </summary>
            public int s_iTTL;
            public Vector3 s_vAlongRandomVector;
            /// <summary>
            /// Seconds after s_iBeginTime at which Update hides the branch; 0 means no expiry.
            /// </summary>
            public float s_fTimeToLast;
            public TimeManager s_iBeginTime;
            /// <summary>
            /// True while the slot holds an assigned branch; Redistribuate fills only slots where
            /// it is false.
            /// </summary>
            public bool s_bDisplay;
        }

        /// <summary>
        /// Builds a bolt from the origin to (1,1,0) with five branch slots.
        /// </summary>
        public Lightning(int iStep, Scene oScene)
        {
            this.m_iStep = iStep;
            m_Scene = oScene;

            this.m_vStart.X = 0.0f;
            this.m_vStart.Y = 0.0f;
            this.m_vStart.Z = 0.0f;
            this.m_vEnd.X = 1.0f;
            this.m_vEnd.Y = 1.0f;
            this.m_vEnd.Z = 0.0f;

            this.m_iMaxSubBolt = 5;

            // Init must come last, because CreateGeometry reads m_iStep, the endpoints and
            // m_iMaxSubBolt set above.
            this.Init();
        }

        public Lightning(int iStep, Vector3 vStart, Vector3 vEnd, Scene oScene)
        {
            m_iStep = iStep;
            this.m_vStart = vStart;
            this.m_vEnd = vEnd;
            m_Scene = oScene;

            this.m_iMaxSubBolt = 5;

            this.Init();
        }

        /// <summary>
        /// Like the previous constructor, but with iSpark branch slots instead of five.
        /// </summary>
        public Lightning(int iStep, int iSpark, Vector3 vStart, Vector3 vEnd, Scene oScene)
        {
            m_iStep = iStep;
            this.m_vStart = vStart;
            this.m_vEnd = vEnd;
            this.m_iMaxSubBolt = iSpark;
            m_Scene = oScene;

            this.Init();
            // Resets the round-robin cursor; it is already 0 on a new object.
            this.m_iSubBoltIndex = 0;
        }

        /// <summary>
        /// Also stores an initial pending-position list by reference; no branch is assigned here.
        /// </summary>
        public Lightning(int iStep, int iSpark, Vector3 vStart, Vector3 vEnd, Scene oScene, List<Vector2> vPositions)
        {
            m_iStep = iStep;
            this.m_vStart = vStart;
            this.m_vEnd = vEnd;
            this.m_iMaxSubBolt = iSpark;
            m_Scene = oScene;
            m_vPositions = vPositions;

            this.Init();
        }

        /// <summary>
        /// Releases all strip geometry; textures come from the scene's texture bank and are not
        /// released here.
        /// </summary>
        public void Dispose()
        {
            this.ClearGeometry();
        }

        /// <summary>
        /// Sets default widths and colour, fills the random table, then builds geometry; the widths
        /// must be set first because CreateGeometry uses them.
        /// </summary>
        protected void Init()
        {
            this.m_iWidth = 20;
            this.m_iBoltWidth = 6;
            this.m_iSubBoltWidth = 10;
            this.m_iCenterOffset = 0;
            this.m_iSubStep = 12;
            this.m_vColorMark = new Vector4(0.7f, 0.8f, 1.0f, 1.0f);

            this.m_iMaxRandom = 2056;
            // One generator fills the 2056 entries, and later jitter reads the table instead of
            // drawing new numbers per vertex.
            Random pRand = new Random();
            m_tRandomNumber = new int[this.m_iMaxRandom];
            for (int i = 0; i < this.m_iMaxRandom; ++i)
			{
				this.m_tRandomNumber[i] = pRand.Next();
			}

			this.m_pTexture = null;
			this.m_pHaloTexture = null;

            this.CreateGeometry();
        }

        /// <summary>
        /// Builds the branch pool and the main strip from the current fields, after disposing any
        /// previous ones. Pair i is centred at start + i/m_iStep of the distance, so the last pair
        /// lands one step short of the end until Update pins it to m_vEnd.
        /// </summary>
        protected void CreateGeometry()
        {
            this.m_vDistance = new Vector2();
            this.m_vDistance.X = this.m_vEnd.X - this.m_vStart.X;
            this.m_vDistance.Y = this.m_vEnd.Y - this.m_vStart.Y;

            float fAngle = (float)(Math.Atan2(this.m_vDistance.Y, this.m_vDistance.X) + (Math.PI / 2.0f));
            float fDist = -this.m_vDistance.Length();

            this.m_vAlongRandomVector = new Vector3();
            this.m_vAlongRandomVector.X = this.m_vDistance.X;
            this.m_vAlongRandomVector.Y = this.m_vDistance.Y;
            this.m_vAlongRandomVector.Z = 0.0f;
            // Crossing (dx, dy, 0) with (0, 0, -1) gives (-dy, dx, 0); for a bolt along +X this
            // points along +Y.
            this.m_vAlongRandomVector = this.m_vAlongRandomVector.Cross(new Vector3(0.0f, 0.0f, -1.0f)).Normalize();

            // Old strips are disposed before new ones are made, so repeated rebuilds do not keep
            // earlier geometry alive.
            this.ClearGeometry();
            // Branch slots are made at zero length and hidden; Redistribuate and Update give them
            // real positions later.
            for (int i = 0; i < this.m_iMaxSubBolt; ++i)
            {
                this.CreateSubGeometry(Vector2.Zero, Vector2.Zero);
            }

            Geometry pMainBolt = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);
            Vector3 vCoordinates = Vector3.Zero;
            Vector2 vUV = new Vector2(0, 1);
            // The second UV set maps world X and Y at 1/512 per unit, so the mask tiles every 512
            // units whatever the bolt's length.
            float factorTexture = 0.001953125f;// (1.0f/512.0f);

		    ushort iIndex1;
		    ushort iIndex2;

            for (int i = 0; i < this.m_iStep; ++i)
            {
                // Both vertices of a pair read the same table entry, so their offsets differ by
                // exactly 2 * m_iBoltWidth. Example with m_iWidth 20, m_iBoltWidth 6, offset 0 and
                // entry % 20 = 13: left is 13 - 6 - 10 = -3, right is 13 + 6 - 10 = 9.
                int iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
                iSeed += this.m_iCenterOffset-this.m_iBoltWidth -this.m_iWidth/2;
                vCoordinates.X = iSeed * this.m_vAlongRandomVector.X;
                vCoordinates.X += this.m_vStart.X + i * (this.m_vDistance.X / this.m_iStep);
                vCoordinates.Y = this.m_vStart.Y + i * (this.m_vDistance.Y / this.m_iStep);
                vCoordinates.Y += iSeed * this.m_vAlongRandomVector.Y;
                vCoordinates.Z = this.m_vStart.Z;

                // U is 0 on the left edge and 1 on the right. V on each edge alternates between 0
                // and 1 from pair to pair, with the two edges always opposite.
                VertexEntry pVertexEntry = new VertexEntry(vCoordinates, new Vector2(0, vUV.X));
                pVertexEntry.UV2 = new Vector2(vCoordinates.X * factorTexture, vCoordinates.Y * factorTexture);
                iIndex1 = pMainBolt.AddVertex(pVertexEntry);

                iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
                iSeed += this.m_iBoltWidth + this.m_iCenterOffset;
                iSeed -= this.m_iWidth/2;
                vCoordinates.X = iSeed * this.m_vAlongRandomVector.X;
                vCoordinates.X += this.m_vStart.X + i * (this.m_vDistance.X / this.m_iStep);
                vCoordinates.Y = this.m_vStart.Y + i * (this.m_vDistance.Y / this.m_iStep);
                vCoordinates.Y += iSeed * this.m_vAlongRandomVector.Y;
                vCoordinates.Z = this.m_vStart.Z;

                pVertexEntry = new VertexEntry(vCoordinates, new Vector2(1, vUV.Y));
                pVertexEntry.UV2 = new Vector2(vCoordinates.X * factorTexture, vCoordinates.Y * factorTexture);
                iIndex2 = pMainBolt.AddVertex(pVertexEntry);

                pMainBolt.AddTriangleStripIndice(iIndex1);
                pMainBolt.AddTriangleStripIndice(iIndex2);

                if (vUV.X == 0)
                    vUV.X = 1;
                else
                    vUV.X = 0;

                if (vUV.Y == 0)
                    vUV.Y = 1;
                else
                    vUV.Y = 0;

                // The shared index advances once per pair, wrapping to 0 at the table size.
                Lightning.m_iIndice++;
                if (Lightning.m_iIndice >= this.m_iMaxRandom)
                    Lightning.m_iIndice = 0;

            }

            // Called once all pairs are added; Update calls it again after each rewrite.
            pMainBolt.UpdatePtr();

            LightningInfo pInfo = new LightningInfo();
            pInfo.s_fAngle = fAngle;
            pInfo.s_pGeometry = pMainBolt;
            pInfo.s_fDist = fDist;
            pInfo.s_vPosition = new Vector2(this.m_vStart.X, this.m_vStart.Y);

            pInfo.s_bIsSub = false;
            // Marks the main strip as live; Display does not check TTL for the main bolt.
            pInfo.s_iTTL = 1;
            
            m_pMainBolt = pInfo;
        }

        /// <summary>
        /// Adds one hidden branch slot whose strip has m_iSubStep pairs laid from vBegin to vEnd.
        /// The jitter is 2 * m_iSubBoltWidth wide, and the stored distance, angle and perpendicular
        /// describe that segment.
        /// </summary>
        protected void CreateSubGeometry(Vector2 vBegin, Vector2 vEnd)
        {
            Vector2 vDistance;
            vDistance = new Vector2();
            vDistance.X = vEnd.X - vBegin.X;
            vDistance.Y = vEnd.Y - vBegin.Y;

            float fAngle = (float)(Math.Atan2(vDistance.Y, vDistance.X) + (Math.PI / 2.0d));
            float fDist = -vDistance.Length();

            LightningInfo pInfo = new LightningInfo();
            pInfo.s_vAlongRandomVector.X = vDistance.X;
            pInfo.s_vAlongRandomVector.Y = vDistance.Y;
            pInfo.s_vAlongRandomVector.Z = 0.0f;
            pInfo.s_vAlongRandomVector = pInfo.s_vAlongRandomVector.Cross(new Vector3(0.0f, 0.0f, -1.0f)).Normalize();

            Geometry pGeometry = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);
            Vector4 vPosition = Vector4.Zero;
            Vector2 vUV = new Vector2(0, 1);
            for (int i = 0; i < this.m_iSubStep; ++i)
            {
                // Same pair layout as the main strip, with m_iSubBoltWidth as the half-width.
                int iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
                iSeed += this.m_iCenterOffset - this.m_iSubBoltWidth -this.m_iWidth/2;
                vPosition.X = iSeed * pInfo.s_vAlongRandomVector.X;
                vPosition.X += vBegin.X + i * (vDistance.X / this.m_iSubStep);
                vPosition.Y = vBegin.Y + i * (vDistance.Y / this.m_iSubStep);
                vPosition.Y += iSeed * pInfo.s_vAlongRandomVector.Y;

                ushort iIndex1 = pGeometry.AddVertex(new VertexEntry(new Vector3(vPosition.X,vPosition.Y,vPosition.Z), new Vector2(0, vUV.X)));

                iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
                iSeed += this.m_iSubBoltWidth + this.m_iCenterOffset;
                iSeed -= this.m_iWidth/2;
                vPosition.X = iSeed * pInfo.s_vAlongRandomVector.X;
                vPosition.X += vBegin.X + i * (vDistance.X / this.m_iSubStep);
                vPosition.Y = vBegin.Y + i * (vDistance.Y / this.m_iSubStep);
                vPosition.Y += iSeed * pInfo.s_vAlongRandomVector.Y;

                ushort iIndex2 = pGeometry.AddVertex(new VertexEntry(new Vector3(vPosition.X, vPosition.Y, vPosition.Z), new Vector2(1, vUV.Y)));

                pGeometry.AddTriangleStripIndice(iIndex1);
                pGeometry.AddTriangleStripIndice(iIndex2);

                Lightning.m_iIndice++;
                if (Lightning.m_iIndice >= this.m_iMaxRandom)
                    Lightning.m_iIndice = 0;

                if (vUV.X == 0)
                    vUV.X = 1;
                else
                    vUV.X = 0;

                if (vUV.Y == 0)
                    vUV.Y = 1;
                else
                    vUV.Y = 0;
            }

            pGeometry.UpdatePtr();
            pInfo.s_fAngle = fAngle;
            pInfo.s_pGeometry = pGeometry;
            pInfo.s_vPosition = vBegin;
            pInfo.s_fDist = fDist;
            pInfo.s_vDist = vDistance;
            pInfo.s_bIsSub = true;
            // The slot starts hidden with zero TTL and no target, so Display and Update both skip
            // it until Redistribuate fills it.
            pInfo.s_iIndexOfParent = 0;
            pInfo.s_iTTL = 0;
            pInfo.s_vEnd = new Vector2(0,0);
            pInfo.s_fTimeToLast = 0.0f;

            pInfo.s_bDisplay = false;

            this.m_vLightInfo.Add(pInfo);
        }

        public int GetStep()
        {
            return this.m_iStep;
        }

        /// <summary>
        /// A rebuild replaces every strip, branch slots included, so all branches go back to
        /// hidden. The multitexture flag is read first and reapplied to the new strips.
        /// </summary>
        public void SetStep(int iValue)
        {
            bool bMultitextured = this.m_pMainBolt != null && this.m_pMainBolt.s_pGeometry.Multitextured;
            this.m_iStep = iValue;
            this.CreateGeometry();
            if (bMultitextured)
            {
                this.m_pMainBolt.s_pGeometry.Multitextured = true;
                foreach (LightningInfo pInfo in this.m_vLightInfo)
                {
                    if (pInfo.s_pGeometry != null)
                        pInfo.s_pGeometry.Multitextured = true;
                }
            }
        }

        public int GetWidth()
        {
            return this.m_iWidth;
        }

        /// <summary>
        /// Takes effect on the next Update, which recomputes every vertex from this width; no
        /// rebuild happens.
        /// </summary>
        public void SetWidth(int iValue)
        {
            this.m_iWidth = iValue;
        }

        /// <summary>
        /// Like SetWidth, applied on the next Update without rebuilding.
        /// </summary>
        public void SetCenterOffSet(int iValue)
        {
            this.m_iCenterOffset = iValue;
        }

        public int GetBoltWidth()
        {
            return this.m_iBoltWidth;
        }

        /// <summary>
        /// Like SetWidth, applied on the next Update without rebuilding.
        /// </summary>
        public void SetBoltWidth(int iValue)
        {
            this.m_iBoltWidth = iValue;
        }

        public Vector3 GetStart()
        {
            return this.m_vStart;
        }

        /// <summary>
        /// Moves the start and refreshes the derived values; vertices follow on the next Update.
        /// </summary>
        public void SetStart(Vector3 vValue)
        {
            this.m_vStart = vValue;
            this.Recalculate();
        }

        /// <summary>
        /// Sets both endpoints, then refreshes the derived values once.
        /// </summary>
        public void SetEdges(Vector3 vStart, Vector3 vEnd)
        {
            this.m_vEnd = vEnd;
            this.m_vStart = vStart;
            this.Recalculate();
        }

        public Vector3 GetEnd()
        {
            return this.m_vEnd;
        }

        public void SetColor(Vector4 vValue)
        {
            this.m_vColorMark = vValue;
        }

        public void SetHaloColor(Vector4 vValue)
        {
            this.m_vColorMarkHalo = vValue;
        }

        /// <summary>
        /// Moves the end and refreshes the derived values; vertices follow on the next Update.
        /// </summary>
        public void SetEnd(Vector3 vValue)
        {
            this.m_vEnd = vValue;
            this.Recalculate();
        }

        /// <summary>
        /// Loads the mask and flags every current strip as multitextured, which makes Display bind
        /// halo and mask on separate units for the main bolt's halo pass. The flag lives on the
        /// geometry, so SetStep carries it over when it rebuilds.
        /// </summary>
        public void SetMaskTextureName(string sName)
        {
            this.m_pTextureMask = m_Scene.GetTextureBank().GetTexture(new ResourceInfo(sName), PixelFormat.Rgba5551);
            if (this.m_pMainBolt != null)
            {
                this.m_pMainBolt.s_pGeometry.Multitextured = true;
            }
            foreach (LightningInfo pInfo in this.m_vLightInfo)
            {
                if (pInfo.s_pGeometry != null)
                {
                    pInfo.s_pGeometry.Multitextured = true;
                }
            }
        }

        /// <summary>
        /// Texture for branches and the main bolt's core pass.
        /// </summary>
        public void SetTextureName(string sName)
        {
            this.m_pTexture = m_Scene.GetTextureBank().GetTexture(new ResourceInfo(sName), PixelFormat.Rgba4444);
        }

        public void SetHaloTextureName(string sName)
        {
            this.m_pHaloTexture = m_Scene.GetTextureBank().GetTexture(new ResourceInfo(sName), PixelFormat.Rgba4444);
        }

        /// <summary>
        /// Refreshes the distance, the perpendicular and the main bolt's angle, length and start
        /// without moving any vertex. Branch segments keep their old start and direction; only
        /// their anchored first pair follows the main strip on the next Update.
        /// </summary>
        protected void Recalculate()
        {
            this.m_vDistance.X = this.m_vEnd.X - this.m_vStart.X;
            this.m_vDistance.Y = this.m_vEnd.Y - this.m_vStart.Y;

            this.m_vAlongRandomVector.X = this.m_vDistance.X;
            this.m_vAlongRandomVector.Y = this.m_vDistance.Y;
            this.m_vAlongRandomVector.Z = 0.0f;
            this.m_vAlongRandomVector = this.m_vAlongRandomVector.Cross(new Vector3(0.0f, 0.0f, -1.0f)).Normalize();

            float fAngle = (float)(Math.Atan2(this.m_vDistance.Y, this.m_vDistance.X) + (Math.PI / 2.0d));
            float fDist = -this.m_vDistance.Length();

            if (this.m_pMainBolt != null)
            {
                this.m_pMainBolt.s_fAngle = fAngle;
                this.m_pMainBolt.s_fDist = fDist;
                this.m_pMainBolt.s_vPosition = new Vector2(this.m_vStart.X, this.m_vStart.Y);
            }
        }

        /// <summary>
        /// Assigns pending hit positions to hidden branch slots. Starting at m_iSubBoltIndex, it
        /// walks the slots, wrapping past m_iMaxSubBolt to 0, until it returns to the starting slot
        /// or no positions remain. Each hidden slot takes one randomly chosen position, which is
        /// removed together with its lifetime, and positions left over when every slot is busy stay
        /// pending.
        /// </summary>
        protected void Redistribuate()
        {
            int index = this.m_iSubBoltIndex;
		    if (this.m_vPositions.Count != 0) 
            {
		    	do 
                {
		    		if (this.m_iSubBoltIndex >= this.m_iMaxSubBolt) 
                    {
		    			this.m_iSubBoltIndex = 0;
		    		}
		    		else if ((this.m_vLightInfo[this.m_iSubBoltIndex]).s_bDisplay != false) 
                    {
		    			++this.m_iSubBoltIndex;
		    		}
		    		else 
                    {
		    			Random pRand = new Random();
		    			// Picks the fork step between two thirds of the way along and about eleven
		    			// twelfths. With m_iStep 20, Next() % 5 + 13 gives 13..17. For any m_iStep
		    			// of at least 4, it stays below m_iStep - 1, so it indexes
		    			// m_vPositionsForSubBolts. A smaller m_iStep makes the modulus zero and
		    			// throws.
		    			int iSeed = pRand.Next() %(this.m_iStep / 4) + 2*this.m_iStep/3;

		    			int idPosition;
		    			if (this.m_vPositions.Count == 1) 
                        {
		    				idPosition = 0;
		    			}
		    			else 
                        {
		    				idPosition = pRand.Next() % this.m_vPositions.Count;
		    			}

		    			Vector2 vPos = new Vector2();
		    			// The branch start lies on the straight start-end line at that step;
		    			// Update still pins the first pair to the jittered anchor.
		    			vPos.X = this.m_vStart.X + iSeed * (this.m_vDistance.X / this.m_iStep);
		    			vPos.Y = this.m_vStart.Y + iSeed * (this.m_vDistance.Y / this.m_iStep);

		    			Vector2 vDist;
		    			vDist.X = this.m_vPositions[idPosition].X - vPos.X;
		    			vDist.Y = this.m_vPositions[idPosition].Y - vPos.Y;

		    			float fAngle = (float)(Math.Atan2(vDist.Y, vDist.X) + (Math.PI / 2.0d));
		    			float fDist = -vDist.Length();

		    			LightningInfo pInfo = this.m_vLightInfo[this.m_iSubBoltIndex];
		    			pInfo.s_vAlongRandomVector.X = vDist.X;
		    			pInfo.s_vAlongRandomVector.Y = vDist.Y;
		    			pInfo.s_vAlongRandomVector.Z = 0.0f;
		    			pInfo.s_vAlongRandomVector = this.m_vLightInfo[this.m_iSubBoltIndex].s_vAlongRandomVector.Cross(new Vector3(0.0f, 0.0f, -1.0f)).Normalize();

		    			pInfo.s_vPosition = vPos;
		    			pInfo.s_fAngle = fAngle;
		    			pInfo.s_fDist = fDist;
		    			pInfo.s_vDist = vDist;
		    			pInfo.s_vEnd = this.m_vPositions[idPosition];
		    			pInfo.s_iIndexOfParent = iSeed;
		    			// A TTL of 10..29 makes the branch drawable; Display checks only that it
		    			// is positive.
		    			pInfo.s_iTTL = (pRand.Next() % 20 + 10);
		    			pInfo.s_iBeginTime = new TimeManager();
		    			// Needs m_vTimeToLast index-aligned with m_vPositions, which is why both
		    			// lists are removed from at the same index below.
		    			pInfo.s_fTimeToLast = this.m_vTimeToLast[idPosition];
		    			pInfo.s_bDisplay = true;

		    			this.m_vPositions.RemoveAt(idPosition);
		    			this.m_vTimeToLast.RemoveAt(idPosition);

		    			++this.m_iSubBoltIndex;
		    		}

		    	} while ((this.m_iSubBoltIndex != index) && (this.m_vPositions.Count != 0));
		    }
        }

        /// <summary>
        /// Replaces the pending positions with vVector, held by reference, copies vTimeToLast, then
        /// assigns as many positions as there are free slots. vTimeToLast needs at least as many
        /// entries as vVector.
        /// </summary>
        protected void SetHittedPosition(List<Vector2> vVector, List<float> vTimeToLast)
        {
            m_vTimeToLast.Clear();
            this.m_vPositions = vVector;
            foreach (float d in vTimeToLast)
            {
                this.m_vTimeToLast.Add(d);
            }
            this.Redistribuate();
        }

        /// <summary>
        /// Disposes and drops every strip, leaving the slot list empty and m_pMainBolt null, so
        /// Display draws nothing until CreateGeometry runs again.
        /// </summary>
        protected void ClearGeometry()
        {
            foreach (LightningInfo pInfo in this.m_vLightInfo)
            {
                if (pInfo.s_pGeometry != null)
                    pInfo.s_pGeometry.Dispose();
            }
            this.m_vLightInfo.Clear();
            if (this.m_pMainBolt != null && this.m_pMainBolt.s_pGeometry != null)
            {
                this.m_pMainBolt.s_pGeometry.Dispose();
            }
            this.m_pMainBolt = null;
        }

        /// <summary>
        /// Draws visible branches in the core colour and texture, then draws the main strip twice.
        /// The first pass uses the flickering halo colour and halo texture, plus the mask on unit 2
        /// when multitextured. The second pass draws the core texture and colour on top. The colour
        /// is reset to white at the end.
        /// </summary>
        public virtual void Display()
        {
            AppMain.application.Graphic.SetCurrentColor(this.m_vColorMark);
            foreach (LightningInfo pInfo in this.m_vLightInfo)
            {
                if (pInfo.s_iTTL > 0 && pInfo.s_bDisplay == true)
                {
                    AppMain.application.Graphic.SetActiveTexture(this.m_pTexture);
                    pInfo.s_pGeometry.Display();
                }
            }

            AppMain.application.Graphic.SetCurrentColor(this.m_vColorMarkHalo);

            if (this.m_pMainBolt != null)
            {
                if (this.m_pMainBolt.s_pGeometry.Multitextured == true)
                {
                    AppMain.application.Graphic.SetActiveTextureUnit(1);
                    AppMain.application.Graphic.SetActiveTexture(this.m_pHaloTexture);
                    AppMain.application.Graphic.SetActiveTextureUnit(2);
                    AppMain.application.Graphic.SetActiveTexture(this.m_pTextureMask);
                }
                else
                {
                    AppMain.application.Graphic.SetActiveTexture(this.m_pHaloTexture);
                }

                this.m_pMainBolt.s_pGeometry.Display();

                // Selects unit 1 again before binding the core texture, so the core pass replaces
                // the halo texture on that unit.
                if (this.m_pMainBolt.s_pGeometry.Multitextured == true)
                {
                    AppMain.application.Graphic.SetActiveTextureUnit(1);
                }

                AppMain.application.Graphic.SetActiveTexture(this.m_pTexture);
                AppMain.application.Graphic.SetCurrentColor(m_vColorMark);
                this.m_pMainBolt.s_pGeometry.Display();
            }

            AppMain.application.Graphic.SetCurrentColor(Vector4.One);
        }

        /// <summary>
        /// Animates one frame: flickers the halo alpha, re-jitters every main-strip pair and
        /// records anchor points, then reshapes each visible branch or hides it once its lifetime
        /// passes. The main strip must be handled first because the branches read
        /// m_vPositionsForSubBolts, which is filled in this same call.
        /// </summary>
        public virtual void Update()		
        {
            Random pRand = new Random();
            // Alpha becomes 0.2 plus a value in 0..0.999; for example, 537 gives 0.737.
            float factor = pRand.Next(0, 1000);
            factor /= 1000.0f;
            this.m_vColorMarkHalo.W = factor + 0.2f;
            this.m_vPositionsForSubBolts.Clear();

            if (this.m_pMainBolt != null)
            {
                int iIndex = 0;
                // Pairs are read in CreateGeometry's order, left vertex then right.
                List<VertexEntry> tmp = this.m_pMainBolt.s_pGeometry.GetVertexEntries();

		        for (int i = 0; i < this.m_iStep - 1; ++i)
                {
                    Vector4 vCoords = new Vector4();

                    VertexEntry pVertexEntry = tmp[iIndex];
                    ++iIndex;
                    Vector3 vCoordinates = new Vector3();

                    vCoordinates.X = this.m_vStart.X + i * (this.m_vDistance.X / this.m_iStep);
                    vCoordinates.Z = this.m_vStart.Z;
                    vCoords.X = vCoordinates.X;
                    int iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
                    // Same left offset as in CreateGeometry: entry % m_iWidth - m_iBoltWidth +
                    // m_iCenterOffset - m_iWidth / 2.
                    iSeed -= this.m_iBoltWidth - this.m_iCenterOffset + this.m_iWidth / 2;
                    // Anchor points sit m_iBoltWidth / 2 inside each edge. With the earlier
                    // example (left -3, right 9, m_iBoltWidth 6), the anchors are at offsets 0 and
                    // 6, so a branch starts 6 units wide.
                    int iSeed2 = iSeed + this.m_iBoltWidth / 2;
                    vCoordinates.X += iSeed * this.m_vAlongRandomVector.X;

                    vCoords.X +=  iSeed2* this.m_vAlongRandomVector.X;
            		
                    vCoordinates.Y = this.m_vStart.Y + i * (this.m_vDistance.Y / this.m_iStep);
                    vCoords.Y = vCoordinates.Y;
                    vCoordinates.Y += iSeed * this.m_vAlongRandomVector.Y;
                    vCoords.Y +=  iSeed2* this.m_vAlongRandomVector.Y;

                    pVertexEntry.Coord = vCoordinates;

                    pVertexEntry = tmp[iIndex];

                    ++iIndex;
            		
                    vCoordinates = new Vector3();
                    vCoordinates.X = this.m_vStart.X + i * (this.m_vDistance.X / this.m_iStep);

                    vCoordinates.Z = this.m_vStart.Z;
                    // Z and W hold the second anchor point, so one Vector4 carries both.
                    vCoords.Z = vCoordinates.X;
                    iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
                    iSeed += this.m_iBoltWidth + this.m_iCenterOffset-this.m_iWidth/2;
                    int iSeed1 = iSeed - this.m_iBoltWidth / 2;
                    vCoordinates.X += iSeed * this.m_vAlongRandomVector.X;
                    vCoords.Z +=  iSeed1* this.m_vAlongRandomVector.X;

                    vCoordinates.Y = this.m_vStart.Y + i * (this.m_vDistance.Y / this.m_iStep);
                    vCoords.W = vCoordinates.Y;
                    vCoordinates.Y += iSeed * this.m_vAlongRandomVector.Y;
                    vCoords.W +=  iSeed1* this.m_vAlongRandomVector.Y;

                    pVertexEntry.Coord = vCoordinates;

                    this.m_vPositionsForSubBolts.Add(vCoords);
                    ++Lightning.m_iIndice;
                    if (Lightning.m_iIndice >= this.m_iMaxRandom)
                        Lightning.m_iIndice = 0;
                }

                // The final pair is pinned to m_vEnd and shifted only along X, not along the
                // perpendicular. With m_iWidth 20 and m_iBoltWidth 6, its vertices sit at end.X +
                // 4 and end.X + 16.
                VertexEntry pVertexEntry2 = tmp[iIndex];
                ++iIndex;
                Vector3 vCoordinates2 = new Vector3();

                vCoordinates2.X = this.m_vEnd.X + this.m_iWidth / 2 - this.m_iBoltWidth;
                vCoordinates2.Y = this.m_vEnd.Y;
                vCoordinates2.Z = this.m_vEnd.Z;

                pVertexEntry2.Coord = vCoordinates2;

                pVertexEntry2 = tmp[iIndex];
                ++iIndex;
                vCoordinates2 = new Vector3();

                vCoordinates2.X = this.m_vEnd.X + this.m_iWidth / 2 + this.m_iBoltWidth;
                vCoordinates2.Y = this.m_vEnd.Y;
                vCoordinates2.Z = this.m_vEnd.Z;

                pVertexEntry2.Coord = vCoordinates2;

                
                // The index advances once more for the end pair, so each Update consumes m_iStep
                // table entries for the main strip.
                ++Lightning.m_iIndice;
                if (Lightning.m_iIndice >= this.m_iMaxRandom)
                    Lightning.m_iIndice = 0;


                this.m_pMainBolt.s_pGeometry.UpdatePtr();
            }

            if (this.m_vLightInfo.Count != 0)
            {
            	foreach(LightningInfo pInfo in this.m_vLightInfo) {	
            		if (pInfo.s_bDisplay == false)
            			continue;

            		float fTime = pInfo.s_iBeginTime.GetTimeElapsedInSeconds();
            		// A zero lifetime never expires here. Otherwise the branch is hidden once the
            		// elapsed seconds exceed it, freeing its slot for Redistribuate.
            		if ((pInfo.s_fTimeToLast != 0) && (fTime > pInfo.s_fTimeToLast)) 
            		{
            			pInfo.s_bDisplay = false;
            			continue;
            		}
            	
            		int iSeed;
            		int iIndex = 0;
            		List<VertexEntry> tmp = pInfo.s_pGeometry.GetVertexEntries();
		
            		// The first pair is pinned to its parent step's two anchor points recorded
            		// above, so the branch stays attached as the main strip jitters.
            		VertexEntry pVertexEntry0 = tmp[iIndex];
            		++iIndex;
            		pVertexEntry0.Coord = new Vector3(this.m_vPositionsForSubBolts[pInfo.s_iIndexOfParent].X, this.m_vPositionsForSubBolts[pInfo.s_iIndexOfParent].Y, 0.0f);
            		pVertexEntry0 = tmp[iIndex];
            		++iIndex;
            		pVertexEntry0.Coord = new Vector3(this.m_vPositionsForSubBolts[pInfo.s_iIndexOfParent].Z, this.m_vPositionsForSubBolts[pInfo.s_iIndexOfParent].W, 0.0f);
		
            		// Middle pairs 1..m_iSubStep-2 are re-jittered along the branch segment, one
            		// table entry per pair.
            		for (int i = 1; i < this.m_iSubStep-1; ++i) 
            		{
            			pVertexEntry0 = tmp[iIndex];
            			++iIndex;
			
            			Vector3 vCoordinates0 = new Vector3();
            			iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
            			iSeed += this.m_iCenterOffset - this.m_iSubBoltWidth -this.m_iWidth/2;
            			vCoordinates0.X = iSeed * pInfo.s_vAlongRandomVector.X;
            			vCoordinates0.X += (pInfo.s_vPosition.X + i * (pInfo.s_vDist.X / this.m_iSubStep));
            			vCoordinates0.Y = pInfo.s_vPosition.Y + i * (pInfo.s_vDist.Y / this.m_iSubStep);
            			vCoordinates0.Y += iSeed * pInfo.s_vAlongRandomVector.Y;
            			pVertexEntry0.Coord = vCoordinates0;
            			pVertexEntry0 = tmp[iIndex];
            			++iIndex;
            			vCoordinates0 = new Vector3();
            			iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
            			iSeed += this.m_iSubBoltWidth + this.m_iCenterOffset;
            			iSeed -= this.m_iWidth/2;
            			vCoordinates0.X = iSeed * pInfo.s_vAlongRandomVector.X;
            			vCoordinates0.X += (pInfo.s_vPosition.X + i * (pInfo.s_vDist.X / this.m_iSubStep));
            			vCoordinates0.Y = pInfo.s_vPosition.Y + i * (pInfo.s_vDist.Y / this.m_iSubStep);
            			vCoordinates0.Y += iSeed * pInfo.s_vAlongRandomVector.Y;
            			pVertexEntry0.Coord = vCoordinates0;
			
            			++Lightning.m_iIndice;
            			if (Lightning.m_iIndice >= this.m_iMaxRandom)
            				Lightning.m_iIndice = 0;
            		}
            	
            		// In the last pair, both vertices read the same entry with no width term, so
            		// they coincide at the hit position plus jitter and the strip narrows to a
            		// point.
            		pVertexEntry0 = tmp[iIndex];
            		++iIndex;
            		Vector3 vCoordinates1 = new Vector3();
            		Vector2 vUV = new Vector2();
            		iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
            		iSeed += this.m_iCenterOffset-this.m_iWidth/2;
            		vCoordinates1.X = iSeed * pInfo.s_vAlongRandomVector.X;
            		vCoordinates1.X += (pInfo.s_vPosition.X + pInfo.s_vDist.X);
            		vCoordinates1.Y = pInfo.s_vPosition.Y + pInfo.s_vDist.Y;
            		vCoordinates1.Y += iSeed * pInfo.s_vAlongRandomVector.Y;
            		// A U of 0.5 centres the texture at the tip, and V is kept.
            		vUV.X = 0.5f;
            		vUV.Y = pVertexEntry0.UV.Y;
            		pVertexEntry0.Coord = vCoordinates1;
            		pVertexEntry0.UV = vUV;

            		pVertexEntry0 = tmp[iIndex];
            		++iIndex;
            		vCoordinates1 = new Vector3();
            		iSeed = this.m_tRandomNumber[Lightning.m_iIndice] % this.m_iWidth;
            		iSeed += this.m_iCenterOffset;
            		iSeed -= this.m_iWidth/2;
            		vCoordinates1.X = iSeed * pInfo.s_vAlongRandomVector.X;
            		vCoordinates1.X += (pInfo.s_vPosition.X + pInfo.s_vDist.X);
            		vCoordinates1.Y = pInfo.s_vPosition.Y + pInfo.s_vDist.Y;
            		vCoordinates1.Y += iSeed * pInfo.s_vAlongRandomVector.Y;
            		pVertexEntry0.Coord = vCoordinates1;
            		++Lightning.m_iIndice;
            		if (Lightning.m_iIndice >= this.m_iMaxRandom)
            			Lightning.m_iIndice = 0;
            		
            		pInfo.s_pGeometry.UpdatePtr();
            	}
            }
        }
    }
}
