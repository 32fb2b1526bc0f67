/*
 * Plays an impact effect animation at a given position, either on a single tile or on a pair of
 * tiles driven in lockstep. The pair is a main tile running the "_Left" variant and a right tile
 * running the "_Right" variant. The TilesBank is set once, statically, through SetTilesBank.
 * StartImpact marks the effect displayed and starts the animations with OnAnimationEnded as their
 * end callback. Update and Display do work only while displayed. A non-looping effect hides itself
 * when an animation ends, and StopImpact hides it at any time. The setters do not null-check, so
 * m_pImpactTile, and m_pRightImpactTile when m_bUseFlipped is set, must be assigned before they
 * are called.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
    public class AbstractImpactTile : Renderable, IDisposable
    {
        /// <summary>
        /// Static, so one SetTilesBank call serves every instance.
        /// </summary>
        protected static TilesBank s_pTilesBank = null;
        /// <summary>
        /// Appended to m_sAnimationName only when m_bUseFlipped is set; for example "Blast" becomes
        /// "Blast_Left" on the main tile and "Blast_Right" on the right tile.
        /// </summary>
        protected static string s_sSuffixLeft = "_Left";
        protected static string s_sSuffixRight = "_Right";

        protected BaseAnimatedTile m_pImpactTile;
        protected string m_sAnimationName;
        protected bool m_bDisplayed;
        protected bool m_bLoopAnimation;
        /// <summary>
        /// When true, every setter plus StartImpact, StopImpact, Update and Display also drive
        /// m_pRightImpactTile.
        /// </summary>
        protected bool m_bUseFlipped;
        protected BaseAnimatedTile m_pRightImpactTile;

        /// <summary>
        /// m_bUseFlipped and m_sAnimationName keep their defaults, false and null, here.
        /// </summary>
        public AbstractImpactTile()
        {
            m_pImpactTile = null;
            m_pRightImpactTile = null;
            m_bDisplayed = false;
            m_bLoopAnimation = false;
        }

        public bool IsDisplayed()
        {
            return m_bDisplayed;
        }

        public virtual void Dispose()
        {
            if (m_pImpactTile!=null) m_pImpactTile.Dispose();
        }

        /// <summary>
        /// The Y coordinate doubles as depth, so GetSortValue follows screen Y; for example (100,
        /// 40) becomes (100, 40, 40).
        /// </summary>
        public void SetPosition(Vector2 vPosition)
        {
            if (m_bUseFlipped)
            {
                m_pImpactTile.SetPosition(new Vector3(vPosition.X, vPosition.Y, vPosition.Y));
                m_pRightImpactTile.SetPosition(new Vector3(vPosition.X, vPosition.Y, vPosition.Y));
            }
            else
            {
                m_pImpactTile.SetPosition(new Vector3(vPosition.X, vPosition.Y, vPosition.Y));
            }
        }
        public void SetPosition(Vector3 vPosition)
        {
            if (m_bUseFlipped)
            {
                m_pImpactTile.SetPosition(vPosition);
                m_pRightImpactTile.SetPosition(vPosition);
            }
            else
            {
                m_pImpactTile.SetPosition(vPosition);
            }
        }

        /// <summary>
        /// Returns whatever Z the latest SetPosition gave the main tile, which is -10000 right
        /// after StartImpact.
        /// </summary>
        public override float GetSortValue()
        {
            return m_pImpactTile.GetPosition().Z;
        }
        public void SetZAxisRotation(float fRotationZ)
        {
            if (m_bUseFlipped)
            {
                m_pImpactTile.SetZAxisRotation(fRotationZ);
                m_pRightImpactTile.SetZAxisRotation(fRotationZ);
            }
            else
            {
                m_pImpactTile.SetZAxisRotation(fRotationZ);
            }
        }
        public void SetScale(float fScale)
        {
            if (m_bUseFlipped)
            {
                m_pImpactTile.SetScale(fScale);
                m_pRightImpactTile.SetScale(fScale);
            }
            else
            {
                m_pImpactTile.SetScale(fScale);
            }
        }
        public void SetColor(Vector4 vColor)
        {
            if (m_bUseFlipped)
            {
                m_pImpactTile.SetColor(vColor);
                m_pRightImpactTile.SetColor(vColor);
            }
            else
            {
                m_pImpactTile.SetColor(vColor);
            }
        }
        /// <summary>
        /// Passes no end callback, unlike StartImpact.
        /// </summary>
        public void PlayAnimation(string sAnimationName)
        {
            if (m_bUseFlipped)
            {
                    m_pImpactTile.PlayAnimation(sAnimationName, null);
                    m_pRightImpactTile.PlayAnimation(sAnimationName, null);
            }
            else
            {
                m_pImpactTile.PlayAnimation(sAnimationName, null);
            }
        }

        /// <summary>
        /// The displayed flag is set first so the next Update and Display already act, and depth is
        /// forced to -10000 whatever the Y.
        /// </summary>
        public void StartImpact(Vector2 vPosition, bool bLoopAnimation)
        {
            m_bDisplayed = true;
            SetPosition(new Vector3(vPosition, -10000.0f));

            // Stored before the animations start, because OnAnimationEnded reads it to decide
            // whether to hide the effect.
            m_bLoopAnimation = bLoopAnimation;

            string sName;

            // In the paired case both tiles report to OnAnimationEnded, so for a non-looping
            // effect the first animation to end stops both tiles.
            if (m_bUseFlipped)
            {
                sName = m_sAnimationName + s_sSuffixLeft;
                string sNameFlip = m_sAnimationName + s_sSuffixRight;

                m_pRightImpactTile.PlayAnimation(sNameFlip,
                                                    new BaseAnimatedTile.AnimationEndedCallback(OnAnimationEnded) );
                m_pRightImpactTile.SetCurrentAnimationLooping(bLoopAnimation);
                // The callback fires at each animation end; with looping on, OnAnimationEnded
                // ignores it.
                m_pRightImpactTile.SetCurrentAnimationTrigger(AnimationsCallbackTrigger.eCallbackTriggerAtAnimationsEnds);
                m_pRightImpactTile.Start();
            }
            else
            {
                sName = m_sAnimationName;
            }

            m_pImpactTile.PlayAnimation(sName,
                                         new BaseAnimatedTile.AnimationEndedCallback(OnAnimationEnded));
            m_pImpactTile.SetCurrentAnimationLooping(bLoopAnimation);
            m_pImpactTile.SetCurrentAnimationTrigger(AnimationsCallbackTrigger.eCallbackTriggerAtAnimationsEnds);
            m_pImpactTile.Start();
        }

        /// <summary>
        /// Hides and stops the effect regardless of the looping flag; this is the only way to end a
        /// looping effect.
        /// </summary>
        public void StopImpact()
        {
            m_bDisplayed = false;
            m_pImpactTile.Stop();

            if (m_bUseFlipped)
            {
                m_pRightImpactTile.Stop();
            }
        }

        /// <summary>
        /// The animation name is not used; only the looping flag decides whether to hide the
        /// effect.
        /// </summary>
        public void OnAnimationEnded(string sAnimationName)
        {
            if (m_bLoopAnimation == false)
            {
                m_bDisplayed = false;
                m_pImpactTile.Stop();

                if (m_bUseFlipped)
                {
                    m_pRightImpactTile.Stop();
                }
            }
        }

        /// <summary>
        /// Returns the displayed flag after advancing, so a caller can tell when a one-shot effect
        /// has finished.
        /// </summary>
        public bool Update()
        {
            if (m_bDisplayed && m_pImpactTile != null)
            {
                m_pImpactTile.Update();
                if (m_bUseFlipped && m_pRightImpactTile != null)
                {
                    m_pRightImpactTile.Update();
                }
            }

            return m_bDisplayed;
        }

        public override void Display()
        {
            if (m_bDisplayed && m_pImpactTile != null)
            {
                m_pImpactTile.Display();
                if (m_bUseFlipped && m_pRightImpactTile != null)
                {
                    m_pRightImpactTile.Display();
                }
            }
        }

        static public void SetTilesBank(TilesBank pTilesBank)
        {
            s_pTilesBank = pTilesBank;
        }

        /// <summary>
        /// Gives the size of the main tile only.
        /// </summary>
        public Vector2 GetSize()
        {
            return m_pImpactTile.GetSize();
        }
    }
}
