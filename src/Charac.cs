namespace HillsOfGloryPSM
{
    //! Charac is a basic structure storing mathematical values as
    //! base values and current ratios.
    //! The returned value will always be based on a multiplication
    //! between the ratio and the base value.
    //!
    //! @ingroup aup_fw_uttools
    public class Charac
    {
        private float m_fBaseValue;
        private float m_fCurrentRatio;

        public Charac(float fBaseValue)
        {
            m_fBaseValue = fBaseValue;
            m_fCurrentRatio = 1.0f;
        }


        public void SetBaseValue(float fBaseValue)
        {
            m_fBaseValue = fBaseValue;
        }

        public void SetRatio(float fRatio)
        {
            // Ratios stack additively, not multiplicatively: from 1.0, SetRatio(1.5f) twice gives
            // 2.0, not 2.25. Only ResetRatio brings it back to 1.0.
            m_fCurrentRatio += fRatio - 1.0f;
        }

        public void ResetRatio()
        {
            m_fCurrentRatio = 1.0f;
        }

        public float GetValue()
        {
            return m_fBaseValue * m_fCurrentRatio;
        }

        public float GetBaseValue()
        {
            return m_fBaseValue;
        }

        public float GetRatio()
        {
            return m_fCurrentRatio;
        }

        /// <summary>
        /// With a base of 10 and a ratio of 1.5 this gives 5. It is negative when the ratio is
        /// below 1.
        /// </summary>
        public float GetDiffValue()
        {
            return GetValue() - GetBaseValue();
        }
    }

}
