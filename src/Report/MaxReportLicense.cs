/*
 * Declares four native entry points in MaxServerLicense.dll that take or return plain 32-bit
 * integers. The library is loaded on first call, so it must be findable by the process then.
 */
using System;
using System.Runtime.InteropServices;

namespace MaxReports.Report
{
	/// <summary>
	/// MaxReportLicense 的摘要说明。
	/// </summary>
	/// 
	public class MaxReportLicense
	{
    [DllImport("MaxServerLicense.dll", EntryPoint="ReadServerDogNumber")]
    public extern static int ReadServerDogNumber(Int32 mylongData, Int32 myDogData, Int32 myDogBytes, Int32 myDogAddr);

    [DllImport("MaxServerLicense.dll", EntryPoint="ReadMaxDog")]
    public extern static int ReadMaxDog(Int32 mylongData, Int32 myDogData, Int32 myDogBytes, Int32 myDogAddr);

    [DllImport("MaxServerLicense.dll", EntryPoint="WriteMaxDog")]
    public extern static int WriteMaxDog(Int32 mylongData, Int32 myDogData, Int32 myDogBytes, Int32 myDogAddr);

    /// <summary>
    /// Takes no arguments; the meaning of the returned int is defined by the native library.
    /// </summary>
    [DllImport("MaxServerLicense.dll", EntryPoint="CheckMaxServerDog")]
    public extern static int CheckMaxServerDog();

  }
}
