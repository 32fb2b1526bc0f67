/*
 * Base for objects drawn through Display and ordered by GetSortValue.
 */
namespace HillsOfGloryPSM
{
public abstract class Renderable
{
    public abstract void Display();
    
    public abstract float GetSortValue();
    
    public Renderable()
    {
    }
}
}
