/*
 * Creating the Caliburn.Micro bootstrapper in the application constructor is what drives startup.
 */
using System.Windows;

namespace SolmeLin
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        AppBootstrapper bootStrapper;

        public App()
        {
            bootStrapper = new AppBootstrapper();
        }
    }

}
