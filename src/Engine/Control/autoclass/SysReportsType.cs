/*
 * Classes mapped by XmlSerializer to the SysReports configuration document, with SysReportsType as
 * the root. Fields marked XmlAttribute map to attributes and unmarked fields map to child
 * elements. Each bool field ending in Specified follows the serializer's convention for its
 * matching value field: it records whether that attribute was present, so an absent value can be
 * told apart from 0. DataSourceFactory, ParamFactory and FunctionFactory each wrap one of these
 * objects.
 */
namespace MaxReports.Engine.Control.autoclass {
    using System.Xml.Serialization;

    /// <summary>
    /// The root element must be named SysReports and have no namespace; its sections are child
    /// elements, and any missing section stays null.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SysReports", Namespace="", IsNullable=false)]
    public class SysReportsType {
        
        public ReportServerType ReportServer;
        
        public BaseDataConnectionType BaseDataConnection;
        
        public DataSourceSetsType DataSourceSets;
        
        public ReportsType Reports;
        
        /// <summary>
        /// The global parameter list that DataSourceFactory searches by name to resolve a data
        /// source's parameters.
        /// </summary>
        public ParamsType Params;
        
        public FunctionsType Functions;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Sysversion;
        
        /// <summary>
        /// Tells an absent Sysversion attribute apart from a value of 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SysversionSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProductType;
    }
    
    /// <summary>
    /// Every connection setting, including the port, is kept as a string, so none is checked as a
    /// number here.
    /// </summary>
    public class ReportServerType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServerHost;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServerUserName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServerUserPassword;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServerPort;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServerPath;
    }
    
    /// <summary>
    /// The message and description are child elements and the other fields are attributes;
    /// FunctionFactory reads these same fields.
    /// </summary>
    public class FunctionType {
        
        public string FunMessage;
        
        public string FunDescInfo;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ResultType;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResultTypeSpecified;
    }
    
    public class FunctionsType {
        
        /// <summary>
        /// XmlElement on an array means each function is a repeated &lt;Function&gt; child directly
        /// under this element, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Function")]
        public FunctionType[] Function;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
    }
    
    /// <summary>
    /// Type holds the code that ParamFactory maps to a name and uses to format values.
    /// </summary>
    public class ParamType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Type;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value;
    }
    
    public class ParamsType {
        
        /// <summary>
        /// Each parameter is a repeated &lt;Param&gt; child, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Param")]
        public ParamType[] Param;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
    }
    
    /// <summary>
    /// Schedule fields, each an int attribute with its own Specified flag, so any subset can be
    /// left out.
    /// </summary>
    public class RunTimeOperationType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int TimeType;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeTypeSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int weekNum;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool weekNumSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int dayNum;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dayNumSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int hourNum;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hourNumSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int minuteNum;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool minuteNumSpecified;
    }
    
    /// <summary>
    /// Carries only a name, used by ReportType to point at data sources, parameters and functions
    /// defined elsewhere in the document.
    /// </summary>
    public class OnlyNameType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;
    }
    
    public class ReportType {
        
        /// <summary>
        /// XmlArrayItem means a &lt;UseSources&gt; wrapper element holding &lt;UseSource
        /// Name="..."/&gt; items; the two lists below follow the same pattern with their own
        /// wrapper and item names.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("UseSource", IsNullable=false)]
        public OnlyNameType[] UseSources;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ReportParam", IsNullable=false)]
        public OnlyNameType[] ReportParams;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ReportFunction", IsNullable=false)]
        public OnlyNameType[] ReportFunctions;
        
        public RunTimeOperationType RunTimeOperation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Path;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
        
        /// <summary>
        /// Type, AutoRun and AutoRunType are ints with Specified flags; AlreadyRun below is kept as
        /// a string.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Type;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AutoRun;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoRunSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AutoRunType;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoRunTypeSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AlreadyRun;
    }
    
    public class ReportsType {
        
        /// <summary>
        /// Each report is a repeated &lt;Report&gt; child, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Report")]
        public ReportType[] Report;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
    }
    
    public class DataParamType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value;
        
        /// <summary>
        /// Underscore-separated numbers that DataSourceFactory reads by position, such as "2_5_1"
        /// for the first, second and third fields.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type;
    }
    
    /// <summary>
    /// The master source name and the two index-name strings are kept exactly as written, unparsed.
    /// </summary>
    public class MastSourceType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MastSourceName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MastIndexName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DetailIndexName;
    }
    
    public class DataSourceType {
        
        /// <summary>
        /// Base64 text that DataSourceFactory.SourceSQL decodes into the SQL text.
        /// </summary>
        public string SourceDesc;
        
        public string DesignSourceDesc;
        
        public MastSourceType MastSource;
        
        /// <summary>
        /// Items appear as &lt;DataParam&gt; elements inside a &lt;DataParams&gt; wrapper;
        /// DataSourceFactory's cursor walks this array in order.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("DataParam", IsNullable=false)]
        public DataParamType[] DataParams;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SourceName;
        
        /// <summary>
        /// May be absent; DataSourceFactory.SourceInstanceName fills it from SourceName the first
        /// time it is read.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SourceInstanceName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
        
        /// <summary>
        /// Read by DataSourceFactory.SourceType, documented there as 0 for a stored procedure and 1
        /// for SQL text.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Type;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ParentSourceName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Path;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ExpandClass;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string VisibleSQL;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Active;
    }
    
    public class DataSourceSetsType {
        
        /// <summary>
        /// Each data source is a repeated &lt;DataSource&gt; child, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DataSource")]
        public DataSourceType[] DataSource;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName;
    }
    
    /// <summary>
    /// Driver name, credentials and the active flag are all string attributes.
    /// </summary>
    public class BaseDataConnectionType {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DriverName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UserName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Password;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Active;
    }

}
