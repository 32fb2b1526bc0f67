/*
 * Core contracts: a per-update Update, an Init/Term lifecycle on top of it for game loop objects,
 * debug drawing with a render matrix, and a factory that creates behaviours for a character.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
    public interface IUpdatable
    {
        bool Update();
    }

    public interface IGameLoopObject : IUpdatable
    {
        bool Init();
        bool Term();
    }

    public interface IDebugDrawable
    {
        void Draw(ref GraphicsContext graphics, ref ShaderProgram program, Matrix4 renderMatrix);
    }

    public interface BehaviorFactory
    {
        AbstractBehavior CreateBehavior(CharacterController pCharacter);
    }
}
