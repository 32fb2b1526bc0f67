/*
 * Infantry controller: it passes the map, tiles bank and template to CharacterController and tags
 * itself E_HITTABLE_FIRST, the type that CharactersManager gives Soldier and Officer units.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
    public class SoldierController : CharacterController
    {
        public SoldierController(
                            WWIIMap pWWIIMap,
                            TilesBank pTilesBank,
                            UnitTypeConfig pSoldierTypeConfig)
                            :base(
                            pWWIIMap,
                            pTilesBank,
                            pSoldierTypeConfig)
        {
            SetHittabletype(EHittable.E_HITTABLE_FIRST);
        }
    }
}
