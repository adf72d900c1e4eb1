/*
 * Boots the WPF application through Caliburn.Micro. It first extends view lookup so a view model
 * can name its own view for a given context. On startup it merges a Chinese or English string
 * dictionary chosen by the current culture, builds the main window and its view model by hand,
 * binds them, and shrinks the layout for English. Closing that window shuts the application down,
 * and any startup exception is shown in a message box instead of propagating.
 */
using System;
using System.Windows;
using ALVIVIK.Controls;
using ALVIVIK.General;
using ALVIVIK.Utility;
using Caliburn.Micro;
using SolmeLin.ViewModels;
using Application = System.Windows.Application;
using Screen = Caliburn.Micro.Screen;
using System.Threading;

namespace SolmeLin
{
    class AppBootstrapper : BootstrapperBase
    {
        /// <summary>
        /// Passing true attaches the bootstrapper to the running WPF Application so OnStartup is
        /// raised. The locator hook is installed right after, before any view is resolved.
        /// </summary>
        public AppBootstrapper() : base(true)
        {
            base.Initialize();
            this.InitializeViewLocator();
        }

        protected void InitializeViewLocator()
        {
            base.Initialize();

            //1.Change the ViewLocator.LocateTypeForModelType 
            Func<Type, DependencyObject, object, Type> baseLocate = ViewLocator.LocateTypeForModelType;
            // The previous locator was captured just above, so types without a matching attribute
            // still resolve by the default naming convention.
            ViewLocator.LocateTypeForModelType = (modelType, displayLocation, context) =>
            {
                ViewAttribute entity = null;

                //2.Gets the custom attributes from the specified type

                foreach (object obj in modelType.GetCustomAttributes(typeof(ViewAttribute), false))
                {
                    ViewAttribute attribute = obj as ViewAttribute;
                    // Attributes match by the string form of Context against the requested
                    // context, and the first match wins. A null context never matches, so lookups
                    // without a context always use the default locator.
                    if (attribute != null && context != null && attribute.Context.ToString() == context.ToString())
                    {
                        entity = attribute;
                        break;
                    }
                }

                //3.Determine whether there are custom properties
                if (entity is null)
                {

                    //4.If no, relocation
                    return baseLocate(modelType, displayLocation, context);
                }

                //5.If yes, return to the custom View
                return entity.ViewType;
            };

        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            try
            {
                app = (App)sender;
                base.OnStartup(sender, e);

                // Only the two-letter prefix decides, so zh-CN and zh-TW both give zh. A culture
                // name shorter than two characters throws here and ends in the catch below.
                string sLang = Thread.CurrentThread.CurrentCulture.Name.Substring(0, 2);

                bool IsCHS = false;
                if (sLang == "zh")
                {
                    IsCHS = true;
                    ResourceDictionary langRd = Application.LoadComponent(new Uri("Lang/zh_CN.xaml", UriKind.Relative)) as ResourceDictionary;
                    if (langRd != null)
                    {
                        app.Resources.MergedDictionaries.Add(langRd);
                    }
                }
                else
                {
                    IsCHS = false;
                    ResourceDictionary langRd = Application.LoadComponent(new Uri("Lang/en.xaml", UriKind.Relative)) as ResourceDictionary;
                    if (langRd != null)
                    {
                        app.Resources.MergedDictionaries.Add(langRd);
                    }
                }

                var view = new Views.MainView();
                // Bind attaches the view model to the view and applies Caliburn conventions; the
                // view is only shown after that.
                var vm = new MainViewModel();

                //将Binder放在这里而不是构造函数
                ViewModelBinder.Bind(vm, view, null);

                // The English layout uses a smaller 520 by 198 grid. MainViewModel.View_Loaded
                // later reads this 520 width to pick the outer size.
                if (!IsCHS)
                {
                    view.gd.Width = 520;
                    view.gd.Height = 198;
                }

                view.Closed += Wnd_Closed;
                view.Show();

            }
            catch (Exception ex)
            {
                CustomMessageBox.Show(ex.Message, null);
            }
        }
        private void Wnd_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        #region property

        static App app;

        #endregion property

    }
}
