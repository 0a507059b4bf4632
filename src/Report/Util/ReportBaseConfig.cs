/*
 * Defines the XML shape of the MaxReports.config file and a static accessor that loads it from a
 * configured directory. Every public property of ReportInitPathFactory calls initPath first.
 * initPath deserializes the file again only when its last write time is newer than the last load,
 * and otherwise reuses the cached object. setReportConfigPath must run before any read, because
 * the file path is built from that directory.
 */
using System;

namespace MaxReports.Report.Util
{
  using System.Xml.Serialization;

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("MaxReportsConfig", Namespace="", IsNullable=false)]
  public class MaxReportsConfigType {
    
    /// <remarks/>
    public BaseConfInfoType BaseConfInfo;
  }
    /// <remarks/>
  public class BaseConfInfoType {
    
    /// <remarks/>
    public string ReportHome;
    
    public string ReportProjectName;
    public string ReportViewVer;
    public string DbConnectionString;
    
    /// <remarks/>
    public ReportDebugInfoType ReportDebugInfo;
  }
  
  /// <remarks/>
  public class ReportDebugInfoType {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int ReportDebugLevel;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ReportDebugLevelSpecified;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ReportDebugFile;
  }

	/// <summary>
	/// ReportInitPathFactory 的摘要说明。
	/// </summary>
	public sealed class ReportInitPathFactory
	{
	/// <summary>
	/// Cached configuration shared by all callers; it stays null until the first successful load.
	/// </summary>
	private static MaxReportsConfigType ReportConf=null;
	/// <summary>
	/// Ticks of the file's last write time at the last load; a value of 0 forces the next initPath
	/// to reload.
	/// </summary>
	private static long lastmodiproject=0 ;
	private static string ReportBaseConfigPath=null;
	/// <summary>
	/// A value whose second character is ':' counts as absolute, so 'C:/rep' is absolute while
	/// 'rep' and 'C' are not.
	/// </summary>
	public static bool checkPathisall(string pathvalue)
	{
		if(pathvalue==null) return false;
		if(pathvalue.Length<2) return false;
		string tmpValue=pathvalue.Substring(1,1);
		if(tmpValue.Equals(":")) return true;
		return false;
	}
	public static string getReportConfigPath()
	{
		return ReportBaseConfigPath;
	}
	/// <summary>
	/// The value must be non-null, since EndsWith is called on it. Resetting the timestamp makes
	/// the next read load from the new directory, and 'D:/cfg' is stored as 'D:/cfg/'.
	/// </summary>
	public static void setReportConfigPath(string value)
	{
		ReportBaseConfigPath=value;
		lastmodiproject=0;
		//检查路径最后一个字符,为\加上/,什么也不是加上/
		if(!ReportBaseConfigPath.EndsWith("/"))
				ReportBaseConfigPath+="/";	
	}

  	/// <summary>
		/// 得到设置的SysReport项目目录
		/// </summary>
		public static string ReportHome
		{
			get
			{
				initPath();
				// A relative ReportHome such as 'home' under config path 'D:/cfg/' becomes
				// 'D:/cfg/home/'. An absolute one only gains a trailing '/', and a null or empty
				// value comes back as '/'.
				string	value=ReportConf.BaseConfInfo.ReportHome;
				//检查路径值是否正确如果为空或无长度值丢空
				if (value!=null&&value.Length>0)
					if(!checkPathisall(value))
						value=ReportBaseConfigPath+value;
				//检查路径最后一个字符,为\加上/,什么也不是加上/
				if(value==null||!value.EndsWith("/"))
						value+="/";
				return value;
				
			}
		}
		
		/// <summary>
		/// 得到设置的项目名称。
		/// </summary>
		public static string SysReportProjectName
		{
			get
			{
				initPath();
				return ReportConf.BaseConfInfo.ReportProjectName;
				
			}
		}

		/// <summary>
		/// 得到设置的浏览器控件的版本号
		/// </summary>
		public static string SysReportViewVer
		{
			get
			{
				initPath();
				return ReportConf.BaseConfInfo.ReportViewVer;
			}
		}
		/// <summary>
		/// 得到设置的SysReport系统的调试级别
		/// </summary>
		public static int SysReportDebugLevel
		{
			get
			{
				initPath();
				// Throws NullReferenceException when the file has no ReportDebugInfo element,
				// because that object is then null.
				return ReportConf.BaseConfInfo.ReportDebugInfo.ReportDebugLevel;
			}
		}

		/// <summary>
		/// 得到设置的SysReport系统的调试输出文件名
		/// </summary>
		public static string SysReportDebugFile
		{
			get
			{
				initPath();
				// Relative names are resolved against the config directory as ReportHome is, but
				// no trailing '/' is added, and null or empty values are returned unchanged.
				string value=ReportConf.BaseConfInfo.ReportDebugInfo.ReportDebugFile;
				//检查路径值是否正确如果为空或无长度值丢空
				if (value!=null&&value.Length>0)
					if(!checkPathisall(value))
						value=ReportBaseConfigPath+value;
				return value;
			}
		}

		private	static	void initPath()
		{
			string path=ReportBaseConfigPath+"MaxReports.config";
			
			System.IO.FileInfo fi=new System.IO.FileInfo(path);
			// A missing file is an error only before the first load; after that, the cached
			// configuration keeps being served.
			if(!fi.Exists)
				if(ReportConf==null) throw new System.Exception("无法读取报表配置文件！"+path);
				else return ;

			// Skips parsing when the file has not been written since the last load.
			if(lastmodiproject>=fi.LastWriteTime.Ticks)
				return ;
			
			System.Xml.Serialization.XmlSerializer mySerializer = 
				new System.Xml.Serialization.XmlSerializer(typeof(MaxReportsConfigType));
			
			System.Xml.XmlTextReader myXmlReader=null;
			try 
			{
				myXmlReader= new System.Xml.XmlTextReader(path);
				// With XmlResolver cleared, the reader does not fetch external resources such as
				// DTDs while loading the file.
				myXmlReader.XmlResolver=null;
				ReportConf=(MaxReportsConfigType) mySerializer.Deserialize(myXmlReader);
							
			} catch(System.Exception e)
			{
				// On failure, the cache is cleared and the reader closed, then the error is
				// rethrown carrying the original text. The next call tries the load again.
				ReportConf=null;
				if(myXmlReader!=null) myXmlReader.Close();
				throw new System.Exception(e.ToString());
			}
			if(myXmlReader!=null) myXmlReader.Close();

			if(ReportConf==null) throw new System.Exception("无法读取报表配置文件！"+
					path+" == "+
					fi.Directory.FullName);
			
			// Recorded only after a successful load, so a failed parse does not mark the file as
			// current.
			lastmodiproject=fi.LastWriteTime.Ticks;
		}

		public static string DbConnectionString
		{
			get
			{
				initPath();
				return ReportConf.BaseConfInfo.DbConnectionString;
			}
		}
	}
}
