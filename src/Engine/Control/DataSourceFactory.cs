/*
 * Wraps one data source entry from the deserialized report configuration, together with the whole
 * configuration, and exposes the entry's fields as properties. Its parameter list is walked with a
 * cursor: FirstParam resets it, ParamEof tells when it has passed the end, NextParam advances it,
 * and the DataSourceParam* readers act on the parameter under the cursor. DataSourceParam resolves
 * the current parameter's name against the configuration's global parameter list and wraps the
 * match in a ParamFactory. Most members lock on the instance, so cursor moves and reads made
 * through them do not interleave, but ExpandClass and ToString do not lock.
 */
using System;
using System.Text;
using System.Data;
using MaxReports.Engine.Control.autoclass;

namespace MaxReports.Engine.Control
{
	public class DataSourceFactory
	{
		/// <summary>
		/// Whole configuration root, used here only by getParam to look up global parameter
		/// definitions by name.
		/// </summary>
		private SysReportsType XmlData = null;
		private DataSourceType DataSourceData = null;

		/// <summary>
		/// Cursor into DataSourceData.DataParams, starting at 0; the readers do not check it, so
		/// they expect ParamEof to be false when called.
		/// </summary>
		private int ParamIndex = 0;


		public DataSourceFactory(SysReportsType XmlData, DataSourceType DataSourceData)
		{
			this.XmlData = XmlData;
			this.DataSourceData = DataSourceData;
		}

        /// <summary>
        /// 数据源的名称
        /// </summary>
        public string SourceName
        {
            get
            {
                lock (this)
                {
                    return DataSourceData.SourceName;
                }
            }
        }

        /// <summary>
        /// 数据源实例的名称
        /// </summary>
        public string SourceInstanceName
        {
            get
            {
                lock (this)
                {
                    string InstanceName = DataSourceData.SourceInstanceName;

                    // A null or empty instance name is replaced by SourceName and written back
                    // into the data object, so the fallback persists: with SourceName "Orders" and
                    // no instance name, this returns "Orders" and the stored value becomes
                    // "Orders".
                    if (InstanceName == null || InstanceName.Length <= 0)
                        DataSourceData.SourceInstanceName = DataSourceData.SourceName;

                    return DataSourceData.SourceInstanceName;
                }
            }
            set
            {
                lock (this)
                {
                    DataSourceData.SourceInstanceName = value;
                }
            }
        }


        /// <summary>
        /// Plain pass-through to the data object, without the lock the other properties take.
        /// </summary>
        public string ExpandClass
        {
            set
            {
                DataSourceData.ExpandClass = value;
            }

            get
            {
                return DataSourceData.ExpandClass;
            }
        }


        /// <summary>
        /// 数据源的SQL语句
        /// </summary>
        public string SourceSQL
        {
            get
            {
                lock (this)
                {
                    // SourceDesc holds Base64 text whose decoded bytes are read with the platform
                    // default encoding; a null or malformed value throws inside the try, and the
                    // getter then returns an empty string.
                    try
                    {
                        byte[] data1 = Convert.FromBase64String(DataSourceData.SourceDesc);
                        return System.Text.Encoding.Default.GetString(data1);
                    }catch (System.Exception){}

                    return "";
                }
            }
        }


        /// <summary>
        /// 数据源的类型
        /// 0:存储过程
        /// 1:SQL语句
        /// </summary>
        public int SourceType
        {
            get
            {
                lock (this)
                {
                    return DataSourceData.Type;
                }
            }
        }

        /// <summary>
        /// 父数据源的名称
        /// </summary>
        public string ParentSourceName
        {
            get
            {
                lock (this)
                {
                    return DataSourceData.ParentSourceName;
                }
            }
        }

        /// <summary>
        /// 主数据源的名称
        /// </summary>
        public string MastSourceName
        {
            get
            {
                // Dereferences MastSource directly, so the data source must have a MastSource
                // element or this throws; the two properties below have the same requirement.
                lock (this)
                {
                    return DataSourceData.MastSource.MastSourceName;
                }
            }
        }

        /// <summary>
        /// 主数据源的索引名称
        /// </summary>
        public string MastSourceIndexNames
        {
            get
            {
                lock (this)
                {
                    return DataSourceData.MastSource.MastIndexName;
                }
            }
        }


        /// <summary>
        /// 从数据源的索引名称
        /// </summary>
        public string MastSourceDetailNames
        {
            get
            {
                lock (this)
                {
                    return DataSourceData.MastSource.DetailIndexName;
                }
            }
        }


