namespace HillsOfGloryPSM
{
using System;

/// <summary>
/// Base of every stage. InitScene creates the Scene, and Init(stageExit) stores the exit stage
/// before running the stage's own Init.
/// </summary>
public abstract class AbstractStage : IDisposable {
    protected string _stageName;
 	
    protected string _musicalTheme;
 	
    protected Scene _Scene;

    public abstract bool IsFinished { get; }

    // Called in Thread Render / Update
    public AbstractStage(string name)
    {
        _stageName = name;
    }
    
    // Called in Thread Render / Update
    public AbstractStage(string name, string musicalTheme)
    {
        _stageName = name;
        _musicalTheme = musicalTheme;
    }

    // Called in Thread Render / Update
    public String StageName
    {
        get
        {
            return _stageName;
        }
    }

    // Called in Thread Render / Update
    public String MusicalTheme
    {
        get
        {
            return _musicalTheme;
        }
    }
    
    public Scene Scene
    {
    	get
    	{
    		return (_Scene);
    	}
    }
    
    protected AbstractExitStage _stageExit = null;
 	
    // Called in Thread Render / Update
    public virtual bool Init(AbstractExitStage stageExit)
    {
        // Stored before Init() so that overrides can already read _stageExit.
        _stageExit = stageExit;
        return Init();
    }
    
    public virtual bool InitScene()
    {
    	_Scene = new Scene();
    	
    	return (true);
    }
    
    // Called in Thread Render / Update
    public abstract bool Init();
    public abstract string GetExitName();  
    public abstract void PostInit();
    public abstract void Start();
    public abstract void Term();
    public abstract bool Restart();
    public abstract bool Pause();
    public abstract void Resume();
    public abstract bool Update();
    public abstract bool Render();

    
 
 	// Called in Thread Render
    public virtual void Dispose()
    {
        // Needs InitScene to have run first, since _Scene stays null until then.
        _Scene.Dispose();
    }
}
}
