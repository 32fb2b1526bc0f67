/*
 * Runs a level transition: a background thread disposes the previous stage and initializes the
 * next while the main thread animates a walking vehicle sprite. Init builds the animation and
 * creates the thread without starting it; on the third Update the shared textures are preloaded on
 * the main thread, both stages are copied into static properties and the thread is started. Once
 * the thread raises its finished flag, each Update runs Geometry's delayed updates, and the screen
 * finishes when none remain. The static properties are the only state the thread reads, and
 * Dispose clears them.
 */
using System.Diagnostics;
using System;
using System.Threading;
using System.Collections.Generic;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;

namespace HillsOfGloryPSM
{
    /// <summary>
    /// Utilisé par le LoadingScreen
    /// </summary>
    public class WWIILevelLoadingScreen : LoadingScreen
    {
        /// <summary>
        /// Created in Init and started once from Update.
        /// </summary>
        private Thread m_Thread=null;
        DynamicAnimatedTile m_oTile = null;
        /// <summary>
        /// Displacement added to the sprite position on each update; the sign of X is the walking
        /// direction and picks the animation.
        /// </summary>
        Vector3 m_vVelocity;


        /// <summary>
        /// Static because the thread entry LoadData is static and reads the stages only through
        /// these; a second instance of this class would overwrite them.
        /// </summary>
        private static AbstractStage CurrentPreviousStage { get; set; }
        private static AbstractStage CurrentNextStage { get; set; }
        /// <summary>
        /// Set false in Init and true as LoadData's last step; Update polls it.
        /// </summary>
        private static bool CurrentThreadFinished { get; set; }

        public WWIILevelLoadingScreen(string name,AbstractStage currentStage, AbstractStage nextStage)
            : base(name,currentStage, nextStage)
        {

        }

        /// <summary>
        /// Builds the sprite before anything else so that Update and Render have a tile; the thread
        /// is only created here and is started later.
        /// </summary>
        public override bool Init()
        {
            InitTilesAnimation();
            m_Thread = new Thread(LoadData);
            m_Thread.Name = "LoadingThread";
            CurrentThreadFinished = false;
                       
            return base.Init();
        }
        private static void LoadData()
        {
            // With either stage missing it returns without setting CurrentThreadFinished, so
            // Update keeps animating and never finishes.
            if (CurrentNextStage == null || CurrentPreviousStage == null)
                return;


            // The old stage is disposed and dropped before the next stage builds its scene and
            // then runs Init.
            CurrentPreviousStage.Dispose();
            CurrentPreviousStage = null;
            CurrentNextStage.InitScene();



            CurrentNextStage.Init();
            // Set last, so Update only sees true after the next stage's Init has returned.
            CurrentThreadFinished = true;

        }

