namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
    public class TestProtocolException : Common.MicrotoxOmniException
    {
        /// <summary>
        /// The code name is also passed to the base exception as its message, so renaming a member
        /// changes the message text.
        /// </summary>
        public enum Code
        {
            DatabaseQueryFailure,
            ProtocolReadFailure,
            ProtocolSaveFailure,
            ProtocolDeleteFailure,
            TestTimesInvalid,
            DilutionFactorInvalid,
            MaxControlsExceeded,
            MaxSampleRepLengthExceeded,
            InvalidProtocolComparison,
            InvalidInitialConcentration,
            MinSampleRefTox
        }

        private Code m_code;

        public TestProtocolException(Code error) : base(error.ToString()) 
        {
            m_code = error;
        }

        public TestProtocolException(Code error, Common.MicrotoxOmniException.Severity severity) :
            base(error.ToString(), severity) 
        {
            m_code = error;
        }

        public Code ErrorCode
        {
            get
            {
                return m_code;
            }
        }
    }

    /// <summary>
    /// summary holder for use in listing protocols
    /// </summary>
    public class TestProtocolItem
    {
        int m_protocolID=0;
        /// <summary>
        /// This default is never seen, because the only constructor always overwrites it.
        /// </summary>
        string m_instrumentID="_MASTER";
        ProtocolEnum m_protocolType = ProtocolEnum.Basic;
        string m_testName = "";
        string m_testDescription = "";
        TemplateType m_templateType = TemplateType.Master;

        public TestProtocolItem(int protocolID, string instrumentID, 
            string testName, ProtocolEnum protocolType, TemplateType templateType, string testDescription)
        {
            m_protocolID = protocolID;
			m_instrumentID = instrumentID;
			m_testName = testName;
			m_protocolType = protocolType;
			m_templateType = templateType;
			m_testDescription = testDescription;
        }

        public int ProtocolID
        {
            get
            {
                return m_protocolID;
            }
        }

        public string InstrumentID
        {
            get
            {
                return m_instrumentID;
            }
        }

        public string TestName
        {
            get
            {
                return m_testName;
            }
        }

        public ProtocolEnum ProtocolType
        {
            get
            {
                return m_protocolType;
            }
        }

        public TemplateType TestTemplateType
        {
            get
            {
                return m_templateType;
            }
        }
        public string TestDescription
        {
            get
            {
                return m_testDescription;
            }
        }

        /// <summary>
        /// ToString returns the test name, so list controls that bind these items show that name.
        /// </summary>
        public override string ToString()
        {
            return m_testName;
        }
    }
}
