/*
 * Initialises logging, language, the device link and the UI dispatcher before normal WPF startup.
 */
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using QuadaVel.ProPlusUpdater.Class;

namespace QuadaVel.ProPlusUpdater
{
    public partial class App : Application
    {
        // 在任何 ViewModel 创建之前初始化 (它们的字段初始化会调用 GetDefines)
        protected override void OnStartup(StartupEventArgs e)
        {
            LogManage.InitLog();
            LanguageManage.InitLanguage();
            DeviceManage.Init();
            // Must run on the UI thread, because it captures the current dispatcher.
            DispatcherHelper.Initialize();
            base.OnStartup(e);
        }
    }
}
