/*
 * Provides the XOR transform used for encoded report data, and a tokenizer that takes SQL text
 * apart one :Name parameter marker at a time.
 */
using System;
using System.Text;

namespace MaxReports.Engine.Engutil
{
	/// <summary>
	/// 项目文件加解密及SQL参数分析工具
	/// </summary>
	public sealed class DBTools
	{
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("MaxReports");

		//对前length个字节按固定密钥异或,加密与解密为同一运算
		public static byte[] Encrypt(byte[] data, int length)
		{
			// The clone keeps the bytes past length unchanged; applying the method twice with the
			// same length restores the input.
			byte[] result = (byte[])data.Clone();
			for (int i = 0; i < length; i++)
				result[i] = (byte)(data[i] ^ Key[i % Key.Length]);
			return result;
		}

		//把下一个参数标记(:Name)之前的文本放入before,从sql中去掉该文本和标记,返回参数名;没有参数时返回null
		public static string getParameterNameInString(StringBuilder sql, StringBuilder before)
		{
			// Example: for the SQL a=:Id and b=':x', before gets a=, Id is returned and the SQL
			// becomes " and b=':x'". On the next call the quoted :x is ignored, the rest goes to
			// before, the SQL is emptied and null is returned.
			before.Length = 0;
			bool quoted = false;
			for (int i = 0; i < sql.Length; i++)
			{
				char c = sql[i];
				if (c == '\'')
					quoted = !quoted;
				else if (c == ':' && !quoted && i + 1 < sql.Length && (Char.IsLetter(sql[i + 1]) || sql[i + 1] == '_'))
				{
					int end = i + 1;
					while (end < sql.Length && (Char.IsLetterOrDigit(sql[end]) || sql[end] == '_'))
						end++;
					before.Append(sql.ToString(0, i));
					string name = sql.ToString(i + 1, end - i - 1);
					sql.Remove(0, end);
					return name;
				}
			}
			before.Append(sql.ToString());
			sql.Length = 0;
			return null;
		}
	}
}