        /// <summary>
        /// Preload heavy shared texture for future level
        /// Overide this if you want to add custom texture preload
        /// </summary>
        protected virtual void PreloadTexture() 
        {
            
            // preload textures used on next level

            {
                // Return values are discarded; each call is made only so the scene's texture bank
                // loads the named texture ahead of the level.
                Scene.GetTextureBank().GetTexture(new ResourceInfo("Background01"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("LoadingHeader"));

                Scene.GetTextureBank().GetTexture(new ResourceInfo("EXPLOSIONS"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("WALKING_ENEMIES"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("MOTORIZED_UNIT"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("OBSTACLES"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("HUDFrame"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("Powerbg"));

                Scene.GetTextureBank().GetTexture(new ResourceInfo("HUD_pauseBTN_up"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("HUD_pauseBTN_down"));

                Scene.GetTextureBank().GetTexture(new ResourceInfo("HUD_waveBTN_off"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("HUD_waveBTN_down"));
                Scene.GetTextureBank().GetTexture(new ResourceInfo("HUD_waveBTN_up"));

                Scene.GetTextureBank().GetTexture(new ResourceInfo("PowerFull"));

            }
        }
        public override bool Update()
        {
            UpdateAnimation();
            if (CurrentThreadFinished)
            {
                // Once loading is done the sprite speeds up: X becomes 3 with the current
                // direction's sign (-1.5 becomes -3) and Y becomes 2.
                m_vVelocity = new Vector3(3.0f * Math.Sign(m_vVelocity.X), 2.0f, 0.0f);

                // Runs queued Geometry updates on this thread each update; the screen finishes
                // only on an update that ends with the DelayedUpdate collection empty.
                Geometry.ExecuteDelayedUpdates();
                if (Geometry.DelayedUpdate.Count == 0)
                {
                    m_bIsFinished = true;
                }
            }
            if (m_bIsFinished == false)
            {

               
                // preload textures on next frame of the thread execution to allow display of the animation
                // time to preload should not be longer than the time required to display the animation
                if (++m_INbUpdate == 3)
                {
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Start();
                    PreloadTexture();
                    stopWatch.Stop();
                    SLogger.Log(LogCategory.E_LOADING, "Loading small textures took " + stopWatch.ElapsedMilliseconds + "ms >> loading screen");
                    // Copied into the statics just before Start because LoadData reads nothing
                    // else.
                    CurrentNextStage = m_nextStage;
                    CurrentPreviousStage = m_prevStage;
                    
                    m_Thread.Start();

                }
            }
            // The UI scene updates on every call, both before and after loading finishes.
            m_UIScene.Update();

            return true;
        }

        private void InitTilesAnimation()
        {
            // The tile is built with both animation keys, each starting with an empty frame list;
            // frames are added below through AppendFrame.
            Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>> BackFirstLineFrames = new Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>>();


            BackFirstLineFrames.Add("Walk_DamageState1_Position1_Left", new List<KeyValuePair<TilesEntry, Geometry>>());
            BackFirstLineFrames.Add("Walk_DamageState1_Position1_Right", new List<KeyValuePair<TilesEntry, Geometry>>());

            TilesEntry oWalk_DamageState1_Position1_1 = new TilesEntry(new Vector2(1245, 1342), new Vector2(163, 107), new Vector2(163, 107), new Vector2(-83, -33));
            TilesEntry oWalk_DamageState1_Position1_2 = new TilesEntry(new Vector2(666, 1420), new Vector2(162, 107), new Vector2(162, 107), new Vector2(-82, -32));

            // The right-facing frames reuse the left frames' atlas regions with XFlip set and an
            // offset X of -80 instead of -83 and -82.
            TilesEntry oWalk_DamageState1_Position1_1_R = new TilesEntry(new Vector2(1245, 1342), new Vector2(163, 107), new Vector2(163, 107), new Vector2(-80, -33));
            TilesEntry oWalk_DamageState1_Position1_2_R = new TilesEntry(new Vector2(666, 1420), new Vector2(162, 107), new Vector2(162, 107), new Vector2(-80, -32));
            oWalk_DamageState1_Position1_1_R.XFlip = true;
            oWalk_DamageState1_Position1_2_R.XFlip = true;

            m_oTile = new DynamicAnimatedTile(new Vector2(170, 60), BackFirstLineFrames);
            m_oTile.ZRotationPivot = new Vector2(145, 57);
            m_oTile.Scale = 1.0f;
            m_oTile.BottomLeftOffset = new Vector2(-85, -26);
            Atlas oAtlas = new Atlas(Scene);
            oAtlas.LoadAtlas(new ResourceInfo("MOTORIZED_UNIT"));
            m_oTile.Atlas = oAtlas;
            m_oTile.SetDefaultFramerate(10);


            m_oTile.AddAnimationData("Walk_DamageState1_Position1_Left", 10, 0.0f, false, true);
            m_oTile.AppendFrame("Walk_DamageState1_Position1_Left", oWalk_DamageState1_Position1_1);
            m_oTile.AppendFrame("Walk_DamageState1_Position1_Left", oWalk_DamageState1_Position1_2);

            m_oTile.AddAnimationData("Walk_DamageState1_Position1_Right", 10, 0.0f, false, true);
            m_oTile.AppendFrame("Walk_DamageState1_Position1_Right", oWalk_DamageState1_Position1_1_R);
            m_oTile.AppendFrame("Walk_DamageState1_Position1_Right", oWalk_DamageState1_Position1_2_R);

            m_oTile.PlayAnimation("Walk_DamageState1_Position1_Right");

            // Starts exactly on UpdateAnimation's left limit, -Size.X/4; the strict < test there
            // does not bounce it, and the positive X velocity carries it inward.
            m_oTile.Position = new Vector3(-m_oTile.Size.X / 4.0f, 30.0f, 0.0f);

            m_vVelocity = new Vector3(1.5f, 1.0f, 0.0f);


        }
        private void UpdateAnimation()
        {
            // Bounces when X leaves the range from -Size.X/4 to the graphics Height plus Size.X;
            // the check runs before the move, so the reversed velocity carries the sprite back
            // toward that range on the same call.
            if (m_oTile.Position.X < -m_oTile.Size.X / 4.0f || m_oTile.Position.X > AppMain.application.Graphic.Height+m_oTile.Size.X)
            {
                m_vVelocity.X *= -1;
                // Y grows by the velocity's Y on each update and is reset to 30 on every bounce.
                m_oTile.Position = new Vector3(m_oTile.Position.X, 30.0f, 0.0f);
                if (Math.Sign(m_vVelocity.X) < 0)
                {
                    m_oTile.PlayAnimation("Walk_DamageState1_Position1_Left");
                }
                else
                {
                    m_oTile.PlayAnimation("Walk_DamageState1_Position1_Right");
                }
            }
            m_oTile.Update();
            m_oTile.Position += m_vVelocity;

        }


        public override bool Render()
        {
            // The base screen renders first and the sprite after it.
            base.Render();
            m_oTile.Display();
            return true;
        }

        public override void Dispose()
        {
            // Clearing the statics releases both stages from this class's shared state once
            // loading is over.
            CurrentNextStage = null;
            CurrentPreviousStage = null;
            m_Thread = null;
            m_oTile.Atlas = null;
            m_oTile.Dispose();
            m_oTile = null;
            // GetTotalMemory(true) collects garbage before measuring, and dividing by 1048576
            // (bytes per MiB) logs the result in megabytes.
            SLogger.Log(LogCategory.E_LOADING, "Heap usage " + (GC.GetTotalMemory(true) / 1048576.0) + " mb");
            
            base.Dispose();
        }

    }
}
