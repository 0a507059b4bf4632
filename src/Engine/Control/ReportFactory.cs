/*
 * Wraps one report entry of the loaded project together with the whole project data, exposing the
 * report's settings and turning the names it lists into DataSourceFactory, ParamFactory and
 * FunctionFactory objects. The report's sources, params and functions each have their own cursor.
 * Callers call First*, loop while the matching *Eof is false, read the current item, then call
 * Next*. The cursor methods lock the instance, but all callers of one instance share the same
 * cursor. Name lookups are case-insensitive and throw when nothing matches. checkReportRunTime
 * decides whether a scheduled report is due in the current minute, using the report's AlreadyRun
 * field so it fires once per matching minute.
 */
using System;
using System.Text;
using System.IO;

namespace MaxReports.Engine.Control
{
	public class ReportFactory { 
		autoclass.SysReportsType XmlData = null ;
		autoclass.ReportType ReportData = null ;
		/// <summary>
		/// Cursor into ReportData.UseSources, used by ReportDataSource and ReportDataSourceName;
		/// ParamIndex and FunctionIndex play the same role for params and functions.
		/// </summary>
		int SourceIndex = 0 ;
		int ParamIndex = 0 ;
		int FunctionIndex = 0 ;
		/// <summary>
		/// Starts as ReportData.AutoRunType. It is written out as the AutoRunType attribute by
		/// toReportXml, so setting ReportRunMode changes the exported XML but not ReportData
		/// itself.
		/// </summary>
		int ReportRunModevalue=-1;//-1 用设计的单选值 0,定时运行，1：修改运行
		/// <summary>
		/// True only when AutoRun is 2. setreportcache ignores changes for any other AutoRun value,
		/// so a report that does not start with caching can never switch it on.
		/// </summary>
		bool reportcachevalue=false;
		string HistoryIDvalue=null;
		
		 public string ReportName{
			 get{
				// Null names pass through as null. Otherwise the name is lowercased, so ToString
				// and callers see "sales" for a report named "Sales".
				return ReportData.Name==null?null:ReportData.Name.ToLower();
			}
		}
		
		public string ReportDisplayName{
			get{
				return  ReportData.DisplayName;
			}
		}
		
		public string ReportFileName{
			get{
				// ReportHome is concatenated with no separator added, so it must end with one. For
				// example, ReportHome "/data/" and Name "Sales" give "/data/reports/Sales.yrf".
				// The name keeps its case here, unlike ReportName.
				return MaxReports.Report.Util.ReportInitPathFactory.ReportHome +"reports"+Path.DirectorySeparatorChar+ReportData.Name+".yrf";
			}
		}
			public string PreparedReportPath{
			get{
				return MaxReports.Report.Util.ReportInitPathFactory.ReportHome+"historyrpts"+Path.DirectorySeparatorChar ;
			}
		}
		
		public int ReportType{
			get{
				return ReportData.Type ;
			}
		}
		
		
		public int ReportAutoRun{
			get{
				return ReportData.AutoRun ;
			}
		}
		
		public string HistoryID{
			get{
				return HistoryIDvalue;
            }
			set{
				HistoryIDvalue=value;
            }
		}
		
		public int ReportAutoRunType{
			get{
				return ReportData.AutoRunType ;
			}
		}
		
		public int ReportRunMode{
			get{
				return  ReportRunModevalue ;//-1 用设计的单选值 0,定时运行，1：修改运行
			}
		
			set{
				ReportRunModevalue =  value;//-1 用设计的单选值 0,定时运行，1：修改运行
			}		
		}
		/// <summary>
		/// The flag is stored as text in ReportData. bool.Parse accepts only "True" or "False" (any
		/// case), and the setter writes back value.ToString(), which is one of those.
		/// </summary>
		private bool ReportAlreadyRun{
			get{
				return bool.Parse(ReportData.AlreadyRun);
			}
		
			set{
				ReportData.AlreadyRun = value.ToString();
			}		
		}
		
		public bool ReportCache(){
			return reportcachevalue;
        }
		
		public void setreportcache(bool value){
			if(ReportData.AutoRun==2)
			  reportcachevalue=value;
        }
		
		/// <summary>
		/// Only AutoRun 1 counts as scheduled. For any other value, the time accessors below return
		/// -1.
		/// </summary>
		private bool checkAutoRun() {
			return ReportData.AutoRun==1 ;
		}
		
		public ReportFactory( autoclass.SysReportsType XmlData , autoclass.ReportType ReportData ){
			this.XmlData = XmlData ;
			this.ReportData = ReportData ;
			// The run mode and cache flag are taken from the report entry here. Later changes to
			// ReportData.AutoRunType are not picked up.
			ReportRunModevalue = ReportData.AutoRunType ;
			reportcachevalue=(ReportData.AutoRun==2);
		}
		
