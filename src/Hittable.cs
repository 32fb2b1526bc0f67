/*
 * Numbers hittable kinds in two adjacent ranges, characters 0 to 2 and props 3 and 4, with -1 for
 * none.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using HillsOfGloryPSM.Input;


namespace HillsOfGloryPSM
{
    public enum EHittable
    {
        E_HITTABLE_NONE = -1,

        E_HITTABLE_FIRST = 0,

        E_HITTABLE_CHAR_FIRST   = E_HITTABLE_FIRST,
        E_HITTABLE_CHAR_SOLDIER = E_HITTABLE_CHAR_FIRST,
        E_HITTABLE_CHAR_TANK,
        E_HITTABLE_CHAR_TRUCK,
        E_HITTABLE_CHAR_NUM,

        /// <summary>
        /// Reuses the character end value 3 as the first prop, so E_HITTABLE_NUM (5) counts every
        /// kind.
        /// </summary>
        E_HITTABLE_PROP_FIRST       = E_HITTABLE_CHAR_NUM,
        E_HITTABLE_PROP_NO_Z_BUFFER = E_HITTABLE_PROP_FIRST,
        E_HITTABLE_PROP_WITH_Z_BUFFER,
        E_HITTABLE_PROP_NUM,
        E_HITTABLE_NUM = E_HITTABLE_PROP_NUM,
    };
}
