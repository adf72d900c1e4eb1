using System.Runtime.InteropServices;
using System.Security.Principal;

namespace SolmeLin.Models
{
    public class General
    {

        #region SM_TABLET
        private const int SM_TABLETPC = 86;
        private const int SM_DIGITIZER = 94;
        private const int SM_MAXIMUMTOUCHES = 95;

        /// <param name="n">
        /// SM_TABLETPC 判断是否是 Windows标准平板电脑操作系统
        /// SM_DIGITIZER 判断是否支持数字化和手写输入
        /// SM_MAXIMUMTOUCHES 判断是否有多点触控显示
        /// </param>
        [DllImport("user32")]
        private static extern int GetSystemMetrics(int n);

        /// <summary>
        /// GetSystemMetrics returns a non-zero value for SM_TABLETPC when Windows reports a Tablet
        /// PC system.
        /// </summary>
        private static int GetMetrics()
        {
            return GetSystemMetrics(SM_TABLETPC);
        }
        /// <summary>
        /// SM_TABLETPC 不为 0 时返回 true
        /// </summary>
        /// <returns></returns>
        public static bool IsTabletPC()
        {
            // The result picks the smaller dialog and window sizes used on tablets.
            return GetMetrics() != 0;
        }
        #endregion SM_TABLET
    }
}
