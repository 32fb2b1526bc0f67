/*
 * Holds the playback settings for one animation: speed, frame rate, a frame-rate multiplier, a
 * randomize flag and a loop flag, plus the point at which its callback fires. When the trigger is
 * given as Auto, through the third constructor or the ETrigger setter, HandleAutoTrigger turns it
 * into a concrete trigger based on the randomize and loop flags. Those flags must therefore be set
 * before Auto is applied. Properties and the Get/Set methods read and write the same fields, so
 * either style can be used.
 */
namespace HillsOfGloryPSM
{
    public class AnimationData
    {

        #region constructor
           public AnimationData()
        {
            _eTrigger = AnimationsCallbackTrigger.eCallbackTriggerAtAnimationsEnds;
            _speed = 0f;
            _frameRate = 0f;
            _frameRateMultiplier = 1f;
            _isRandomized = false;
            _looping = false;
        }
           /// <summary>
           /// Copies all six fields from copy, so the new instance starts with the same resolved
           /// trigger. A null copy throws NullReferenceException on the first field read.
           /// </summary>
           public AnimationData(AnimationData copy)
           {
               _eTrigger = copy._eTrigger;
               _speed = copy._speed;
               _frameRate = copy._frameRate;
               _frameRateMultiplier = copy._frameRateMultiplier;
               _isRandomized = copy._isRandomized;
               _looping = copy._looping;
           }
           public AnimationData(float speed, float frameRate, bool isRandomized, bool looping,
                                  AnimationsCallbackTrigger trigger = AnimationsCallbackTrigger.eCallbackTriggerAuto)
        {
            _speed = speed;
            _frameRate = frameRate;
            _isRandomized = isRandomized;
            _looping = looping;
            // The randomize and loop flags are assigned above this check because HandleAutoTrigger
            // reads them. _frameRateMultiplier is not set by this constructor and keeps its field
            // initializer of 1.
            if (trigger == AnimationsCallbackTrigger.eCallbackTriggerAuto)
                HandleAutoTrigger();
            else
                _eTrigger = trigger;
        }       
        #endregion

        #region properties
        public AnimationsCallbackTrigger ETrigger
        {
            get
            {
                return _eTrigger;
            }
            set
            {
                // Auto is resolved once, against the flags as they are now. Changing Looping or
                // IsRandomized later does not change the stored trigger.
                if (value == AnimationsCallbackTrigger.eCallbackTriggerAuto)
                {
                    HandleAutoTrigger();
                }
                else
                {
                    _eTrigger = value;
                }
            }
        }
        public float FrameRateMultiplier
        {
            get { return _frameRateMultiplier; }
            set { _frameRateMultiplier = value; }
        }

        public bool IsRandomized
        {
            get { return _isRandomized; }
            set { _isRandomized = value; }
        }
        public bool Looping
        {
            get { return _looping; }
            set { _looping = value; }
        }

        public float Speed
        {
            get { return _speed; }
            set { _speed = value; }
        } 
        #endregion


        #region member variables
        private AnimationsCallbackTrigger _eTrigger;
        private float _speed;
        private float _frameRate;
        /// <summary>
        /// This initializer is the only thing that gives the third constructor a multiplier of 1.
        /// </summary>
        private float _frameRateMultiplier = 1.0f;
        private bool _isRandomized;
        private bool _looping;
        #endregion

        #region methods
        public void SetFramerateMultiplier(float par1)
        {
            _frameRateMultiplier = par1;
        }

        public float GetSpeed()
        {
            return _speed;
        }
        public float GetFramerateMultiplier()
        {
            return _frameRateMultiplier;
        }
        public bool GetLooping()
        {
            return _looping;
        }
        public bool GetRandomized()
        {
            return _isRandomized;
        }
        public float GetFramerate()
        {
            return _frameRate;
        }
        public void SetFramerate(float fFrameRate)
        {
            _frameRate = fFrameRate;
        }
        public void SetSpeed(float fSpeed)
        {
            _speed = fSpeed;
        }
        public void SetRandomize(bool bValue)
        {
            _isRandomized = bValue;
        }
        public void SetLooping(bool bValue)
        {
            _looping = bValue;
        }
        public AnimationsCallbackTrigger GetCallbackTrigger()
        {
            return _eTrigger;
        }

        /// <summary>
        /// Randomized takes priority over looping. For example, isRandomized true with looping true
        /// gives AfterDuration, and looping alone gives Never.
        /// </summary>
        private void HandleAutoTrigger()
        {
            if (_isRandomized)
            {
                _eTrigger = AnimationsCallbackTrigger.eCallbackTriggerAfterDuration;
            }
            else if (_looping)
            {
                _eTrigger = AnimationsCallbackTrigger.eCallbackTriggerNever;
            }
            else
            {
                _eTrigger = AnimationsCallbackTrigger.eCallbackTriggerAtAnimationsEnds;
            }
        }
        #endregion

    }
}
