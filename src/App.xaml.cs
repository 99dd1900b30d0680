/*
 * Starts the application: hooks the unhandled-exception handler, creates the root frame, and waits
 * until the first navigation completes before showing it, so the splash screen stays up until a
 * page is ready. Under a debugger it also shows the frame-rate counter, turns off idle detection,
 * and breaks on navigation failures and unhandled exceptions. The lifecycle handlers are left
 * empty.
 */
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;

namespace NaoZhong
{
    public partial class App : Application
    {
        /// <summary>
        /// Frame that hosts every page; it becomes RootVisual only after its first Navigated event.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }
        /// <summary>
        /// Set once InitializePhoneApplication has run, so a second call returns at once.
        /// </summary>
        private bool phoneApplicationInitialized = false;


        public App()
        {
            //初始化组件
            UnhandledException += Application_UnhandledException;
            // The exception handler is subscribed before this call, so exceptions raised while
            // loading App.xaml also reach it.
            InitializeComponent();


            InitializePhoneApplication();

            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                // Disabling idle detection keeps the phone from locking, and so from pausing the
                // app, during a debugging session.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

        }

        //应用程序启动（例如是从“开始”菜单启动）时执行的代码
        //此代码在重新激活应用程序时不执行
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        //应用程序激活(被置于前台)时执行的代码
        //此代码在首次启动应用程序时不执行
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        //应用程序停用(发送到后台)时执行的代码
        //此代码在应用程序关闭时不执行
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        //应用程序关闭(例如，用户点击“后退”)时执行的代码
        //此代码在停用应用程序时不执行
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        //导航失败时执行的代码
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Outside a debugger nothing is done here, and the failure is left to the frame's
            // default handling.
            if (Debugger.IsAttached)
            {
                //导航到新页面失败
                //如果出现导航失败，则启用断点进行检查
                Debugger.Break();
            }
        }

        // 出现未处理的异常时执行的代码
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // e.Handled is left false, so the runtime's default handling of the exception still
            // applies.
            if (Debugger.IsAttached)
            {
                // 出现未处理的异常;强行进入调试器
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // 避免双重初始化

        // 不要向此方法添加任何其他代码
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // 创建框架但先不要将它设置为 RootVisual；这将使
            // 启动屏幕保持活动状态，直到应用程序准备好进行呈现。
            RootFrame = new PhoneApplicationFrame();
            // CompleteInitializePhoneApplication removes itself from Navigated, so the swap to
            // RootVisual happens on the first navigation only.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 处理导航失败
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // 确保我们不会再次初始化
            phoneApplicationInitialized = true;
        }

        // 不要向此方法添加任何其他代码
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 将 RootVisual 设置为 PhoneApplicationFrame 使
            // 视觉效果开始
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 取消订阅基本导航初始化的事件
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }


        #endregion
    }
}
