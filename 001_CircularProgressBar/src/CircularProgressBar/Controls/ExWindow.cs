using System.Windows;

namespace ALVIVIK.Controls
{
    /// <summary>
    /// 扩展窗口，程序窗口的基类
    /// </summary>
    public class ExWindow : Window
    {
    }
}
