using Sce.PlayStation.Core;
using HillsOfGloryPSM.Input;

namespace HillsOfGloryPSM {
    /// <summary>
    /// An unset field of this type defaults to 0, which is eCallbackTriggerNever.
    /// </summary>
    public enum AnimationsCallbackTrigger : int {
        eCallbackTriggerNever = 0,
        eCallbackTriggerAtAnimationsEnds = 1,
        eCallbackTriggerAfterDuration = 2,
        eCallbackTriggerAtAnimationEndsAfterDuration = 3,
        eCallbackTriggerAtAnimationEndsAndAfterDuration = 4,
        eCallbackTriggerAuto = 5,
    }

    /// <summary>
    /// An unset Direction field defaults to eLeft, since eLeft is 0.
    /// </summary>
    public enum Direction {
        eLeft = 0,
        eRight = 1,
        eUp = 2,
        eDown = 3
    }

    public enum HeroId
    {
        E_HERO_1, // don't change order
        E_HERO_2,
        E_HERO_3,
        E_HERO_4,
        E_HERO_5,
        E_HERO_6,
        E_HERO_7,
        E_HERO_8,
        E_HERO_9,
        E_HERO_10,
        E_HERO_11,
        E_HERO_12,
        E_HERO_13,
        /// <summary>
        /// Equals the hero count (13) only while it stays the last entry, so add new heroes above
        /// it.
        /// </summary>
        E_HERO_COUNT,
    };
}

namespace HillsOfGloryPSM.Collections {
    public interface IState {
        /// <summary>
        /// Callback appelé au fait d'entrer dans l'état
        /// </summary>
        /// <returns>true si l'état à démarré correctement</returns>
        bool StartState();

        /// <summary>
        /// Callback appelé pour sortir de l'état
        /// </summary>
        /// <returns>true si l'état a finit sa transition normalement</returns>
        bool FinishState();
    }

    public interface IStateTransition {
        IState From { get; }
        IState To { get; }

        void InitState(IState from, IState To);

        /// <summary>
        /// Fonction appelé pour déclencher la récursion dans la machine à état finis
        /// </summary>
        bool TriggerTransition();
    }
}
