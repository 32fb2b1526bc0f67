/*
 * Swaps one stage for another, one step per Update call, using a small state machine. It passes
 * through a first displayed frame, then builds the new stage's scene and disposes the old stage,
 * then calls Init and then PostInit on the new stage. After each of those steps it pauses for two
 * updates. IsFinished turns true once the loaded state is reached. StageToLoad and StageToUnLoad
 * must be set before the second Update after Init, because both are dereferenced then without a
 * null check.
 */
namespace HillsOfGloryPSM
{
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using System.Collections.Generic;

public abstract class AbstractLoadingStage : AbstractStage
{
    /// <summary>
    /// eWaitSomeFrame is a pause state entered through Wait; the step to run after the pause is
    /// held in _oldLoadingState.
    /// </summary>
    enum eLoadingState
    {
        eWaitSomeFrame = 0,
        eNoStarted = 1,
        eFirstFrameDisplay,
        eUnloadPhase,
        eInitSounds,
        eInitStage,
        ePostInitStage,
        eLoaded
    }
    
    // Called in Thread Render / Update
    public AbstractLoadingStage(string name) : base(name)
    {
    }
    
    // Called in Thread Render / Update
    public AbstractLoadingStage(string name, string musicalTheme) : base(name, musicalTheme)
    {
    }

    public AbstractStage StageToLoad
    {
        get
        {
            return _stageToLoad;
        }

        set
        {
            _stageToLoad = value;
        }
    }

    public AbstractStage StageToUnLoad
    {
        get
        {
            return _stageToUnLoad;
        }

        set
        {
            _stageToUnLoad = value;
        }
    }

    public List<string> TextureToKeep
    {
        get
        {
            return _textureToKeep;
        }

        set
        {
            _textureToKeep = value;
        }
    }

    public string SoundLoading
    {
        get
        {
            return _soundLoading;
        }

        set
        {
            _soundLoading = value;
        }
    }

    /// <summary>
    /// Number of updates left in the current pause; Wait sets it to 2 and UpdateLoad counts it
    /// down.
    /// </summary>
    private uint _frameToWaitCountdown;
    /// <summary>
    /// State to return to when a pause ends; Wait stores the state that has already been advanced,
    /// so the pause sits between two steps.
    /// </summary>
    private eLoadingState _oldLoadingState = eLoadingState.eNoStarted;
    
    private List<string>	_textureToKeep = null;
    private AbstractStage	_stageToLoad = null;
    private AbstractStage	_stageToUnLoad = null;
    private eLoadingState _currentLoadingState = eLoadingState.eNoStarted;
    
    private string _soundLoading;

    private uint _idSound = 0;
    
        public override bool IsFinished { get { return (_currentLoadingState == eLoadingState.eLoaded); } }
    // Called in Thread Render / Update 
    
    public override bool Init()
    {
        // No stage work of its own; base.Init(stageExit) calls this override, so it must return
        // true for the load to start.
        return true;
    }
    
    // Called in Thread Render / Update
    public override bool Init(AbstractExitStage stageExit)
    {
        bool ret = base.Init(stageExit);
        // Reset after base.Init so the machine always restarts from the beginning, which lets one
        // loading stage be reused for several swaps.
        _currentLoadingState = eLoadingState.eNoStarted;
        return ret;
    }
 
 	// Called in Thread Render
    public override void Dispose()
    {
        base.Dispose();
    }
    
    // Called in Thread Render / Update
    public override bool Update()
    {
        UpdateLoad();
       
        return true;
    }

    /// <summary>
    /// Example: the frame-display step sets eUnloadPhase and then calls Wait, which saves
    /// eUnloadPhase; the next Update counts 2 to 1, the one after counts 1 to 0 and restores
    /// eUnloadPhase. Each step therefore costs one update plus two idle ones.
    /// </summary>
    private void Wait()
    {
        _frameToWaitCountdown = 2;
        _oldLoadingState = _currentLoadingState;
        _currentLoadingState = eLoadingState.eWaitSomeFrame;
    }
    
    private void WaitOver()
    {
        _currentLoadingState = _oldLoadingState;
    }

   
   
   // Called in Thread Render / Update
    private void UpdateLoad()
    {       
        if (_currentLoadingState == eLoadingState.eWaitSomeFrame)
        {
            _frameToWaitCountdown--;
            if (_frameToWaitCountdown == 0)
            {
                WaitOver();
            }
        }
        else
        if (_currentLoadingState == eLoadingState.eNoStarted)
        {
            // The first Update does no loading work, so at least one update passes before the
            // scene is built and the old stage is disposed.
            _currentLoadingState = eLoadingState.eFirstFrameDisplay;
        }
        else
        if (_currentLoadingState == eLoadingState.eFirstFrameDisplay)
        {
            _currentLoadingState = eLoadingState.eUnloadPhase;
            // The new stage's scene is created before the old stage is disposed, so at no point
            // are both stages without a scene.
            _stageToLoad.InitScene();
            _stageToUnLoad.Dispose();
            Wait();
        }
        else
        if (_currentLoadingState == eLoadingState.eUnloadPhase)
        {
            // This step only advances the state and pauses; it does no work of its own.
            _currentLoadingState = eLoadingState.eInitSounds;   
            Wait();
        }
        else
        if (_currentLoadingState == eLoadingState.eInitSounds)
        {
            _currentLoadingState = eLoadingState.eInitStage;
            _stageToLoad.Init();
            Wait();
        }
        else
        if (_currentLoadingState == eLoadingState.eInitStage)
        {
            _currentLoadingState = eLoadingState.ePostInitStage;
            _stageToLoad.PostInit();
            Wait();
        }
        else
        if (_currentLoadingState == eLoadingState.ePostInitStage)
        {
            // Terminal state: later Update calls match no branch, so the state stays at eLoaded
            // and IsFinished stays true.
            _currentLoadingState = eLoadingState.eLoaded;
        }
    }
}
}
