/*
 * Read-only parameter object for IXmlBuilderParamter. The parameterless and path-only constructors
 * leave the other values at their initializers: string fields empty, Duration at -1, the material
 * array and template null, and the enum values at their zero value. The nine-argument constructor
 * fills everything except PrtpPath.
 */
using PrtpTemplate;

namespace PrtpIF
{
    class XmlBuilderParamter : IXmlBuilderParamter
    {  
        public XmlBuilderParamter()
        { }

        public XmlBuilderParamter(string prtpPath)
        { m_prtpPath = prtpPath; }
        
        /// <summary>
        /// Does not assign m_prtpPath, so objects built this way report an empty PrtpPath.
        /// </summary>
        public XmlBuilderParamter(
            string[] materialList,
            IPrtpTemplate prtpTemplate,
            string bgmPath,
            string vmpPath,
            string lang,
            MakeType  makeType,
            OrderType orderType,
            DurationType durationType,
            int duration
            )
        {
            m_materialList = materialList;
            m_prtpTemplate = prtpTemplate;
            m_bgm = bgmPath;
            m_vmpPath = vmpPath;
            m_lang = lang;
            m_makeType = makeType;
            m_OrderType = orderType;
            m_durationType = durationType;
            m_Duration = duration;
        }
        
        private string[]  m_materialList;
        public string[] MaterialList
        { get { return m_materialList; } }
        
        private IPrtpTemplate m_prtpTemplate;
        public IPrtpTemplate PrtpTemplate 
        { get { return m_prtpTemplate; } }
        
        private string m_bgm = string.Empty;
        public string Bgm 
        { get { return m_bgm; } }
        
        private string m_vmpPath = string.Empty;
        public string VmpPath 
        { get { return m_vmpPath; } }

        private string m_prtpPath = string.Empty;
        public string PrtpPath
        { get { return m_prtpPath; } }
        
        private string m_lang = string.Empty;
        public string Lang 
        { get { return m_lang; } }

        /// <summary>
        /// Stays at -1 unless the nine-argument constructor supplies a duration.
        /// </summary>
        private int m_Duration = -1;
        public int Duration
        { get { return m_Duration; } }

        private MakeType m_makeType;
        public MakeType MakeType
        { get { return m_makeType; } }

        private OrderType m_OrderType;
        public OrderType OrderType
        { get { return m_OrderType; } }

        private DurationType m_durationType;
        public DurationType DurationType
        { get { return m_durationType; } }
    }
}