		public bool SourceEof(){
			lock( this ) {
			  return ( SourceIndex >= ReportData.UseSources.Length );
			}
		}
		
		public int ReportDataSourceCount(){
			lock( this ) {
			  return ( ReportData.UseSources.Length );
			}
		}
		
		/// <summary>
		/// Out-of-range indexes give null rather than throwing. A listed name with no matching data
		/// source in the project still throws from getDataSource.
		/// </summary>
		public DataSourceFactory getReportDataSource(int index){
			lock( this ) {
			  if ( index < 0 || index >= ReportData.UseSources.Length ) return null ;
			  string SourceName = ((autoclass.OnlyNameType)ReportData.UseSources.GetValue(index)).Name ;
			  autoclass.DataSourceType DataSource = getDataSource(SourceName) ;
			  return new DataSourceFactory( XmlData , DataSource ) ;
			}
		}
		
		public string getReportDataSourceName(int index){
			lock( this ) {
			  // Out-of-range indexes return "" here, unlike getReportDataSource, which returns
			  // null.
			  if ( index < 0 || index >= ReportData.UseSources.Length ) return "" ;
			  string SourceName = ((autoclass.OnlyNameType)ReportData.UseSources.GetValue(index)).Name ;
			  return SourceName ;
			}
		}
		
		private autoclass.DataSourceType getDataSource(string SourceName){
			autoclass.DataSourceType DataSource ;
			// Linear scan over all project data sources, comparing both names upper-cased. The
			// first match wins.
			for(int i=0;i<XmlData.DataSourceSets.DataSource.Length;i++){
			  DataSource = (autoclass.DataSourceType)XmlData.DataSourceSets.DataSource.GetValue(i) ;
			  if ( DataSource.SourceName.ToUpper().Equals(SourceName.ToUpper())) {
				return DataSource ;
			  }
			}
			throw new Exception("没有找到数据源！") ;
		}
			
		public void FirstSource(){
			lock( this ) {
			  SourceIndex = 0 ;
			}
		}
		
		public void NextSource(){
			lock( this ) {
			  SourceIndex ++ ;
			}
		}
		
		public DataSourceFactory ReportDataSource(){
			lock( this ) {
			  // There is no bounds check on the cursor. Callers must test SourceEof first, because
			  // GetValue throws IndexOutOfRangeException once SourceIndex reaches
			  // UseSources.Length.
			  string SourceName = ((autoclass.OnlyNameType)ReportData.UseSources.GetValue(SourceIndex)).Name ;
			  autoclass.DataSourceType DataSource = getDataSource(SourceName) ;
			  return new DataSourceFactory( XmlData , DataSource ) ;
			}
		}
		
		public string ReportDataSourceName(){
			lock( this ) {
			  string SourceName = ((autoclass.OnlyNameType)ReportData.UseSources.GetValue(SourceIndex)).Name ;
			  return SourceName ;
			}
		}
		
		/// <summary>
		/// Joins source names with ";", so sources A and B give "A;B". This method does not lock
		/// and does not move the cursor.
		/// </summary>
		public string ReportDataSourceToString(){
			string rt = null ;
			for ( int i = 0 ; i < ReportData.UseSources.Length ; i ++ ){
			  if ( rt == null ) {
				rt = ((autoclass.OnlyNameType)ReportData.UseSources.GetValue(i)).Name ;
			  }else {
				rt += ";" + ((autoclass.OnlyNameType)ReportData.UseSources.GetValue(i)).Name ;
			  }
			}
			//处理没有选择数据源的报表
			if (rt==null) rt="";
			return rt ;
		}
			
		public bool ParamEof(){
			lock( this ) {
			  return ( ParamIndex >= ReportData.ReportParams.Length );
			}
		}
		
		/// <summary>
		/// Case-insensitive lookup in the project-wide param list. A name the report lists but the
		/// project lacks throws with that name in the message.
		/// </summary>
		private autoclass.ParamType getParam(string ParamName){
			autoclass.ParamType Param ;
			for(int i=0;i<XmlData.Params.Param.Length;i++){
			  Param = (autoclass.ParamType)XmlData.Params.Param.GetValue(i) ;
			  if ( Param.Name.ToUpper().Equals(ParamName.ToUpper())) {
				return Param ;
			  }
			}
			throw new Exception("没有找到参数:"+ ParamName) ;
		}
			
		public void FirstParam(){
			lock( this ) {
			  ParamIndex = 0 ;
			}
		}
		
		public void NextParam(){
			lock( this ) {
			  ParamIndex ++ ;
			}
		}
		
