using System.Windows;

namespace ALVIVIK.General
{
    public class Hwnd
    {
        /// <summary>
        /// 取包含该控件的窗口
        /// </summary>
        public static Window GetWindowByUI(object element)
        {
            return element is DependencyObject d ? Window.GetWindow(d) : null;
        }
    }
}
