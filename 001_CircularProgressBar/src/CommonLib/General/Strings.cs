using System.Windows;

namespace ALVIVIK.General
{
    public class Strings
    {
        /// <summary>
        /// 按键名取程序资源中的字符串（启动时合并的语言字典）
        /// </summary>
        public static string GetAppResourceByName(string name)
        {
            return Application.Current.TryFindResource(name) as string;
        }
    }
}