		public ParamFactory ReportParam(){
			lock( this ) {
			  // Like ReportDataSource, this does not check bounds. ParamEof must be false before
			  // calling.
			  string ParamName = ((autoclass.OnlyNameType)ReportData.ReportParams.GetValue(ParamIndex)).Name ;
			  autoclass.ParamType Param = getParam(ParamName) ;
			  return new ParamFactory( Param ) ;
			}
		}
		
		public string ReportParamName(){
			lock( this ) {
			  string ParamName = ((autoclass.OnlyNameType)ReportData.ReportParams.GetValue(ParamIndex)).Name ;
			  return ParamName;
			}
		}
		
		/// <summary>
		/// Same ";" join as ReportDataSourceToString, applied to the report's params. With no
		/// params it returns "".
		/// </summary>
		public string ReportParamsToString(){
			string rt = null ;
			for ( int i = 0 ; i < ReportData.ReportParams.Length ; i ++ ){
			  if ( rt == null ) {
				rt = ((autoclass.OnlyNameType)ReportData.ReportParams.GetValue(i)).Name ;
			  }else {
				rt += ";" + ((autoclass.OnlyNameType)ReportData.ReportParams.GetValue(i)).Name ;
			  }
			}
			if (rt==null) rt="";
			return rt ;
		}
		
		public bool FunctionEof(){
			lock( this ) {
			  return ( FunctionIndex >= ReportData.ReportFunctions.Length );
			}
		}
		
		/// <summary>
		/// Case-insensitive, first-match lookup in the project's function list. It throws when
		/// nothing matches.
		/// </summary>
		private autoclass.FunctionType getFunction(string FunName){
			autoclass.FunctionType Function ;
			for(int i=0;i<XmlData.Functions.Function.Length;i++){
			  Function = (autoclass.FunctionType)XmlData.Functions.Function.GetValue(i) ;
			  if ( Function.Name.ToUpper().Equals(FunName.ToUpper())) {
				return Function ;
			  }
			}
			throw new Exception("没有找到参数！") ;
		}
			
		public void FirstFunction(){
			lock( this ) {
			  FunctionIndex = 0 ;
			}
		}
		
		public void NextFunction(){
			lock( this ) {
			  FunctionIndex ++ ;
			}
		}
		
		public FunctionFactory ReportFunction(){
			lock( this ) {
			  // Reads the function at FunctionIndex without a bounds check. FunctionEof must be
			  // false before calling.
			  string FunName = ((autoclass.OnlyNameType)ReportData.ReportFunctions.GetValue(FunctionIndex)).Name ;
			  autoclass.FunctionType ReportFunction = getFunction(FunName) ;
			  return new FunctionFactory( ReportFunction ) ;
			}
		}
		
		public string ReportFunctionName(){
			lock( this ) {
			  string FunName = ((autoclass.OnlyNameType)ReportData.ReportFunctions.GetValue(FunctionIndex)).Name ;
			  return FunName;
			}
		}
		
		public override string ToString(){
			return this.ReportName; 
		}
		
		/// <summary>
		/// Builds a Report element holding Name, Path, DisplayName, Type, the current run mode, and
		/// one UseSource child per listed source. Params and functions are not written. Values are
		/// appended as they are.
		/// </summary>
		public StringBuilder toReportXml(){
			StringBuilder newReport = new StringBuilder();
			newReport.Append("<Report Name=\"");
			newReport.Append(ReportData.Name);
			newReport.Append("\" Path=\"");
			newReport.Append(ReportData.Path);
			newReport.Append("\" DisplayName=\"");
			newReport.Append(ReportData.DisplayName);
			newReport.Append("\" Type=\"");
			newReport.Append(ReportData.Type);
			newReport.Append("\" AutoRunType=\"");
			newReport.Append(ReportRunModevalue);
			newReport.Append("\" >");
			newReport.Append("<UseSources>");
			for(int k=0;k<ReportData.UseSources.Length;k++){
			  newReport.Append("<UseSource Name=\"");
			  newReport.Append(((autoclass.OnlyNameType)ReportData.UseSources.GetValue(k)).Name);
			  newReport.Append("\"/>");
			}
			  newReport.Append("</UseSources>");
			  newReport.Append("</Report>");
			  return newReport;
        }
		
		/// <summary>
		/// These accessors read RunTimeOperation only for AutoRun 1. Otherwise they return -1,
		/// which never equals a current week, day, hour or minute.
		/// </summary>
		private int Weeknum {
			get {
			  if ( checkAutoRun() ) return ReportData.RunTimeOperation.weekNum ;
			  else return -1 ;
			}
		}
		
