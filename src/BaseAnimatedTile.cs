/*
 * Plays frame-by-frame animations on a tile. A subclass supplies each named animation's frame list
 * through GetAnimationVector, and per-name AnimationData holds the frame rate, reference speed,
 * randomness, looping and callback trigger. PlayAnimation selects a list and loads its settings,
 * and Start and Stop drive two timers. Each Update turns elapsed time into a frame index, detects
 * the end of the list and fires the ended callback according to the trigger. AppendFrame and
 * CreateGeometry build one textured quad per frame from the tile's atlas, position, rotation
 * centre, scale and the ratio of the current size to the original size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	public abstract class BaseAnimatedTile : BaseTile
	{
		/// <summary>
		/// Receives the name of the animation that was playing when the trigger condition was met.
		/// </summary>
		public delegate void AnimationEndedCallback(string animationName);

		protected int                                                         m_iDefaultFramerate;
		protected string                                                      m_sDefaultAnimation =  null;
		/// <summary>
		/// Per-animation settings keyed by animation name. The constructor that takes a dictionary
		/// uses the caller's instance instead of this new one, and copies made with the copy
		/// constructor share the same dictionary.
		/// </summary>
		private Dictionary<string, AnimationData>                             m_oAnimationsFrameRate = new Dictionary<string, AnimationData>();
		protected string                                                      m_sCurrentAnimation = null;
		/// <summary>
		/// Frames of the animation being played, each a tile entry paired with its prebuilt quad.
		/// It stays null until PlayAnimation or AppendFrame fetches a list, and while it is null
		/// Update never detects an end of pass.
		/// </summary>
		protected List<KeyValuePair<TilesEntry, Geometry>>                    m_pCurrentAnimationVector = null;
		protected AnimationEndedCallback                                      m_oAnimationEndedCallback = null;
		protected AnimationsCallbackTrigger                                   m_eTrigger = AnimationsCallbackTrigger.eCallbackTriggerAuto;
		/// <summary>
		/// m_oAnimTime times the current pass of the animation and is replaced at every loop.
		/// m_oPlayedDuration times the whole play and is compared with m_fPlayedDurationLimit by
		/// the duration triggers.
		/// </summary>
		protected TimeManager                                                 m_oAnimTime = null;
		protected TimeManager                                                 m_oPlayedDuration = null;
		protected float                                                       m_fPlayedDurationLimit = 0.0f;
		protected bool                                                        m_bIsRandom = false;
		protected bool                                                        m_bStoped = false;
		protected bool                                                        m_bLooping = false;
		protected float                                                       m_fFrameRate = 10.0f;
		/// <summary>
		/// The effective rate m_fFrameRate is m_fBaseFramerate times m_fFramerateMultiplier, but
		/// only SetCurrentAnimationFramerateMultiplier recomputes it that way;
		/// SetCurrentAnimationFrameRate and PlayAnimation without data set it directly.
		/// </summary>
		protected float                                                       m_fBaseFramerate = 10.0f;
		protected float                                                       m_fFramerateMultiplier = 1.0f;
		protected int                                                         m_iCurrentFrame = 0;
		protected int                                                         m_iCurrentLoopCount = 0;
		/// <summary>
		/// Size at construction. CreateGeometry compares it with the current size to crop the quad
		/// and its texture coordinates.
		/// </summary>
		protected Vector2                                                     m_vOriginalSize = default(Vector2);

		public abstract List<KeyValuePair<TilesEntry, Geometry>> GetAnimationVector(string sAnimationName);
		
		public BaseAnimatedTile(Vector2 vSize) : base(vSize)
		{
			m_vOriginalSize = vSize;
			m_sDefaultAnimation = "";
			m_iDefaultFramerate =  10;

			m_sCurrentAnimation = "";
			m_pCurrentAnimationVector = null;
			m_eTrigger = AnimationsCallbackTrigger.eCallbackTriggerAuto;
			m_oAnimTime = new TimeManager();
			m_oPlayedDuration = new TimeManager();
			m_fFrameRate = 10.0f;
			m_fBaseFramerate = 10.0f;
			m_fFramerateMultiplier = 1.0f;
		}

		public BaseAnimatedTile(Vector2 vSize, Dictionary<string, AnimationData> oAnimationFrameRate) : this(vSize)
		{
			m_oAnimationsFrameRate = oAnimationFrameRate;
		}
		
		/// <summary>
		/// Copies the settings and playback position, but assigns the same timer objects and
		/// settings dictionary, so both tiles share them. The current frame list is not copied and
		/// stays null, and the trigger keeps its field default of auto.
		/// </summary>
		public BaseAnimatedTile(BaseAnimatedTile pCopy) : base(pCopy)
		{
			m_vOriginalSize = pCopy.m_vOriginalSize;
			m_sDefaultAnimation = pCopy.m_sDefaultAnimation;
			m_iDefaultFramerate = pCopy.m_iDefaultFramerate;
			m_oAnimationsFrameRate = pCopy.m_oAnimationsFrameRate;
			m_sCurrentAnimation = pCopy.m_sCurrentAnimation;
			m_oAnimationEndedCallback = pCopy.m_oAnimationEndedCallback;
			m_oAnimTime = pCopy.m_oAnimTime;
			m_oPlayedDuration = pCopy.m_oPlayedDuration;
			m_fPlayedDurationLimit = pCopy.m_fPlayedDurationLimit;
			m_bIsRandom = pCopy.m_bIsRandom;
			m_bStoped = pCopy.m_bStoped;
			m_bLooping = pCopy.m_bLooping;
			m_fFrameRate = pCopy.m_fFrameRate;
			m_fBaseFramerate = pCopy.m_fBaseFramerate;
			m_fFramerateMultiplier = pCopy.m_fFramerateMultiplier;
			m_iCurrentFrame = pCopy.m_iCurrentFrame;
			m_iCurrentLoopCount = pCopy.m_iCurrentLoopCount;
		}
		
		public override void Dispose()
		{
			
		}

		public override void Update()
		{
			// A stopped tile keeps its current frame: no frame advances and no callback runs until
			// Start.
			if (m_bStoped) return;

			float time = 0;
		    time = m_oAnimTime.GetTimeElapsedInSeconds();

		    // In random mode elapsed time is ignored. Each Update has a 40 in 100 chance of
		    // stepping forward one frame, so the pace depends on how often Update runs rather than
		    // on m_fFrameRate.
		    if (m_bIsRandom)
		    {
				System.Random random = new System.Random();
				int randNum = random.Next() % 100;
				
				if (randNum < 40)
				{
					++m_iCurrentFrame;
				}
		    }
		    else
			{
				// The frame index is elapsed seconds times frames per second, truncated; for
				// example, 0.35 s at 10 fps gives frame 3.
				m_iCurrentFrame = (int)(time * m_fFrameRate);
			}

		    bool bEnded = false;
		    // Reaching the list length ends a pass. A looping animation restarts at frame 0 and
		    // replaces the pass timer. Otherwise the index is clamped to the last frame, and
		    // because it is recomputed from a growing time, bEnded stays true on every later
		    // Update. Example: 4 frames at 10 fps and 0.4 s give index 4, so a looping animation
		    // goes back to 0 and a non-looping one shows frame 3.
		    if (m_pCurrentAnimationVector != null && m_iCurrentFrame >= m_pCurrentAnimationVector.Count)
		    {
				bEnded = true;
				
				if (m_bLooping)
				{
			    	m_iCurrentFrame = 0;
			    	m_oAnimTime = new TimeManager();
				} 
				else
				{
					m_iCurrentFrame = m_pCurrentAnimationVector.Count - 1;
				}
		    }

		    // The callback is not one-shot. Any case whose condition holds calls it on every
		    // Update for as long as the condition holds, for instance every frame after a
		    // non-looping animation has ended. The auto value has no case here and fires nothing;
		    // SetAutoTrigger is what turns the random and looping flags into a concrete trigger.
		    switch( m_eTrigger )
		    {
		    case AnimationsCallbackTrigger.eCallbackTriggerNever:
				break;
			case AnimationsCallbackTrigger.eCallbackTriggerAtAnimationsEnds:
				if (bEnded && m_oAnimationEndedCallback != null)
					m_oAnimationEndedCallback( m_sCurrentAnimation );
				break;
		    // PlayAnimation leaves the limit at 0, so this fires as soon as any time has elapsed
		    // unless SetCurrentAnimationDuration sets a limit.
		    case AnimationsCallbackTrigger.eCallbackTriggerAfterDuration:
				if (m_oPlayedDuration.GetTimeElapsedInSeconds() > m_fPlayedDurationLimit && m_oAnimationEndedCallback != null)
					m_oAnimationEndedCallback( m_sCurrentAnimation );
				break;
		    // Both conditions must hold: an end of pass seen after the limit has passed.
		    case AnimationsCallbackTrigger.eCallbackTriggerAtAnimationEndsAfterDuration:
				if (bEnded && m_oPlayedDuration.GetTimeElapsedInSeconds() > m_fPlayedDurationLimit && m_oAnimationEndedCallback != null)
					m_oAnimationEndedCallback( m_sCurrentAnimation );
				break;
		    // Either condition alone is enough.
		    case AnimationsCallbackTrigger.eCallbackTriggerAtAnimationEndsAndAfterDuration:
				if ((bEnded || m_oPlayedDuration.GetTimeElapsedInSeconds() > m_fPlayedDurationLimit) && m_oAnimationEndedCallback != null)
					m_oAnimationEndedCallback( m_sCurrentAnimation );
				break;
			}
		}

		/// <summary>
		/// Order matters here. Looping is set true and random false before SetAutoTrigger runs, so
		/// with no AnimationData the trigger becomes never, the rate is the default frame rate and
		/// the animation loops. Both timers are replaced, and the stopped flag is not cleared.
		/// </summary>
		public void PlayAnimation(string sAnimationName, AnimationEndedCallback oCallback = null)
		{
			m_oAnimationEndedCallback = oCallback;
			m_sCurrentAnimation = sAnimationName;
			m_pCurrentAnimationVector = GetAnimationVector(sAnimationName);

			m_bLooping  = true;
		    m_bIsRandom = false;

			m_iCurrentFrame = 0;
			
			m_fFrameRate  = m_iDefaultFramerate;
			SetAutoTrigger();
			m_fPlayedDurationLimit = 0;
			m_oAnimTime = new TimeManager();
			m_oPlayedDuration  = new TimeManager();

			AnimationData animData = GetAnimationData(sAnimationName);
			if (animData != null)
			{
				// This overrides the trigger that SetAutoTrigger chose, even when the stored value
				// is auto, which Update treats as firing nothing.
				m_eTrigger  		   = animData.GetCallbackTrigger();
				m_fBaseFramerate  	   = animData.GetFramerate();
				m_bIsRandom   		   = animData.GetRandomized();
				m_bLooping    		   = animData.GetLooping();

				// Recomputes the effective rate from the base rate just loaded; for example, base
				// 12 with multiplier 0.5 gives 6 fps.
				SetCurrentAnimationFramerateMultiplier(animData.GetFramerateMultiplier());
			}
		}

		public void Start()
		{
			m_bStoped = false;
			
			m_oAnimTime.Start();
			m_oPlayedDuration.Start();
		}

		public void Stop()
		{
			m_bStoped = true;
			
		    m_oAnimTime.Stop();
		    m_oPlayedDuration.Stop();
		}
		
		public bool IsStopped()
		{
			return m_bStoped;
		}

		public string GetCurrentAnimation()
		{
			return m_sCurrentAnimation;
		}

		public void SetCurrentAnimationFrameRate(float fFrameRate)
		{
			m_fFrameRate = fFrameRate;
		}
		
		public void SetCurrentAnimationFramerateMultiplier(float fFrameRateMultiplier)
		{
			m_fFramerateMultiplier = fFrameRateMultiplier;
			
			m_fFrameRate = fFrameRateMultiplier * m_fBaseFramerate;
		}


		public void SetCurrentAnimationRandom(bool bRandom)
		{
			m_bIsRandom = bRandom;
		}

		public void SetCurrentAnimationLooping(bool bLooping)
		{
			m_bLooping = bLooping;
		}

		public void SetCurrentAnimationTrigger(AnimationsCallbackTrigger eTrigger)
		{
			m_eTrigger = eTrigger;
		}

		public void SetCurrentAnimationDuration(float fDuration)
		{
			m_fPlayedDurationLimit = fDuration;
		}

		public float GetCurrentAnimationFrameRate()
		{
			return m_fFrameRate;
		}

		public bool IsCurrentAnimationRandom()
		{
			return m_bIsRandom;
		}

		public bool IsCurrentAnimationLooping()
		{
			return m_bLooping;
		}
		/// <summary>
		/// A non-empty name first switches the current animation to that name's list, so frames go
		/// to it and later Update calls play it; an empty name appends to the current list. Nothing
		/// is added when the tile has no atlas or no list is current. The quad is built with zero
		/// rotation from the tile's position and scale at this moment.
		/// </summary>
		public void AppendFrame(string sAnimationName, TilesEntry oFrame)
		{
			if (sAnimationName != "")
			{
				m_sCurrentAnimation = sAnimationName;
				m_pCurrentAnimationVector = GetAnimationVector(sAnimationName);
			}

			if (GetAtlas() == null)
				return;

			Matrix4 vTexCoord = GetAtlas().GetTextureMatrix(oFrame);
			
			Geometry geometry = CreateGeometry(oFrame.GetFrameSize(), vTexCoord, oFrame.GetOffset(), oFrame.GetFlipX(), 0);
			
			if (m_pCurrentAnimationVector != null)
				m_pCurrentAnimationVector.Add(new KeyValuePair<TilesEntry, Geometry>(oFrame, geometry));
		}

		/// <summary>
		/// A new name gets the auto trigger. For an existing name only rate, speed, randomness and
		/// looping change, and its trigger and multiplier stay as they were. None of these changes
		/// affects the playing animation until PlayAnimation reads the data again.
		/// </summary>
		public void AddAnimationData(string sAnimationName, int iFrameRate, float iSpeed, bool bIsRandomized, bool bLooping)
		{
			if (!m_oAnimationsFrameRate.ContainsKey(sAnimationName))
			{
				m_oAnimationsFrameRate.Add(sAnimationName, new AnimationData(iSpeed, iFrameRate, bIsRandomized, bLooping, AnimationsCallbackTrigger.eCallbackTriggerAuto));
			}
			else
			{
				m_oAnimationsFrameRate[sAnimationName].SetFramerate(iFrameRate);
				m_oAnimationsFrameRate[sAnimationName].SetSpeed(iSpeed);
				m_oAnimationsFrameRate[sAnimationName].SetRandomize(bIsRandomized);
				m_oAnimationsFrameRate[sAnimationName].SetLooping(bLooping);
			}
		}

		public Dictionary<string, AnimationData> GetAnimationsFramerateInfos()
		{
			return m_oAnimationsFrameRate;
		}

		public List<KeyValuePair<TilesEntry, Geometry>> GetAnimationEntry(string sAnimationName)
		{
			return GetAnimationVector(sAnimationName);
		}

		public List<KeyValuePair<TilesEntry, Geometry>> GetCurrentAnimationEntry()
		{
			return m_pCurrentAnimationVector;
		}

		public void SetDefaultFramerate(int iFrameRate)
		{
			m_iDefaultFramerate = iFrameRate;
		}

		public void SetDefaultAnimation(string sDefaultAnimation)
		{
			m_sDefaultAnimation = sDefaultAnimation;
		}

		public void SetAnimationSpeed(string sAnimationName, float fSpeed)
		{
			if( m_oAnimationsFrameRate.ContainsKey(sAnimationName) )
				m_oAnimationsFrameRate[sAnimationName].SetSpeed(fSpeed);
		}

		public void SetAnimationRandom(string sAnimationName, bool bRandom)
		{
			if( m_oAnimationsFrameRate.ContainsKey(sAnimationName) )
				m_oAnimationsFrameRate[sAnimationName].SetRandomize(bRandom);
		}
		
		/// <summary>
		/// The multiplier is the given speed divided by the animation's reference speed; for
		/// example, reference 100 and speed 150 give 1.5 times the base rate. A zero reference
		/// speed gives 1 instead of dividing by zero. Only the stored AnimationData changes; the
		/// playing rate picks it up at the next PlayAnimation for that name. Unknown names are
		/// ignored.
		/// </summary>
		public void ComputeAnimationFramerateForVelocity(string sAnimationName, float fSpeed)
		{
			if( m_oAnimationsFrameRate.ContainsKey(sAnimationName) )
			{
				AnimationData animData = m_oAnimationsFrameRate[sAnimationName];
				
				if (animData.GetSpeed() != 0)
				{
					animData.SetFramerateMultiplier(fSpeed / animData.GetSpeed());
				}
				else
				{
					animData.SetFramerateMultiplier(1.0f);
				}
			}
		}

		/// <summary>
		/// Unknown names give 0 here and in GetAnimationFrameRate, false in IsAnimationRandom and
		/// null in GetAnimationData.
		/// </summary>
		public float GetAnimationSpeed(string sAnimationName)
		{
			if( m_oAnimationsFrameRate.ContainsKey(sAnimationName) )
				return m_oAnimationsFrameRate[sAnimationName].GetSpeed();
			else 
				return 0.0f;
		}

		public float GetAnimationFrameRate(string sAnimationName)
		{
			if( m_oAnimationsFrameRate.ContainsKey(sAnimationName) )
				return m_oAnimationsFrameRate[sAnimationName].GetFramerate();
			else 
				return 0.0f;
		}
		
		public bool IsAnimationRandom(string sAnimationName)
		{
			if( m_oAnimationsFrameRate.ContainsKey(sAnimationName) )
				return m_oAnimationsFrameRate[sAnimationName].GetRandomized();
			else 
				return false;
		}

		public AnimationsCallbackTrigger GetCurrentAnimationTrigger()
		{
			return m_eTrigger;
		}

		public AnimationData GetAnimationData(string sAnimationName)
		{
			if( m_oAnimationsFrameRate.ContainsKey(sAnimationName) )
				return m_oAnimationsFrameRate[sAnimationName];
			else 
				return null;
		}

		/// <summary>
		/// Random takes precedence over looping. A random animation reports after the duration
		/// limit, a looping one never reports, and a single-pass one reports at its end.
		/// </summary>
		public void SetAutoTrigger()
		{
			m_eTrigger = m_bIsRandom ? AnimationsCallbackTrigger.eCallbackTriggerAfterDuration : 
										(m_bLooping ? AnimationsCallbackTrigger.eCallbackTriggerNever : AnimationsCallbackTrigger.eCallbackTriggerAtAnimationsEnds);
		}
		
		/// <summary>
		/// Builds a two-triangle strip quad for one frame. Each vertex is offset by vOffset, scaled
		/// by m_fScale, rotated by fZAngle about m_vZRotationCenter and then moved to m_vPosition.
		/// </summary>
		public Geometry CreateGeometry(Vector2 vEntrySize, Matrix4 mat, Vector2 vOffset, bool bFlipX, float fZAngle)
		{
			Geometry geometry = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);
			
			Vector4 t;
			
			Matrix4 transformMatrix = Matrix4.Identity;
			
			float scaleX = 1.0f;
			float scaleY = 1.0f;
			
			// When the tile has been resized, the quad and the texture rectangle change by the
			// same ratio, so the frame is cropped rather than stretched. For example, an original
			// of 64x64 resized to 32x64 gives scaleX 0.5, a quad half as wide, and u running from
			// 0 to 0.5. Texture v is measured downward from 1.
			if (m_vOriginalSize != m_vSize)
			{
				scaleX = m_vSize.X / m_vOriginalSize.X;
				scaleY = m_vSize.Y / m_vOriginalSize.Y;
			}
						
			transformMatrix = Matrix4.Translation(m_vPosition);
			transformMatrix *= Matrix4.Translation(new Vector3(m_vZRotationCenter, 0.0f));
			
			if (fZAngle != 0)
			{
				transformMatrix *= Matrix4.RotationZ(fZAngle);
			}
			
			transformMatrix *= Matrix4.Translation(new Vector3(-m_vZRotationCenter, 0.0f));
			
			transformMatrix *= Matrix4.Scale(new Vector3(m_fScale, m_fScale, m_fScale));
			transformMatrix *= Matrix4.Translation(new Vector3(vOffset, 0.0f));
			
			VertexEntry v1, v2, v3, v4;
			
			// Corners are added around the rim at (0,0), (0,h), (w,h) and (w,0), with texture
			// points (0,1), (0,1-sy), (sx,1-sy) and (sx,1) before the atlas matrix. The flipped
			// branch swaps u, so the left vertices sample the right side of the frame.
			if (!bFlipX)
			{
			   t = mat * new Vector4(0f, 1.0f, 0f, 1f);
			   v1 = new VertexEntry((transformMatrix * new Vector4(0f, 0f, 0f, 1f)).Xyz, new Vector2(t.X, t.Y));
			
			   t = mat * new Vector4(0f, 1.0f - scaleY, 0f, 1f);
			   v2 = new VertexEntry((transformMatrix * new Vector4(0f, vEntrySize.Y * scaleY, 0f, 1f)).Xyz, new Vector2(t.X, t.Y));
			
			   t = mat * new Vector4(scaleX, 1.0f - scaleY, 0f, 1f);
			   v3 = new VertexEntry((transformMatrix * new Vector4(vEntrySize.X * scaleX, vEntrySize.Y * scaleY, 0f, 1f)).Xyz, new Vector2(t.X, t.Y));
			
			   t = mat * new Vector4(scaleX, 1.0f, 0f, 1f);
			   v4 = new VertexEntry((transformMatrix * new Vector4(vEntrySize.X * scaleX, 0f, 0f, 1f)).Xyz, new Vector2(t.X, t.Y));
	
				geometry.AddVertex(v1);
			   	geometry.AddVertex(v2);
			    geometry.AddVertex(v3);
			    geometry.AddVertex(v4);
			}
			else
			{
			   t = mat * new Vector4(scaleX, 1.0f, 0f, 1f);
			   v1 = new VertexEntry((transformMatrix * new Vector4(0f, 0f, 0f, 1f)).Xyz, new Vector2(t.X, t.Y));
			
			   t = mat * new Vector4(scaleX, 1.0f - scaleY, 0f, 1f);
			   v2 = new VertexEntry((transformMatrix * new Vector4(0f, vEntrySize.Y * scaleY, 0f, 1f)).Xyz, new Vector2(t.X, t.Y));
			
			   t = mat * new Vector4(0f, 1.0f - scaleY, 0f, 1f);
			   v3 = new VertexEntry((transformMatrix * new Vector4(vEntrySize.X * scaleX, vEntrySize.Y * scaleY, 0f, 1f)).Xyz, new Vector2(t.X, t.Y));
			
			   t = mat * new Vector4(0f, 1.0f, 0f, 1f);
			   v4 = new VertexEntry((transformMatrix * new Vector4(vEntrySize.X * scaleX, 0f, 0f, 1f)).Xyz, new Vector2(t.X, t.Y));
				
				geometry.AddVertex(v1);
			   	geometry.AddVertex(v2);
			    geometry.AddVertex(v3);
			    geometry.AddVertex(v4);
			}
		    
		    // The strip order 0, 1, 3, 2 visits (0,0), (0,h), (w,0) and (w,h), which yields two
		    // triangles that together cover the rim-ordered quad.
		    geometry.AddTriangleStripIndice(0);
		    geometry.AddTriangleStripIndice(1);
		    geometry.AddTriangleStripIndice(3);
		    geometry.AddTriangleStripIndice(2);
	    
		    geometry.UpdatePtr();
		
		    return geometry;
		}
	}
}
