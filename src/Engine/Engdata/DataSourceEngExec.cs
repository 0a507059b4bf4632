/*
 * Runs one data source's query over OleDb: either an SQL text with named parameters, or a stored
 * procedure whose name is SQLString. conn, SQLString, isStoreProcedure, XmlDataSource and
 * SQLParams are set from outside before execOracle is called. resolveParamSQLString walks the
 * parameter names found in the SQL. For initSQLString it inlines formatted values as text; for
 * execution it binds them as OleDb parameters behind "?" placeholders. Close only closes the last
 * reader.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using MaxReports.Engine.Control ;
using MaxReports.Engine.Engutil;
using MaxReports.Report ;


namespace MaxReports.Engine.Engdata
{
	public class DataSourceEngExec
	{
		/// <summary>
		/// Source of parameter values. When null, every value resolves to "".
		/// </summary>
		protected internal SysReportsParamsFace SQLParams = null ;
		protected internal DataSourceFactory XmlDataSource = null ;
		protected internal OleDbConnection conn = null ;
		protected internal string SQLString = null ;
		protected internal bool isStoreProcedure = false ;
		OleDbCommand commandstate = null ;
		OleDbDataReader resultset = null ;
		/// <summary>
		/// Last text produced by initSQLString: the SQL with values inlined, or "" for a stored
		/// procedure.
		/// </summary>
		string resolveSQLString = null  ;

		
		public DataSourceEngExec() {
		}
		
		protected internal virtual string initSQLString(){
			if ( isStoreProcedure ) resolveSQLString = "" ;
			else resolveSQLString = resolveParamSQLString(false) ;
			return resolveSQLString ;
		}
		
		OleDbDataReader ExecSQL() {
			// The command must exist before the text is built, because bindParamValue adds its
			// parameters to commandstate while resolveParamSQLString runs.
			commandstate = new OleDbCommand("",conn) ;
			commandstate.CommandText = resolveParamSQLString(true) ;
			resultset = commandstate.ExecuteReader() ;
			return resultset ;
		}
		
		protected internal virtual OleDbDataReader execOracle() {
			if ( isStoreProcedure ) return execOracleproc()  ;
			else return ExecSQL() ;
		}
		
		OleDbDataReader execOracleproc() {
			commandstate = new OleDbCommand(SQLString,conn) ;
			commandstate.CommandType = CommandType.StoredProcedure ;
			// The counter advances for every declared param, including skipped ones. If the second
			// param is an output result set, the next one added is named "param3".
			int paramInit = 1 ;
			XmlDataSource.FirstParam() ;
			string paramStr = "param" ;
			while(!XmlDataSource.ParamEof()){
			  string sName = XmlDataSource.DataSourceParamName() ;
			  string sValue = XmlDataSource.DataSourceParamValue() ;
			  int sType = XmlDataSource.DataSourceParamType() ;
			  if ( sType >= 1 && sType <= 3 && 
				!XmlDataSource.DataSourceParamisOutResultSet() ) {
				// Params whose name has this prefix pass their stored value literally. All others
				// are looked up through SQLParams without formatting.
				if ( sName.StartsWith("YD_ProcedureParamValue_") ) {
				  sName = paramStr + paramInit.ToString() ;
				  commandstate.Parameters.Add(sName,sValue);
				}else{
				  string sName2 = paramStr + paramInit.ToString() ;
				  commandstate.Parameters.Add(sName2,getParamValue(sName,false)) ;
				}
			  }
			  paramInit ++ ;
			  XmlDataSource.NextParam() ;
			}
			resultset = commandstate.ExecuteReader() ;
			return resultset ;
		}
		
		/// <summary>
		/// Only the reader is closed, and any error is ignored. The connection stays open for its
		/// owner to close.
		/// </summary>
		protected internal virtual void Close() {
			try{
			  if ( resultset != null ) resultset.Close() ;
			}catch{
			}
		}
		
		string resolveParamSQLString(bool bindParams) {
			StringBuilder ParamSQLString = new StringBuilder("") ;
			StringBuilder ssb= new StringBuilder(SQLString) ;
			StringBuilder ssb2= new StringBuilder();
			string paramStr = DBTools.getParameterNameInString(ssb,ssb2);
			// Each call returns the next parameter name and leaves the text before it in ssb2.
			// When it returns null, ssb2 holds the remaining tail, which is appended after the
			// loop.
			while(paramStr != null ){
			  ParamSQLString.Append(ssb2);
			  ParamSQLString.Append(bindParams ? bindParamValue(paramStr) : getParamValue(paramStr,true));
			  paramStr = DBTools.getParameterNameInString(ssb,ssb2);
			}
			ParamSQLString.Append(ssb2);
			return ParamSQLString.ToString() ;
		}
		
		string getParamValue(string s,bool NeedFormat) {
			// Returns "" without SQLParams, so unresolved parameters become empty values or empty
			// inlined text.
			if ( SQLParams != null ) return SQLParams.getParamValue(s,NeedFormat) ;
			else return "" ;
		}

		//参数值作为OleDb参数传入,SQL中只留占位符;数组参数的每个值各占一个占位符
		string bindParamValue(string s) {
			string sValue = getParamValue(s,false) ;
			// The param type comes from the project's Param definition, and getParam throws if the
			// name is not defined there. For example, a type-4 value "a,b,c" adds three parameters
			// and returns "?,?,?". A type-3 value returns "to_date(?,'YYYY-MM-DD')".
			int sType = ReportsListFactory.Instance.getParam(s).Type ;
			string[] values = sType == 4 ? sValue.Split(',') : new string[]{ sValue } ;
			string[] markers = new string[values.Length] ;
			for ( int i = 0 ; i < values.Length ; i++ ) {
			  commandstate.Parameters.Add(s,values[i]) ;
			  markers[i] = sType == 3 ? "to_date(?,'YYYY-MM-DD')" : "?" ;
			}
			return String.Join(",",markers) ;
		}

	}
}
