/*
 * Starts the WPF application by loading the stored language, merging a light or dark theme
 * dictionary, and running a mandatory update check before normal startup. The theme comes from a
 * stored setting; in system mode it follows the Windows app light-theme registry value, and a
 * preference listener reapplies it while the app runs. Unhandled dispatcher exceptions are shown
 * as a localized message and then marked handled.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;

namespace QuaviTec
{
    public partial class App : Application
    {
        #region Application Events

        protected override void OnStartup(StartupEventArgs e)
        {
            InitializeSettings();
            ApplyTheme();
            SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
            // Inverse of the light test in ApplyTheme: dark when chosen outright, or in system
            // mode when Windows is not light.
            bool useDarkTheme = (ThemeMode == "dark") || (ThemeMode == "system" && !WindowsUsesLightTheme());
            // A true result exits with code 0 before the exception handler is attached and before
            // base startup runs.
            if (MandatoryUpdate.Enforce("QuaviTec", useDarkTheme, key => IsuSettings.Get(key, ""), (key, value) => IsuSettings.Set(key, value)))
            {
                Shutdown(0);
                return;
            }
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
            base.OnStartup(e);
        }
        #endregion
        #region Theme Management

        public static string ThemeMode
        {
            get
            {
                string mode = IsuSettings.Get("ThemeMode", "system");
                // Any other stored value, including an empty one, counts as "system".
                if (mode != "light" && mode != "dark") return "system";
                return mode;
            }
        }

        private static bool WindowsUsesLightTheme()
        {
            try
            {
                object value = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize", "AppsUseLightTheme", 1);
                // A missing value defaults to 1 (light); a non-int value or a read exception also
                // falls through to light.
                if (value is int) return (int)value != 0;
            }
            catch { }
            return true;
        }

        public static void ApplyTheme()
        {
            string mode = ThemeMode;
            string themeFile = (mode == "light" || (mode == "system" && WindowsUsesLightTheme())) ? "Theme.Light.xaml" : "Theme.Dark.xaml";
            ResourceDictionary dictionary = new ResourceDictionary { Source = new Uri(themeFile, UriKind.Relative) };
            Collection<ResourceDictionary> merged = Application.Current.Resources.MergedDictionaries;
            // Walks backwards so RemoveAt does not shift entries not yet checked; any earlier
            // theme is dropped, so the new one is the only theme left.
            for (int i = merged.Count - 1; i >= 0; i--)
            {
                string source = merged[i].Source != null ? merged[i].Source.OriginalString : "";
                if (source.EndsWith("Theme.Light.xaml") || source.EndsWith("Theme.Dark.xaml")) merged.RemoveAt(i);
            }
            merged.Add(dictionary);
        }
        #endregion
        #region Event Handlers

        private void InitializeSettings()
        {
            I18n.Init(IsuSettings.Get("Lang", ""));
        }

        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (e.Category == UserPreferenceCategory.General && ThemeMode == "system")
            {
                // SystemEvents may raise this off the UI thread, so the resource change is
                // marshalled through the dispatcher.
                Dispatcher.Invoke(new Action(ApplyTheme));
            }
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(I18n.T("app_error", e.Exception.Message), "QuaviTec", MessageBoxButton.OK, MessageBoxImage.Error);
            // Marking it handled keeps the application running after the message.
            e.Handled = true;
        }
        #endregion
    }
}