		private int Daynum {
			get {
			  if ( checkAutoRun() ) return ReportData.RunTimeOperation.dayNum ;
			  else return -1 ;
			}
		}
		
		private int Hournum {
			get {
			  if ( checkAutoRun() ) return ReportData.RunTimeOperation.hourNum ;
			  else return -1 ;
			}
		}
		
		private int Minutenum {
			get {
			  if ( checkAutoRun() ) return ReportData.RunTimeOperation.minuteNum ;
			  else return -1 ;
			}
		}
		
		private int TimeType {
			get {
			  if ( checkAutoRun() ) return ReportData.RunTimeOperation.TimeType ;
			  else return -1 ;
			}
		}
		
		/// <summary>
		/// Fires once per hour, at minute Minutenum. For example, with Minutenum 15, the first call
		/// at 10:15 returns true and sets the flag, later calls in 10:15 return false, the first
		/// call at 10:16 clears the flag, and 11:15 fires again. If no call falls inside the
		/// matching minute, that run does not happen.
		/// </summary>
		private bool checkHourly() {
			int nowMinute = System.DateTime.Now.Minute ;
			int ReportMinute = Minutenum ;
			if ( nowMinute != ReportMinute ) ReportAlreadyRun = false ;
			bool Already = ( nowMinute == ReportMinute && ReportAlreadyRun == false ) ;
			if ( Already == true ) ReportAlreadyRun = true ;
			return Already ;
		}
		
		private bool checkEveryday() {
			int nowHour = System.DateTime.Now.Hour ;
			int nowMinute = System.DateTime.Now.Minute ;
			int ReportMinute = Minutenum ;
			int ReportHour = Hournum ;
			// Any call outside the target hour:minute clears the flag, so the next matching
			// minute, the following day, can fire again.
			if ( nowHour != ReportHour ) ReportAlreadyRun = false ;
			else if ( nowMinute != ReportMinute ) ReportAlreadyRun = false ;
			bool Already = ( nowHour == ReportHour && nowMinute == ReportMinute && ReportAlreadyRun == false ) ;
			if ( Already == true ) ReportAlreadyRun = true ;
			return Already ;
		}
		
		private bool checkWeekly() {
			// DayOfWeek numbers Sunday as 0, so adding 1 gives Sunday 1 through Saturday 7.
			// weekNum must use that range.
			int nowWeek = ((int)System.DateTime.Now.DayOfWeek)+1 ;
			int nowHour = System.DateTime.Now.Hour ;
			int nowMinute = System.DateTime.Now.Minute ;
			int ReportWeek = Weeknum ;
			int ReportMinute = Minutenum ;
			int ReportHour = Hournum ;
			if ( nowWeek != ReportWeek ) ReportAlreadyRun = false ;
			else if ( nowHour != ReportHour ) ReportAlreadyRun = false ;
			else if ( nowMinute != ReportMinute ) ReportAlreadyRun = false ;
			bool Already = ( nowWeek == ReportWeek && nowHour == ReportHour && 
				nowMinute == ReportMinute && ReportAlreadyRun == false ) ;
			if ( Already == true ) ReportAlreadyRun = true ;
			return Already ;
		}

		private bool checkMonthly() {
			// Day of month runs from 1 to 31. A Daynum of 31 matches only in months that have a
			// 31st day.
			int nowDay = System.DateTime.Now.Day ;
			int nowHour = System.DateTime.Now.Hour ;
			int nowMinute = System.DateTime.Now.Minute ;
			int ReportDay = Daynum ;
			int ReportMinute = Minutenum ;
			int ReportHour = Hournum ;
			if ( nowDay != ReportDay ) ReportAlreadyRun = false ;
			else if ( nowHour != ReportHour ) ReportAlreadyRun = false ;
			else if ( nowMinute != ReportMinute ) ReportAlreadyRun = false ;
			bool Already = ( nowDay == ReportDay && nowHour == ReportHour && 
				nowMinute == ReportMinute && ReportAlreadyRun == false ) ;
			if ( Already == true ) ReportAlreadyRun = true ;
			return Already ;
		}
		
		/// <summary>
		/// TimeType 0 means hourly, 1 daily, 2 weekly and 3 monthly. Any other value returns false,
		/// including the -1 seen when AutoRun is not 1, so no check runs then.
		/// </summary>
		public bool checkReportRunTime() {
			int TimeType = this.TimeType ;
			if ( TimeType == 0 ) return checkHourly() ;
			else if ( TimeType == 1 ) return checkEveryday() ;
			else if ( TimeType == 2 ) return checkWeekly() ;
			else if ( TimeType == 3 ) return checkMonthly() ;
			else return false ;
		}
		
	}
}
