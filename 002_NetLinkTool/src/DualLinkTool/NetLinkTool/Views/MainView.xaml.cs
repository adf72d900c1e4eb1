/*
 * Code-behind only loads the XAML layout; the window's behaviour is driven by MainViewModel.
 */
using System.Windows.Controls;
using ALVIVIK.Controls;

namespace SolmeLin.Views
{
    public partial class MainView : ExWindow
    {
        public MainView()
        {
            InitializeComponent();
        }

    }
}
