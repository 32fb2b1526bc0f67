using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sce.PlayStation.Core;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	// One power of each gesture family, fired in a level by a touch script through GestureManager and PowerManager
	// (the tap's Tap_Rifle and the double slide's DoubleSlide_Nuke: in LevelJobsTests' missions).
	// Assumes: the splash screens lead to MainMenuStage (which creates the sound engine), Campagne1Mission1 (CurrentMission 0)
	// sends soldiers, and PowersSettings/LevelTilesBank hold the powers, tiles and animations the powers use.
	public class PowersTests
	{
		/// <summary>
		/// Six names in WWIIEnum.oPowerTypeKey order, one per power slot, as StartLevel writes
		/// them.
		/// </summary>
		private static readonly string[] s_tTeam = { "Tap_Rifle", "SlideDown_Tesla", "LongPress_Frag", "SlideHorizontal_Mortar", "Pinch_Napalm", "DoubleSlide_Nuke" };

		// Stops the first soldier to come at vAt and returns it.
		private static CharacterController Soldier(WWIILevel pLevel, Vector2 vAt)
		{
			List<HittableObject> oSoldiers = TestGame.Get<WWIIMap>(pLevel, "m_pWWIIMap").GetCharactersManager().GetOnScreenCharacters()[0];
			TestGame.Until(() => oSoldiers.Count > 0, 3600, "a soldier on the field");
			CharacterController pSoldier = (CharacterController)oSoldiers[0];
			// Stopped before being moved so it stays at vAt while the gesture plays.
			pSoldier.Stop();
			pSoldier.SetPosition(vAt);
			return pSoldier;
		}

		private static Vector2 Center(HittableObject pObject)
		{
			// Corners 0 and 2 are opposite, so their midpoint is the box centre.
			return (pObject.GetCollisionBox().GetCorner(0) + pObject.GetCollisionBox().GetCorner(2)) * 0.5f;
		}


		// The power of ePower, just reloaded, is fired by the script built around the soldier's center; it must damage
		// the soldier within iMaxFrames and be reloading at that moment.
		private static void FireAndCheckDamage(PowerType ePower, string sPowerName, Vector2 vSoldierAt, Func<Vector2, string> pScript, int iMaxFrames)
		{
			// Once on the main menu, a level played with s_tTeam replaces it, as WWIILevelLoadingScreen does
			TestGame.Start();
			TestGame.Until(() => TestGame.Stage is MainMenuStage, 1200, "main menu");
			WWIILevel pLevel = TestGame.StartLevel(false, 0, s_tTeam);
			try
			{
				AbstractPower pPower = TestGame.Get<PowerManager>(pLevel, "m_pPowerManager").GetPowerByType(ePower);
				Assert.Equal(sPowerName, pPower.GetName());
				CharacterController pSoldier = Soldier(pLevel, vSoldierAt);
				float fHitPoint = pSoldier.GetHitPoint();
				// Marks the power as just reloaded so it fires at once instead of after its reload
				// time.
				pPower.SetPowerIndicatorState(PowerIndicatorState.E_POWERINDICATOR_STATE_END_LOADING);

				TestGame.Touch(pScript(Center(pSoldier)));
				TestGame.Until(() => pSoldier.GetHitPoint() < fHitPoint, iMaxFrames, sPowerName + " damages the soldier");
				// A fired power leaves the LOADED state.
				Assert.NotEqual(PowerIndicatorState.E_POWERINDICATOR_STATE_LOADED, pPower.GetPowerIndicatorState());
			}
			finally
			{
				// Disposed in finally so a failed check does not leave the level running.
				pLevel.Dispose();
			}
		}

		[Fact]
		public void SlideDown_Tesla_DamagesASoldierOnTheSlide()
		{
			// UI space has y up, so the finger starts 300 above the soldier and slides down onto
			// it.
			FireAndCheckDamage(PowerType.E_POWER_GUNMAN_SECOND, "SlideDown_Tesla", new Vector2(320, 400),
				v => TestGame.Finger(0, v + new Vector2(0, 300), v, 8, 0), 300);
		}

		[Fact]
		public void LongPress_Frag_DamagesThePressedSoldier()
		{
			// One move frame to the same point, then 80 frames held: Up comes at frame 82.
			FireAndCheckDamage(PowerType.E_POWER_ARTILLERYMAN_FIRST, "LongPress_Frag", new Vector2(320, 400),
				v => TestGame.Finger(0, v, v, 1, 80), 400);
		}

		[Fact]
		public void SlideHorizontal_Mortar_ShellsASoldierOnTheSlideLine()
		{
			// Slides from x 100 to 420 along the soldier's Y, passing its x of 320.
			FireAndCheckDamage(PowerType.E_POWER_ARTILLERYMAN_SECOND, "SlideHorizontal_Mortar", new Vector2(320, 400),
				v => TestGame.Finger(0, new Vector2(100, v.Y), new Vector2(420, v.Y), 8, 0), 600);
		}

		[Fact]
		public void Pinch_Napalm_BurnsASoldierAtThePinchCenter()
		{
			// Two fingers start 80 apart around the soldier and spread to 280 apart. Their centre
			// stays on the soldier.
			FireAndCheckDamage(PowerType.E_POWER_LOGISTICIAN_FIRST, "Pinch_Napalm", new Vector2(320, 400),
				v => TestGame.Finger(0, v - new Vector2(40, 0), v - new Vector2(140, 0), 8, 0) + TestGame.Finger(1, v + new Vector2(40, 0), v + new Vector2(140, 0), 8, 0), 200);
		}
	}
}