        /// <summary>
        /// 判定数据源中的参数是否存在
        /// </summary>
        public bool ParamEof()
        {
            lock (this)
            {
                // True once the cursor reaches the array length, so an empty parameter list is at
                // its end right away; DataParams must not be null.
                return (ParamIndex >= DataSourceData.DataParams.Length);
            }
        }



        /// <summary>
        /// 定位参数
        /// </summary>
        /// <param name="ParamName">参数名称</param>
        private ParamType getParam(string ParamName)
        {
            // Linear scan of the global parameter list comparing upper-cased names, so "orderId"
            // matches "ORDERID"; the first match wins and no match throws. It is called from
            // DataSourceParam while that method holds the lock.
            for (int i = 0; i < XmlData.Params.Param.Length; i++)
            {
                ParamType data = (ParamType)XmlData.Params.Param.GetValue(i);
                if (data.Name.ToUpper().Equals(ParamName.ToUpper()))
                    return data;
            }
            throw new System.Exception("没有找到参数:" + ParamName);
        }

        /// <summary>
        /// 首条参数
        /// </summary>
        public void FirstParam()
        {
            lock (this)
            {
                ParamIndex = 0;
            }
        }

        /// <summary>
        /// 下一个
        /// </summary>
        public void NextParam()
        {
            lock (this)
            {
                ParamIndex++;
            }
        }

        /// <summary>
        /// 当做参数取得参数定义
        /// </summary>
        public ParamFactory DataSourceParam()
        {
            lock (this)
            {
                // The data source parameter carries only the name; the full definition (type,
                // display name) comes from the global list.
                string ParamName = ((DataParamType)DataSourceData.DataParams.GetValue(ParamIndex)).Name;
                ParamType data = getParam(ParamName);

                return new ParamFactory(data);
            }
        }


        /// <summary>
        /// 参数名字
        /// </summary>
        public string DataSourceParamName()
        {
            lock (this)
            {
                return ((DataParamType)DataSourceData.DataParams.GetValue(ParamIndex)).Name;
            }
        }


        /// <summary>
        /// 取参数值
        /// </summary>
        public string DataSourceParamValue()
        {
            lock (this)
            {
                return ((DataParamType)DataSourceData.DataParams.GetValue(ParamIndex)).Value;
            }
        }

        /// <summary>
        /// 参数类型，在新的版本中包含了：DbType+ADODataType+IsOutPut
        /// </summary>
        public int DataSourceParamType()
        {
            lock (this)
            {
                // Type is a string of underscore-separated numbers; this reads the first field.
                // Splitting into at most 2 parts turns "2_5_1" into ["2","5_1"], giving 2, and a
                // bare "3" gives 3. Non-numeric or out-of-range text for a short, such as "70000",
                // falls into the catch and gives -1.
                string ParamType = ((DataParamType)DataSourceData.DataParams.GetValue(ParamIndex)).Type;
                string[] parts = ParamType.Split(new Char[] { '_' }, 2);
                try
                {
                    return short.Parse(parts[0]);
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// 参数类型，在新的版本中包含了：DbType+ADODataType+IsOutPut
        /// </summary>
        public int DataSourceParamDataType()
        {
            lock (this)
            {
                string ParamType = ((DataParamType)DataSourceData.DataParams.GetValue(ParamIndex)).Type;
                // Reads the second field: "2_5_1" splits into ["2","5","1"], giving 5. A value
                // with no underscore, such as "3", has no parts[1], so the index error is caught
                // and -1 is returned.
                string[] parts = ParamType.Split(new Char[] { '_' }, 3);
                try
                {
                    return short.Parse(parts[1]);
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// 是否是返回结果集,此属性只适应Oracle存储过程中第一个参数返回结果集时使用，其它情况返回是否是输出参数
        /// </summary>
        public bool DataSourceParamisOutResultSet()
        {
            lock (this)
            {
                string ParamType = ((DataParamType)DataSourceData.DataParams.GetValue(ParamIndex)).Type;
                // Reads the third field and is true only when it equals 1: "2_5_1" gives true and
                // "2_5_0" gives false. With fewer than three fields, or non-numeric text, it gives
                // false.
                string[] parts = ParamType.Split(new Char[] { '_' }, 4);
                try
                {
                    return (1 == short.Parse(parts[2]));//Oracle
                }
                catch
                {
                    return false;
                }
            }
        }

        #region override

        /// <summary>
        /// Returns the source name without taking the lock.
        /// </summary>
        public override string ToString()
        {
            return DataSourceData.SourceName;
        }

        #endregion override

    }

}
