/*
 * Holds the report project as a single shared instance. Every read of Instance reloads the project
 * file if its path changed or it was written after the last successful load. Loading reads the
 * file as text, base64-decodes it, passes the bytes through DBTools.Encrypt, decodes them with the
 * default encoding and deserializes them with XmlSerializer into SysReportsType. Lookups by name
 * are case-insensitive and throw when nothing matches. They return new factory objects that all
 * share the loaded XmlData.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using MaxReports.Engine.Engutil ;
using MaxReports.Engine.Engdebug ;

namespace MaxReports.Engine.Control
{
	public class ReportsListFactory {
		
		private static ReportsListFactory instance;
		
		public static ReportsListFactory Instance {
		    get {
			  // The type lock makes creation and reload happen once at a time. Reloading under the
			  // instance lock also waits for any getReport, getParam or getFunction call, which
			  // lock the same object, so XmlData is not swapped mid-search.
			  lock( typeof( ReportsListFactory ) ) {
				if (instance == null) instance = new ReportsListFactory();
				lock( instance ) instance.loadReportsProject();
				return instance;
			  }
		    }
		  }
		
		readonly string ReportsExt = "ydr";
		/// <summary>
		/// A project path different from the last one forces a reload whatever the timestamp, by
		/// resetting lastmodiproject to 0.
		/// </summary>
		static string oldFilename = "";
		/// <summary>
		/// Tick count of the file's last write time at the last successful load. 0 makes any
		/// existing file count as newer.
		/// </summary>
		long lastmodiproject = 0;
		autoclass.SysReportsType XmlData = null;
		public ReportsListFactory() {
			if ( PrintMessage.traceLow ) PrintMessage.printMessage("装载项目，项目路径：" + MaxReports.Report.Util.ReportInitPathFactory.ReportHome);
			if ( PrintMessage.traceLow ) PrintMessage.printMessage("装载项目，项目名称：" + MaxReports.Report.Util.ReportInitPathFactory.SysReportProjectName);
		}
		
		private void loadReportsProject() {
			//判断是否文件已经修改
			bool ismodiproject = false;
			string Filename= MaxReports.Report.Util.ReportInitPathFactory.ReportHome+
				MaxReports.Report.Util.ReportInitPathFactory.SysReportProjectName
				+"."+ReportsExt;
			FileInfo finfo=new FileInfo(Filename);
			if(!Filename.Equals(oldFilename)){
				ismodiproject=true;
				lastmodiproject=0;
			}
			oldFilename=Filename;
			if(ismodiproject==false)ismodiproject=finfo.LastWriteTime.Ticks>lastmodiproject;
			
			//不需要重新读取文件
			if(ismodiproject==false)return;
			//读取文件
			XmlSerializer deserializer = new XmlSerializer(typeof(autoclass.SysReportsType)) ;
			//------读取数据
			StringBuilder strConvert = new StringBuilder();
			try {
				StreamReader sr = File.OpenText(Filename);
				String line;
				// ReadLine drops line breaks, so the base64 text reaches FromBase64String as one
				// continuous string.
				while ((line=sr.ReadLine())!=null) {
					strConvert.Append(line);
				}
				sr.Close();
			}catch (Exception e) {
				PrintMessage.printMessage("装载项目文件："+MaxReports.Report.Util.ReportInitPathFactory.ReportHome+MaxReports.Report.Util.ReportInitPathFactory.SysReportProjectName+"."+ReportsExt+" 错误！");
				throw new Exception("无法读取报表项目文件："+Filename+":"+e.Message);
			}
			// FromBase64String throws FormatException on text that is not valid base64. That
			// exception is not caught here and propagates out of Instance.
			byte[] readout= Convert.FromBase64String(strConvert.ToString());
			readout = DBTools.Encrypt(readout,readout.Length);
			//------END读取数据
			System.IO.StringReader sr2 = new System.IO.StringReader(System.Text.Encoding.Default.GetString(readout));
			XmlTextReader reader = null;
			autoclass.SysReportsType data = null;
			string error = null;
			try {
			  reader = new XmlTextReader(sr2);
			  // With no resolver, external resources referenced by the document are not fetched
			  // while reading.
			  reader.XmlResolver = null;
			  data = (autoclass.SysReportsType)deserializer.Deserialize(reader);
			}catch (Exception e) {
				PrintMessage.printMessage("装载项目文件："+MaxReports.Report.Util.ReportInitPathFactory.ReportHome+MaxReports.Report.Util.ReportInitPathFactory.SysReportProjectName+"."+ReportsExt+" 错误："+e.Message);
			  data = null ;
			}
			if ( reader != null ) reader.Close() ;
			if ( error != null ) data = null ;
			else error = "";
			if ( data == null ) throw new Exception("无法读取报表项目文件："+Filename+":"+error);
			XmlData = data ;
			if ( PrintMessage.traceLow ) PrintMessage.printMessage("装载项目成功！");
			// The timestamp is recorded only after a successful load, so a failed load is tried
			// again on the next Instance access.
			lastmodiproject=finfo.LastWriteTime.Ticks;

		}
		
		public ReportFactory getReport(string ReportName) {
			lock( this ) {
			  // A null name returns null, but an unknown name throws.
			  if ( ReportName == null ) return null ;
			  autoclass.ReportType Report ;
			  for(int i=0;i<XmlData.Reports.Report.Length;i++){
				Report = (autoclass.ReportType)XmlData.Reports.Report.GetValue(i) ;
				if ( Report.Name.ToUpper().Equals(ReportName.ToUpper())) {
				  return new ReportFactory( XmlData , Report ) ;
				}
			  }
			  throw new Exception("没有找到对应的报表:" + ReportName) ;
			}
		}
		
		public ReportFactory getReport(int ReportIndex){
			lock( this ) {
			  // Indexes start at 0. Anything outside 0..Length-1 throws rather than returning
			  // null.
			  if ( ReportIndex >= 0 && ReportIndex < XmlData.Reports.Report.Length ) {
				autoclass.ReportType Report = (autoclass.ReportType)XmlData.Reports.Report.GetValue(ReportIndex) ;
				return new ReportFactory( XmlData , Report ) ;
			  }else {
				 throw new Exception("错误的报表序列（报表序列从0开始）:" + ReportIndex ) ;
			  }
			}
		}
		
		public int getReportCount() {
			lock( this ) {
			  return XmlData.Reports.Report.Length;
			}
		}
		
		/// <summary>
		/// Searches the project-wide param list, not one report's list. It returns a fresh
		/// ParamFactory on each match.
		/// </summary>
		public ParamFactory getParam(string ParamName) {
			lock( this ) {
				autoclass.ParamType Param ;
				for(int i=0;i<XmlData.Params.Param.Length;i++){
				  Param = (autoclass.ParamType)XmlData.Params.Param.GetValue(i) ;
				  if ( Param.Name.ToUpper().Equals(ParamName.ToUpper())) {
					return new ParamFactory( Param ) ;
				  }
				}
				throw new Exception("没有找到对应的Param :" + ParamName) ;
			}
		}
		
		public FunctionFactory getFunction(string FunctionName) {
			lock( this ) {
				autoclass.FunctionType Function ;
				for(int i=0;i<XmlData.Functions.Function.Length;i++){
				  Function = (autoclass.FunctionType)XmlData.Functions.Function.GetValue(i) ;
				  if ( Function.Name.ToUpper().Equals(FunctionName.ToUpper())) {
					return new FunctionFactory( Function ) ;
				  }
				}
				throw new Exception("没有找到对应的Function :" + FunctionName) ;
			}
		}
		
		public int Sysversion {
			get {
			  return XmlData.Sysversion ;
			}
		}
		
		public string ProductType {
			get {
			  return XmlData.ProductType ;
			}
		}
	}
}
