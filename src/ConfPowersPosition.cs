/*
 * Holds the tuning values for the game's powers as public static fields of one static class,
 * grouped by gesture and weapon prefix (tap, slide up, slide down, long press, horizontal, pinch,
 * double slide). Each group pairs numbers, such as delay between shots, projectile velocity,
 * lifetime and a sprite scale range, with string keys that name tiles and sounds. Other code reads
 * these values directly through ConfPowers. The only computed values are the MAX_SCALE_COEFF
 * fields, which are worked out once from other fields when the type is initialized. Because no
 * field is const or readonly, any code can overwrite a value at run time, and every later reader
 * sees the change.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using DrawMode = Sce.PlayStation.Core.Graphics.DrawMode;
using Color = Sce.PlayStation.Core.Graphics.Color;

namespace HillsOfGloryPSM
{
	/// <summary>
	/// A static class has no instances, so there is one shared copy of each value for the whole
	/// process, and a change made through one caller is visible to all others.
	/// </summary>
	public static class ConfPowers
	{
		public static float F_LONG_PRESS_FEEDBACKDURATION = 0.5f;
		
		/// <summary>
		/// Tile and sound values are plain string keys matched by text where they are used, so a
		/// misspelt key compiles without error. Several groups repeat the same key, such as
		/// SHOOT_Gun, but each group has its own field, so changing one leaves the others
		/// untouched.
		/// </summary>
		public static string S_TAP_RIFLE_SHOOT_TILENAME = "SHOOT_Gun";
		public static string S_TAP_RIFLE_EXPLOSION_TILENAME = "IMPACT_Solo";
		
		public static string S_TAP_SHOOTGUN_SHOOT_TILENAME = "SHOOT_Gun";
		public static string S_TAP_SHOOTGUN_EXPLOSION_TILENAME = "IMPACT_Multi";
		
		/// <summary>
		/// Velocities in the projectile groups are in the hundreds (700 here, 350 for mortar). The
		/// helicopter, plane and horizontal napalm velocities are near 0.012, so the two kinds are
		/// on different scales and cannot be copied from one group to the other.
		/// </summary>
		public static float F_TAP_ROCKET_TIME_BETWEEN_SHOTS = 0.1f;
		public static float F_TAP_ROCKET_PROJECTILE_VELOCITY = 700f;
		
		public static float F_TAP_ROCKET_MIN_SCALE = 0.6f;
		public static float F_TAP_ROCKET_MAX_SCALE = 0.7f;
		/// <summary>
		/// Evaluated once during static initialization: 0.7 / 300 ≈ 0.00233. It works because
		/// F_TAP_ROCKET_MAX_SCALE is declared above it. C# runs static initializers in textual
		/// order, so moving this line above that field would read 0 and store 0. Changing the max
		/// scale later at run time does not recompute this value.
		/// </summary>
		public static float F_TAP_ROCKET_MAX_SCALE_COEFF = ConfPowers.F_TAP_ROCKET_MAX_SCALE / 300f;
		public static string S_TAP_ROCKET_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_TAP_ROCKET_TILENAME_PROJECTILE = "SHOOT_Roquette";
		public static string S_TAP_ROCKET_TILENAME_EXPLOSION = "EXPLOSION_Bomb";
		public static string S_TAP_ROCKET_EXPLOSION_SOUND = "Explosion_Mortier";
		
		public static float F_SLIDE_UP_NAPALM_TIME_BETWEEN_SHOTS = 0.2f; 
		
		public static float F_SLIDE_UP_NAPALM_PROJECTILE_VELOCITY = 200f;
		/// <summary>
		/// Napalm is one of the few projectile groups with a lifetime, here 2.5, against 10 for
		/// horizontal mines and 30 for slide-down mines and double-slide mortar.
		/// </summary>
		public static float F_SLIDE_UP_NAPALM_PROJECTILE_LIFETIME = 2.5f;
		
		public static float F_SLIDE_UP_NAPALM_MIN_SCALE = 0.7f;
		public static float F_SLIDE_UP_NAPALM_MAX_SCALE = 1.0f;
		/// <summary>
		/// 1.0 / 200 = 0.005. The divisor differs between groups (300 for the tap rocket, 200 here,
		/// 400 for mines), so coefficients of different groups are not directly comparable.
		/// </summary>
		public static float F_SLIDE_UP_NAPALM_MAX_SCALE_COEFF = ConfPowers.F_SLIDE_UP_NAPALM_MAX_SCALE / 200f;
		public static string S_SLIDE_UP_NAPALM_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_SLIDE_UP_NAPALM_TILENAME_PROJECTILE = "BLINK_Napalm";
		public static string S_SLIDE_UP_NAPALM_TILENAME_EXPLOSION = "EXPLOSION_Napalm";
		
		public static float F_LONG_PRESS_MORTAR_TIME_BETWEEN_SHOTS = 0.5f; 
		
		public static float F_LONG_PRESS_MORTAR_PROJECTILE_VELOCITY = 350f;
		
		public static float F_LONG_PRESS_MORTAR_MIN_SCALE = 0.7f;
		public static float F_LONG_PRESS_MORTAR_MAX_SCALE = 1.0f;
		/// <summary>
		/// 1.0 / 200 = 0.005. The frag, molotov and slide-down frag coefficients below read this
		/// mortar field as well.
		/// </summary>
		public static float F_LONG_PRESS_MORTAR_MAX_SCALE_COEFF = ConfPowers.F_LONG_PRESS_MORTAR_MAX_SCALE / 200f;
		public static string S_LONG_PRESS_MORTAR_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_LONG_PRESS_MORTAR_TILENAME_PROJECTILE = "SHOOT_Roquette";
		public static string S_LONG_PRESS_MORTAR_TILENAME_EXPLOSION = "EXPLOSION_Bomb";
		public static string S_LONG_PRESS_MORTAR_TILENAME_PROJECTILE_SHADOW = "SHOOT_Roquette_Shadow";
		public static string S_LONG_PRESS_MORTAR_EXPLOSION_SOUND = "Explosion_Mortier";
		
		public static float F_LONG_PRESS_FRAG_TIME_BETWEEN_SHOTS = 0.5f; 
		
		public static float F_LONG_PRESS_FRAG_PROJECTILE_VELOCITY = 350f;
		
		public static float F_LONG_PRESS_FRAG_MIN_SCALE = 0.7f;
		public static float F_LONG_PRESS_FRAG_MAX_SCALE = 1.0f;
		/// <summary>
		/// Derived from F_LONG_PRESS_MORTAR_MAX_SCALE rather than F_LONG_PRESS_FRAG_MAX_SCALE: 1.0
		/// / 200 = 0.005. Editing only the frag max scale leaves this coefficient unchanged.
		/// </summary>
		public static float F_LONG_PRESS_FRAG_MAX_SCALE_COEFF = ConfPowers.F_LONG_PRESS_MORTAR_MAX_SCALE / 200f;
		public static string S_LONG_PRESS_FRAG_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_LONG_PRESS_FRAG_TILENAME_PROJECTILE = "THROW_Frag";
		public static string S_LONG_PRESS_FRAG_TILENAME_EXPLOSION = "EXPLOSION_Mortier";
		public static string S_LONG_PRESS_FRAG_TILENAME_PROJECTILE_SHADOW = "THROW_Frag_Shadow";
		public static string S_LONG_PRESS_FRAG_EXPLOSION_SOUND = "Explosion_Frag";
		/// <summary>
		/// Frag uses a rotation step of 0.2 and molotov uses 0.1, so the two thrown projectiles
		/// turn by different amounts per step.
		/// </summary>
		public static float F_LONG_PRESS_FRAG_ANGULAR_ROTATION_STEP = 0.2f;
		
		public static float F_LONG_PRESS_MOLOTOV_TIME_BETWEEN_SHOTS = 0.5f; 
		
		public static float F_LONG_PRESS_MOLOTOV_PROJECTILE_VELOCITY = 450f;
		
		public static float F_LONG_PRESS_MOLOTOV_MIN_SCALE = 0.7f;
		public static float F_LONG_PRESS_MOLOTOV_MAX_SCALE = 1.0f;
		/// <summary>
		/// Also reads the mortar max scale, not the molotov one, giving 1.0 / 200 = 0.005 whatever
		/// F_LONG_PRESS_MOLOTOV_MAX_SCALE holds.
		/// </summary>
		public static float F_LONG_PRESS_MOLOTOV_MAX_SCALE_COEFF = ConfPowers.F_LONG_PRESS_MORTAR_MAX_SCALE / 200f;
		public static string S_LONG_PRESS_MOLOTOV_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_LONG_PRESS_MOLOTOV_TILENAME_PROJECTILE = "THROW_Molotov";
		public static string S_LONG_PRESS_MOLOTOV_TILENAME_EXPLOSION = "EXPLOSION_Bomb";
		public static string S_LONG_PRESS_MOLOTOV_TILENAME_PROJECTILE_SHADOW = "THROW_Molotov_Shadow";
		public static string S_LONG_PRESS_MOLOTOV_EXPLOSION_SOUND = "Explosion_Fire";
		public static float F_LONG_PRESS_MOLOTOV_ANGULAR_ROTATION_STEP = 0.1f;
		
		public static float F_LONGPRESS_HELICOPTER_TIME_BETWEEN_SHOTS = 0.13f;
		
		public static float F_LONGPRESS_HELICOPTER_VELOCITY = 0.012f;
		public static string S_LONGPRESS_HELICOPTER_TILENAME_IMPACT = "IMPACT_Multi";
		public static float F_LONGPRESS_HELICOPTER_MAX_ANGLE = 1.0f;
		
		/// <summary>
		/// Four sound keys, one each for one kill and for small, medium and big group kills. The
		/// machine gun, tesla, gaz, plane, horizontal napalm and double-slide helicopter groups
		/// repeat the same four strings in separate fields, so each group can be given its own
		/// sounds.
		/// </summary>
		public static string S_LONGPRESS_HELICOPTER_SOUNDNAME_ONE_KILLED = "worker_dead_01_bolt";
		public static string S_LONGPRESS_HELICOPTER_SOUNDNAME_SMALL_GROUP_KILLED = "worker_dead_02_bolt";
		public static string S_LONGPRESS_HELICOPTER_SOUNDNAME_MEDIUM_GROUP_KILLED = "worker_dead_03_bolt";
		public static string S_LONGPRESS_HELICOPTER_SOUNDNAME_BIG_GROUP_KILLED = "worker_dead_04_bolt";
		
		public static float F_SLIDE_DOWN_MACHINE_GUN_VELOCITY = 200f;
		public static float F_SLIDE_DOWN_MACHINE_GUN_TIME_BETWEEN_SHOTS = 0.1f;
		/// <summary>
		/// Declared int, so the shake limit holds whole numbers only.
		/// </summary>
		public static int I_SLIDE_DOWN_MACHINE_GUN_SHAKE_X_MAX = 5;
		public static string S_SLIDE_DOWN_MACHINE_GUN_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_SLIDE_DOWN_MACHINE_GUN_TILENAME_IMPACT = "IMPACT_Multi";
		
		public static string S_SLIDE_DOWN_MACHINE_GUN_SOUNDNAME_ONE_KILLED = "worker_dead_01_bolt";
		public static string S_SLIDE_DOWN_MACHINE_GUN_SOUNDNAME_SMALL_GROUP_KILLED = "worker_dead_02_bolt";
		public static string S_SLIDE_DOWN_MACHINE_GUN_SOUNDNAME_MEDIUM_GROUP_KILLED = "worker_dead_03_bolt";
		public static string S_SLIDE_DOWN_MACHINE_GUN_SOUNDNAME_BIG_GROUP_KILLED = "worker_dead_04_bolt";
		
		public static float F_SLIDE_DOWN_TESLA_VELOCITY = 400f;
		public static float F_SLIDE_DOWN_TESLA_TIME_BETWEEN_SHOTS = 0.1f;
		public static int I_SLIDE_DOWN_TESLA_SHAKE_X_MAX = 5;
		public static string S_SLIDE_DOWN_TESLA_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_SLIDE_DOWN_TESLA_TILENAME_IMPACT = "IMPACT_Multi";
		
		public static string S_SLIDE_DOWN_TESLA_SOUNDNAME_ONE_KILLED = "worker_dead_01_bolt";
		public static string S_SLIDE_DOWN_TESLA_SOUNDNAME_SMALL_GROUP_KILLED = "worker_dead_02_bolt";
		public static string S_SLIDE_DOWN_TESLA_SOUNDNAME_MEDIUM_GROUP_KILLED = "worker_dead_03_bolt";
		public static string S_SLIDE_DOWN_TESLA_SOUNDNAME_BIG_GROUP_KILLED = "worker_dead_04_bolt";
		
		public static float F_SLIDE_DOWN_FRAG_TIME_BETWEEN_SHOTS = 0.3f;
		/// <summary>
		/// Declared int despite the F_ prefix, so it holds only whole values. It sits beside the
		/// float F_SLIDE_DOWN_FRAG_PROJECTILE_VELOCITY, which is a separate setting.
		/// </summary>
		public static int F_SLIDE_DOWN_FRAG_VELOCITY = 350;
		public static float F_SLIDE_DOWN_FRAG_PROJECTILE_VELOCITY = 430f;
		public static float F_SLIDE_DOWN_FRAG_MIN_SCALE = 0.7f;
		public static float F_SLIDE_DOWN_FRAG_MAX_SCALE = 1.0f;
		/// <summary>
		/// Like the long-press frag and molotov groups, this reads F_LONG_PRESS_MORTAR_MAX_SCALE:
		/// 1.0 / 200 = 0.005. F_SLIDE_DOWN_FRAG_MAX_SCALE does not feed into it.
		/// </summary>
		public static float F_SLIDE_DOWN_FRAG_MAX_SCALE_COEFF = ConfPowers.F_LONG_PRESS_MORTAR_MAX_SCALE / 200f;
		public static string S_SLIDE_DOWN_FRAG_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_SLIDE_DOWN_FRAG_TILENAME_PROJECTILE = "THROW_Frag";
		public static string S_SLIDE_DOWN_FRAG_TILENAME_EXPLOSION = "EXPLOSION_Mortier";
		public static string S_SLIDE_DOWN_FRAG_TILENAME_PROJECTILE_SHADOW = "THROW_Frag_Shadow";
		public static string S_SLIDE_DOWN_FRAG_EXPLOSION_SOUND = "Explosion_Frag";
		public static float F_SLIDE_DOWN_FRAG_ANGULAR_ROTATION_STEP = 0.2f;
		
		public static float F_SLIDE_DOWN_GAZ_VELOCITY = 300f;
		public static float F_SLIDE_DOWN_GAZ_TIME_BETWEEN_SHOTS = 0.3f;
		/// <summary>
		/// Both shake limits are 0 for gaz, against 5 for the machine gun and tesla, and gaz is the
		/// only group with a Y shake field.
		/// </summary>
		public static int I_SLIDE_DOWN_GAZ_SHAKE_X_MAX = 0;
		public static int I_SLIDE_DOWN_GAZ_SHAKE_Y_MAX = 0;
		
		/// <summary>
		/// Declared int despite the F_ prefix, and set to 1.
		/// </summary>
		public static int F_SLIDE_DOWN_GAZ_LOOP = 1;
		
		/// <summary>
		/// Four components at 0.6 each, which together can form an RGBA colour. Alpha is 0.6 as
		/// well, not 1.
		/// </summary>
		public static float F_SLIDE_DOWN_GAZ_COLOR_R = 0.6f;
		public static float F_SLIDE_DOWN_GAZ_COLOR_G = 0.6f;
		public static float F_SLIDE_DOWN_GAZ_COLOR_B = 0.6f;
		public static float F_SLIDE_DOWN_GAZ_COLOR_A = 0.6f;
	
		public static string S_SLIDE_DOWN_GAZ_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		
		public static string S_SLIDE_DOWN_GAZ_SOUNDNAME_ONE_KILLED = "worker_dead_01_bolt";
		public static string S_SLIDE_DOWN_GAZ_SOUNDNAME_SMALL_GROUP_KILLED = "worker_dead_02_bolt";
		public static string S_SLIDE_DOWN_GAZ_SOUNDNAME_MEDIUM_GROUP_KILLED = "worker_dead_03_bolt";
		public static string S_SLIDE_DOWN_GAZ_SOUNDNAME_BIG_GROUP_KILLED = "worker_dead_04_bolt";
		
		public static float F_SLIDE_HORIZONTAL_PLANE_SHOTS_VELOCITY = 380f;
		public static float F_SLIDE_HORIZONTAL_PLANE_VELOCITY = 0.012f;
		public static float F_SLIDE_HORIZONTAL_PLANE_TIME_BETWEEN_SHOTS = 0.4f;		
		public static int I_SLIDE_HORIZONTAL_PLANE_SHAKE_X_MAX = 5;
		/// <summary>
		/// Start, end and middle Y offsets for the plane are ints: 250, 200 and 50. The horizontal
		/// napalm group below uses 200, 150 and 200 for the same three settings.
		/// </summary>
		public static int F_SLIDE_HORIZONTAL_PLANE_START_POINT_OFFSET_Y = 250;
		public static int F_SLIDE_HORIZONTAL_PLANE_END_POINT_OFFSET_Y = 200;
		public static int F_SLIDE_HORIZONTAL_PLANE_MIDDLE_POINT_OFFSET_Y = 50;

		public static string S_SLIDE_HORIZONTAL_PLANE_TILENAME_IMPACT = "IMPACT_Multi";
		
		public static string S_SLIDE_HORIZONTAL_PLANE_SOUNDNAME_ONE_KILLED = "worker_dead_01_bolt";
		public static string S_SLIDE_HORIZONTAL_PLANE_SOUNDNAME_SMALL_GROUP_KILLED = "worker_dead_02_bolt";
		public static string S_SLIDE_HORIZONTAL_PLANE_SOUNDNAME_MEDIUM_GROUP_KILLED = "worker_dead_03_bolt";
		public static string S_SLIDE_HORIZONTAL_PLANE_SOUNDNAME_BIG_GROUP_KILLED = "worker_dead_04_bolt";
		
		public static float F_HORIZONTAL_MINES_TIME_BETWEEN_SHOTS = 0.2f; 

		/// <summary>
		/// Distance between shots is an int of 60, set alongside a time between shots of 0.2. The
		/// mortar group uses 100 and 0.7.
		/// </summary>
		public static int F_HORIZONTAL_MINES_DISTANCE_BETWEEN_SHOTS = 60;
		
		public static float F_HORIZONTAL_MINES_PROJECTILE_VELOCITY = 400f;
		
		public static float F_HORIZONTAL_MINES_PROJECTILE_LIFETIME = 10.0f;
		
		public static float F_HORIZONTAL_MINES_MIN_SCALE = 0.7f;
		public static float F_HORIZONTAL_MINES_MAX_SCALE = 1.0f;
		/// <summary>
		/// 1.0 / 400 = 0.0025. It relies on F_HORIZONTAL_MINES_MAX_SCALE being declared just above
		/// it, because of textual initialization order.
		/// </summary>
		public static float F_HORIZONTAL_MINES_MAX_SCALE_COEFF = ConfPowers.F_HORIZONTAL_MINES_MAX_SCALE / 400f;
		public static string S_HORIZONTAL_MINES_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_HORIZONTAL_MINES_TILENAME_PROJECTILE = "POWER_Mine";
		public static string S_HORIZONTAL_MINES_TILENAME_EXPLOSION = "EXPLOSION_Mortier";
		public static string S_HORIZONTAL_MINES_EXPLOSION_SOUND = "Explosion_Frag";
		
		public static float F_SLIDE_HORIZONTAL_NAPALM_VELOCITY = 0.012f;
		/// <summary>
		/// The second napalm velocity, 0.024, is exactly twice the first, 0.012.
		/// </summary>
		public static float F_SLIDE_HORIZONTAL_NAPALM_VELOCITY_2 = 0.024f;
		public static int I_SLIDE_HORIZONTAL_NAPALM_SHAKE_X_MAX = 5;
		public static int F_SLIDE_HORIZONTAL_NAPALM_START_POINT_OFFSET_Y = 200;
		public static int F_SLIDE_HORIZONTAL_NAPALM_END_POINT_OFFSET_Y = 150;
		public static int F_SLIDE_HORIZONTAL_NAPALM_MIDDLE_POINT_OFFSET_Y = 200;

		public static string S_SLIDE_HORIZONTAL_NAPALM_TILENAME_IMPACT = "IMPACT_Multi";
		
		public static string S_SLIDE_HORIZONTAL_NAPALM_SOUNDNAME_ONE_KILLED = "worker_dead_01_bolt";
		public static string S_SLIDE_HORIZONTAL_NAPALM_SOUNDNAME_SMALL_GROUP_KILLED = "worker_dead_02_bolt";
		public static string S_SLIDE_HORIZONTAL_NAPALM_SOUNDNAME_MEDIUM_GROUP_KILLED = "worker_dead_03_bolt";
		public static string S_SLIDE_HORIZONTAL_NAPALM_SOUNDNAME_BIG_GROUP_KILLED = "worker_dead_04_bolt";
		
		public static float F_HORIZONTAL_MORTAR_TIME_BETWEEN_SHOTS = 0.7f; 
		public static int F_HORIZONTAL_MORTAR_DISTANCE_BETWEEN_SHOTS = 100;
		public static float F_HORIZONTAL_MORTAR_PROJECTILE_VELOCITY = 500f;
		public static float F_HORIZONTAL_MORTAR_MIN_SCALE = 0.7f;
		public static float F_HORIZONTAL_MORTAR_MAX_SCALE = 1.0f;
		/// <summary>
		/// Reads F_HORIZONTAL_MINES_MAX_SCALE, not the mortar's own max scale: 1.0 / 400 = 0.0025.
		/// Changing F_HORIZONTAL_MORTAR_MAX_SCALE does not affect it.
		/// </summary>
		public static float F_HORIZONTAL_MORTAR_MAX_SCALE_COEFF = ConfPowers.F_HORIZONTAL_MINES_MAX_SCALE / 400f;
		public static string S_HORIZONTAL_MORTAR_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_HORIZONTAL_MORTAR_TILENAME_PROJECTILE = "SHOOT_Roquette";
		public static string S_HORIZONTAL_MORTAR_TILENAME_PROJECTILE_SHADOW = "SHOOT_Roquette_Shadow";
		public static string S_HORIZONTAL_MORTAR_TILENAME_EXPLOSION = "EXPLOSION_Bomb";
		public static string S_HORIZONTAL_MORTAR_EXPLOSION_SOUND = "Explosion_Mortier";
		
		public static float F_SLIDEDOWN_MINES_TIME_BETWEEN_SHOTS = 0.2f; 

		public static int F_SLIDEDOWN_MINES_DISTANCE_BETWEEN_SHOTS = 60;
		
		public static float F_SLIDEDOWN_MINES_PROJECTILE_VELOCITY = 400f;
		
		public static float F_SLIDEDOWN_MINES_PROJECTILE_LIFETIME = 30.0f;
		
		public static float F_SLIDEDOWN_MINES_MIN_SCALE = 0.7f;
		public static float F_SLIDEDOWN_MINES_MAX_SCALE = 1.0f;
		/// <summary>
		/// Also derived from the horizontal mines max scale: 1.0 / 400 = 0.0025. It depends on that
		/// field being initialized earlier in the class.
		/// </summary>
		public static float F_SLIDEDOWN_MINES_MAX_SCALE_COEFF = ConfPowers.F_HORIZONTAL_MINES_MAX_SCALE / 400f;
		public static string S_SLIDEDOWN_MINES_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_SLIDEDOWN_MINES_TILENAME_PROJECTILE = "POWER_Mine";
		public static string S_SLIDEDOWN_MINES_TILENAME_EXPLOSION = "EXPLOSION_Mortier";
		
		public static float F_SLIDE_DOWN_SHURIKEN_TIME_BETWEEN_SHOTS = 0.15f;
		
		public static float F_SLIDE_DOWN_SHURIKEN_VELOCITY = 650f;
		
		public static float F_SLIDE_DOWN_SHURIKEN_SCALE_DURATION = 0.16f;
		
		public static string S_PINCH_NAPALM_EXPLOSION_NAME = "EXPLOSION_Napalm_Big";
		
		public static float F_PINCH_TRAP_BLINK_DURATION = 0.5f;
		
		public static float F_DOUBLE_SLIDE_MORTAR_TIME_BETWEEN_SHOTS = 0.5f;
		
		/// <summary>
		/// Declared float, while the other distance-between-shots fields are int. The int literal
		/// 60 converts implicitly to 60f.
		/// </summary>
		public static float F_DOUBLE_SLIDE_MORTAR_DISTANCE_BETWEEN_SHOTS = 60;
		
		public static float F_DOUBLE_SLIDE_MORTAR_PROJECTILE_VELOCITY = 400f;
		
		public static float F_DOUBLE_SLIDE_MORTAR_PROJECTILE_LIFETIME = 30.0f;
		
		public static float F_DOUBLE_SLIDE_MORTAR_MIN_SCALE = 0.7f;
		public static float F_DOUBLE_SLIDE_MORTAR_MAX_SCALE = 1.0f;
		/// <summary>
		/// Derived from F_HORIZONTAL_MINES_MAX_SCALE: 1.0 / 400 = 0.0025.
		/// F_DOUBLE_SLIDE_MORTAR_MAX_SCALE plays no part in it.
		/// </summary>
		public static float F_DOUBLE_SLIDE_MORTAR_MAX_SCALE_COEFF = ConfPowers.F_HORIZONTAL_MINES_MAX_SCALE / 400f;
		public static string S_DOUBLE_SLIDE_MORTAR_TILENAME_BUNKER_SHOOT = "SHOOT_Gun";
		public static string S_DOUBLE_SLIDE_MORTAR_TILENAME_PROJECTILE = "SHOOT_Roquette";
		public static string S_DOUBLE_SLIDE_MORTAR_TILENAME_PROJECTILE_SHADOW = "SHOOT_Roquette_Shadow";
		public static string S_DOUBLE_SLIDE_MORTAR_TILENAME_EXPLOSION = "EXPLOSION_Bomb";
		public static string S_DOUBLE_SLIDE_MORTAR_EXPLOSION_SOUND = "Explosion_Mortier";
		
		public static float F_DOUBLESLIDE_HELICOPTER_TIME_BETWEEN_SHOTS = 0.13f;
		
		public static float F_DOUBLESLIDE_HELICOPTER_VELOCITY = 0.012f;
		public static string S_DOUBLESLIDE_HELICOPTER_TILENAME_IMPACT = "IMPACT_Multi";
		public static float F_DOUBLESLIDE_HELICOPTER_MAX_ANGLE = 1.0f;
		
		public static string S_DOUBLESLIDE_HELICOPTER_SOUNDNAME_ONE_KILLED = "worker_dead_01_bolt";
		public static string S_DOUBLESLIDE_HELICOPTER_SOUNDNAME_SMALL_GROUP_KILLED = "worker_dead_02_bolt";
		public static string S_DOUBLESLIDE_HELICOPTER_SOUNDNAME_MEDIUM_GROUP_KILLED = "worker_dead_03_bolt";
		public static string S_DOUBLESLIDE_HELICOPTER_SOUNDNAME_BIG_GROUP_KILLED = "worker_dead_04_bolt";
		
		/// <summary>
		/// Start and end angles form a pair, with the start value (about 0.349) below the end value
		/// (about 0.872).
		/// </summary>
		public static float F_DOUBLESLIDEDOWN_NUKE_ANGLE_START = 0.3488889f;
		
		public static float F_DOUBLESLIDEDOWN_NUKE_ANGLE_END = 0.87222224f;
		
		public static int F_DOUBLESLIDEDOWN_NUKE_BOMB_POSITION_Y = 350;
		
		/// <summary>
		/// This and the bomb position Y and speed values are ints despite the F_ prefix, so they
		/// hold only whole numbers.
		/// </summary>
		public static int F_DOUBLESLIDE_ET_EPSILON = 20;
		
		public static float F_DOUBLESLIDE_ET_BEHAVIOR_TIME = 0.7f;
		
		public static int F_DOUBLESLIDE_ET_SPEED = 300;

	}
}
