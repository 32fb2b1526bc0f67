/*
 * Exercises gameplay pieces without a level: the area effects that decide how much of a power's
 * damage reaches a HittableObject, the dying of a soldier after a lethal hit, and the quadratic
 * Bezier length and segment crossing. The area tests use Target objects, which hold only a
 * collision box, and compare what IsHitByPower returns with hand-worked values. Hit records a hit
 * so that later IsHitByPower calls can take it into account. Only the dying test starts the game,
 * because the soldier needs a loaded tiles bank.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Sce.PlayStation.Core;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	public class GameplayTests
	{
		// A target whose collision box is a 2 x 2 square around (x, y).
		private class Target : HittableObject
		{
			public Target(float fX, float fY)
			{
				// The angle is 0, so the box is unrotated and spans exactly x-1..x+1 and y-1..y+1,
				// which the edge cases below rely on.
				m_pCollisionBox = new OBB2DCollisionElement(new Vector2(fX, fY), 2.0f, 2.0f, 0.0f);
			}
		}

		private class TestPower : AbstractPower
		{
			public TestPower() : base("Test", null, PowerType.E_POWER_GUNMAN_FIRST, null, null)
			{
				m_oArmorResistance.m_fInfanteryRatio = 1.0f;
			}

			public override Vector2 GetImpactPosition()
			{
				return Vector2.Zero;
			}
		}

		[Fact]
		public void GlobalArea_HitsEverything_PropsOnlyOnceACharacterWasHit()
		{
			GlobalAreaEffect pArea = new GlobalAreaEffect();
			pArea.Reset(Vector2.Zero);
			Target pFar = new Target(5000.0f, -5000.0f);

			// Before anything is hit, a target however far away takes the full 10 when the last
			// flag is false and nothing when it is true.
			Assert.Equal(10.0f, pArea.IsHitByPower(pFar, 10.0f, false));
			Assert.Equal(0.0f, pArea.IsHitByPower(pFar, 10.0f, true));

			// Recording a hit on pFar sets the total and the last object; after that, a different
			// target with the flag true takes the full 10.
			pArea.Hit(pFar, 10.0f, 10.0f, false);
			Assert.Equal(10.0f, pArea.IsHitByPower(new Target(1.0f, 1.0f), 10.0f, true));
			Assert.Equal(10.0f, pArea.GetTotalDamage());
			Assert.Same(pFar, pArea.LastHittedObject());
		}

		// Box 64 x 32 around (100, 100); the target's box spans x-1..x+1.
		[Theory]
		[InlineData(133.0f, 100.0f, 10.0f)]		// touches the right edge
		[InlineData(100.0f, 83.0f, 10.0f)]		// touches the bottom edge
		[InlineData(134.0f, 100.0f, 0.0f)]		// just outside
		public void BoxArea_HitsWhatMeetsTheBox(float fX, float fY, float fExpected)
		{
			BoxAreaEffect pArea = new BoxAreaEffect();
			pArea.SetBoxSize(new Vector2(64.0f, 32.0f));
			pArea.SetCenterPosition(new Vector2(100.0f, 100.0f));

			// Half sizes 32 and 16 make the box span x 68..132 and y 84..116. A target at x 133
			// reaches back to 132 and touches; at 134 its near side is 133 and it misses.
			Assert.Equal(fExpected, pArea.IsHitByPower(new Target(fX, fY), 10.0f, false));
		}

		[Fact]
		public void LimitedTargetArea_HitsAtMostItsTargetsUntilReset()
		{
			LimitedTargetAreaEffect pArea = new LimitedTargetAreaEffect(1);
			pArea.SetBoxSize(new Vector2(64.0f, 64.0f));
			pArea.Reset(Vector2.Zero);
			Target pFirst = new Target(0.0f, 0.0f);
			Target pSecond = new Target(10.0f, 0.0f);

			Assert.Equal(10.0f, pArea.IsHitByPower(pFirst, 10.0f, false));
			pArea.Hit(pFirst, 10.0f, 10.0f, false);
			// The one allowed target is used up by pFirst, so pSecond gets 0, while pFirst itself
			// still gets 10. The target at x 100 lies outside the box, which reaches x 32,
			// whatever the count.
			Assert.Equal(0.0f, pArea.IsHitByPower(pSecond, 10.0f, false));
			Assert.Equal(10.0f, pArea.IsHitByPower(pFirst, 10.0f, false));
			Assert.Equal(0.0f, pArea.IsHitByPower(new Target(100.0f, 0.0f), 10.0f, false));

			// Reset clears the recorded target, so pSecond can be hit again.
			pArea.Reset(Vector2.Zero);
			Assert.Equal(10.0f, pArea.IsHitByPower(pSecond, 10.0f, false));
		}

		// Radius 100, 50 % of the damage on the circle: 100 % at the center, linear in between, nothing outside.
		[Theory]
		[InlineData(50.0f, 30.0f)]
		[InlineData(101.0f, 20.0f)]		// box touches the circle: edge damage
		[InlineData(102.0f, 0.0f)]
		public void CircleArea_DamageFallsOffTowardsTheEdge(float fDistance, float fExpected)
		{
			CircleAttenuatedAreaEffect pArea = new CircleAttenuatedAreaEffect(100.0f, 0.5f);
			pArea.SetCenterPosition(new Vector2(200.0f, 300.0f));

			// With 40 damage: at 50 the centre is halfway out, giving 40 x (1 - 0.5 x 0.5) = 30.
			// At 101 the centre is past the radius but the box's near side sits on the circle,
			// giving the edge value 40 x 0.5 = 20. At 102 the near side is at 101, and nothing is
			// hit.
			Assert.Equal(fExpected, pArea.IsHitByPower(new Target(200.0f + fDistance, 300.0f), 40.0f, false), 4);
		}

		[Fact]
		public void MultipleArea_SumsItsAreasAndRecordsTheHitInEach()
		{
			MultipleAreaEffect pMultiple = new MultipleAreaEffect();
			pMultiple.Reset(Vector2.Zero);
			BoxAreaEffect pLeft = new BoxAreaEffect();
			pLeft.SetBoxSize(new Vector2(20.0f, 20.0f));
			pLeft.SetCenterPosition(new Vector2(0.0f, 0.0f));
			GlobalAreaEffect pRight = pLeft.Clone();
			pRight.SetCenterPosition(new Vector2(10.0f, 0.0f));
			pMultiple.AddAreaEffect(pLeft);
			pMultiple.AddAreaEffect(pRight);
			Target pBoth = new Target(5.0f, 0.0f);
			Target pRightOnly = new Target(18.0f, 0.0f);

			// Both boxes are 20 wide, pLeft spanning -10..10 and the clone pRight 0..20. pBoth
			// (4..6) meets both and takes 10 + 10; pRightOnly (17..19) meets only pRight.
			Assert.Equal(20.0f, pMultiple.IsHitByPower(pBoth, 10.0f, false));
			Assert.Equal(10.0f, pMultiple.IsHitByPower(pRightOnly, 10.0f, false));

			// The hit is recorded only in the areas that touch the target, so pLeft counts none.
			pMultiple.Hit(pRightOnly, 10.0f, 10.0f, false);
			Assert.Equal(0, pLeft.GetNbHit());
			Assert.Equal(10.0f, pRight.GetTotalDamage());
			Assert.Same(pRightOnly, pRight.LastHittedObject());

			pMultiple.RemoveAreaEffect(pRight);
			Assert.Equal(0.0f, pMultiple.IsHitByPower(pRightOnly, 10.0f, false));
			// Reset also empties the list of areas: pBoth, still inside pLeft, then takes nothing.
			pMultiple.Reset(Vector2.Zero);
			Assert.Equal(0.0f, pMultiple.IsHitByPower(pBoth, 10.0f, false));
		}

		[Fact]
		public void DefaultDying_PlaysTheKillingBlowThenTheUnitLeavesPlay()
		{
			TestGame.Start();
			Scene oScene = new Scene();
			TilesBank pTilesBank = oScene.GetTilesBank();
			pTilesBank.Load(new ResourceInfo("LevelTilesBank"));
			// The single reserved tile is the one the unit's m_sTileID names.
			pTilesBank.ReserveTilesByIdentifier("SOLDIER", 1, true);

			UnitClassPropertiesDesc oDesc = new UnitClassPropertiesDesc();
			oDesc.vAnglesThresholdDeg.AddRange(new float[] { 0.0f, 60.0f, 120.0f });
			oDesc.vDamagesThreshold.AddRange(new float[] { 50.0f, 0.0f });
			UnitTypeConfig pType = new UnitTypeConfig();
			pType.m_pClassProperties = new UnitClassProperties(pTilesBank, oDesc);
			pType.m_sTileID = "SOLDIER";
			pType.m_fSpeed = 30.0f;
			pType.m_iHitPoint = 10;
			pType.m_iShootDamage = 1;
			pType.m_fLastSpotShootFrequency = 1.0f;
			SoldierController pUnit = new SoldierController(null, pTilesBank, pType);
			pUnit.SetPosition(new Vector2(300.0f, 500.0f));
			pUnit.SetAngle(1.0f);

			// 100 damage against 10 hit points kills the soldier. After the same power goes to
			// SetNextBehavior, the unit must be in the dying state, with DefaultDyingBehavior and
			// a bullet death animation.
			TestPower pPower = new TestPower();
			pUnit.HitActor(100.0f, pPower);
			pUnit.SetNextBehavior(pPower);

			Assert.True(pUnit.IsDead());
			Assert.IsType<DefaultDyingBehavior>(pUnit.GetBehavior());
			Assert.Equal(CharacterController.CharacterState.E_CHARACTER_STATE_DYING, pUnit.GetState());
			Assert.StartsWith("Death_Bullet_DamageState2_", pUnit.GetCurrentAnimationName());
			// Update returns false while the death is still playing; the unit has not yet left
			// play.
			Assert.False(pUnit.Update(0.016f));

			// Real time passes between updates and the wait stops after 3 wall-clock seconds, so a
			// unit that never leaves fails the assert instead of looping forever.
			Stopwatch oClock = Stopwatch.StartNew();
			bool bLeft = false;
			while (!bLeft && oClock.Elapsed.TotalSeconds < 3.0)
			{
				Thread.Sleep(20);
				bLeft = pUnit.Update(0.02f);
			}
			Assert.True(bLeft, "the dying unit never left play");
		}

		// Length of B(t) for (0,0) (1,1) (2,0): |B'(t)| = 2 sqrt(1 + (1 - 2t)^2), integral = sqrt(2) + asinh(1).
		[Theory]
		[InlineData(1.0f, 1.0f, 2.2955871f)]
		public void BezierLength_MatchesTheHandComputedIntegral(float fMiddleX, float fMiddleY, float fExpected)
		{
			QuadraticBezierCurve oCurve = new QuadraticBezierCurve(Vector3.Zero, new Vector3(fMiddleX, fMiddleY, 0.0f), new Vector3(2.0f, 0.0f, 0.0f));

			// sqrt 2 is about 1.41421 and asinh 1 about 0.88137, giving 2.29559, compared to 3
			// decimals with the approximated length.
			Assert.Equal(fExpected, oCurve.GetLenghtByApproximation(), 3);
		}

		// B(t) = (2t, 4t(1 - t)) for (0,0) (1,2) (2,0); it crosses y = 0.75 at t = 0.25 and t = 0.75.
		[Theory]
		[InlineData(-1.0f, 0.75f, 3.0f, 0.75f, true, 0.25f)]		// two crossings: the first one
		[InlineData(1.5f, -1.0f, 1.5f, 3.0f, true, 0.75f)]		// vertical segment at x = 1.5
		[InlineData(0.6f, 0.75f, 1.4f, 0.75f, false, 0.0f)]		// segment between the crossings
		[InlineData(-1.0f, 1.5f, 3.0f, 1.5f, false, 0.0f)]		// above the apex (y = 1)
		public void SegmentBezierIntersection_FindsTheFirstCrossing(float fX1, float fY1, float fX2, float fY2, bool bExpected, float fExpectedT)
		{
			QuadraticBezierCurve oCurve = new QuadraticBezierCurve(Vector3.Zero, new Vector3(1.0f, 2.0f, 0.0f), new Vector3(2.0f, 0.0f, 0.0f));
			Segment oSegment = new Segment(new Vector3(fX1, fY1, 0.0f), new Vector3(fX2, fY2, 0.0f));
			IntersectionSegmentQuadraticBezier oIntersection = new IntersectionSegmentQuadraticBezier(oSegment, oCurve, 0.0001f);

			// On this curve x = 2t, so a crossing's t is half its x. The horizontal line crosses
			// at x 0.5 and 1.5 and the first crossing is reported; the vertical segment at x 1.5
			// gives 0.75; the short segment 0.6..1.4 lies between the two points.
			Assert.Equal(bExpected, oIntersection.ComputeIntersection());
			if (bExpected)
				Assert.Equal(fExpectedT, oIntersection.GetParametricValueOfIntersection1OnQuadraticBezier(), 4);
		}
	}
}
