using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ALVIVIK.Utility
{
    public class RegexStr
    {
        /// <summary>
        /// H800 对 AT+ 的回复中的参数名，按返回顺序
        /// </summary>
        private static readonly string[] H800Keys = { "COM0BAUD", "COM1BAUD", "CHANNEL", "BANDWIDTH", "NETID", "POWER" };

        /// <summary>
        /// 解析 H800 对 AT+ 的回复（每行 KEY=VALUE）
        /// </summary>
        /// <param name="reply">回复</param>
        /// <param name="errstr">缺少的参数名</param>
        /// <returns>COM0BAUD, COM1BAUD, CHANNEL, BANDWIDTH, NETID, POWER 的值，缺少的不在其中</returns>
        public static List<string> GetH800_Back_RegexStr(string reply, ref string errstr)
        {
            List<string> values = new List<string>();
            foreach (string key in H800Keys)
            {
                Match m = Regex.Match(reply, "^" + key + @"=(\S+)", RegexOptions.Multiline);
                if (m.Success)
                {
                    values.Add(m.Groups[1].Value);
                }
                else
                {
                    errstr += key + " ";
                }
            }
            return values;
        }
    }
}
