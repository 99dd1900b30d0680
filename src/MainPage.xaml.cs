/*
 * Shows a live clock and lists the saved alarms from the local database. Each arrival on the page
 * re-queries all Clock rows and shows or hides the empty-list message. On load it starts a
 * one-second timer and clears the back stack. Deleting a row removes it from the database, then
 * removes its scheduler alarms: the GUID-named one and any numbered companions made for the
 * weekday cycle.
 */
using System;
using System.Windows;
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using System.Data.Linq;
using System.Linq;
using System.Data.Linq.Mapping;
using Microsoft.Phone.Scheduler;
using System.Collections.Generic;

namespace NaoZhong
{
    public partial class MainPage : PhoneApplicationPage
    {
         private ClockDataContext dataContext;

        // 构造函数
         public MainPage()
         {
             InitializeComponent();
             // Opens the database file shared with AddPage and creates it if absent.
             dataContext = new ClockDataContext("isostore:/ClockDatabase.sdf");
             if (!dataContext.DatabaseExists())
             {
                 dataContext.CreateDatabase();
             }
         }

         private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

         private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
         {
             // A new timer is created on every Loaded; each tick writes the current time in the
             // long time pattern.
             DispatcherTimer tmr = new DispatcherTimer();
             tmr.Interval = TimeSpan.FromSeconds(1);
             tmr.Tick += new EventHandler(tmr_Tick);
             tmr.Start();

             // Empties the back stack so that pressing Back on this page leaves the app instead of
             // returning to AddPage.
             if (NavigationService.CanGoBack)
             {
                 while (NavigationService.RemoveBackEntry() != null)
                 {
                     NavigationService.RemoveBackEntry();
                 }
             }
         }

         private void tmr_Tick(object sender, EventArgs e)
         {
             TimeTextBlock.Text = DateTime.Now.ToString("T");
         }

         private void ResetItemsList()
         {
             // A fresh context each time, so rows inserted through AddPage's own context are read
             // from the file.
             dataContext = new ClockDataContext("isostore:/ClockDatabase.sdf");
             List<Clock> myClocks = null;
             if (dataContext.DatabaseExists())
             {
                 var myClocksQuery = from Clock item in dataContext.Clocks select item;
                 myClocks = myClocksQuery.ToList();
             }
             else
             {
                 MessageBox.Show("访问数据库失败！");
             }
             // myClocks is null when the database is missing; both null and an empty list show
             // EmptyTextBlock.
             if (myClocks != null && myClocks.Count > 0)
             {
                 EmptyTextBlock.Visibility = Visibility.Collapsed;
             }
             else 
             {
                 EmptyTextBlock.Visibility = Visibility.Visible;
             
             }
             NotificationListBox.ItemsSource = myClocks;
         }

         protected override void OnNavigatedTo(NavigationEventArgs e)
         {
             // Runs on every arrival, including the navigation from AddPage after a save, so new
             // alarms appear in the list.
             ResetItemsList();
         }

         private void addAppBarClick(object sender, EventArgs e)
         {
             NavigationService.Navigate(new Uri("/AddPage.xaml", UriKind.Relative));
         }

         private void aboutAppBarClick(object sender, EventArgs e)
         {
             NavigationService.Navigate(new Uri("/aboutPage.xaml", UriKind.Relative));
         }

         private void deleteButton_Click(object sender, RoutedEventArgs e)
         {
             // Acts on the list's selected item, so a row must be selected when the button is
             // pressed.
             var removeItem = NotificationListBox.SelectedItem as Clock;
             dataContext.Clocks.DeleteOnSubmit(removeItem);
             dataContext.SubmitChanges();

             //删除到时执行
             ScheduledActionService.Remove(removeItem.ClockGuid);
             // Removes the companions uuid+1, uuid+2 and so on, stopping at the first missing
             // name; one-off and daily clocks have none, so the loop ends at once.
             for (int day = 1; day < 5 && ScheduledActionService.Find(removeItem.ClockGuid + day) != null; day++)
                 ScheduledActionService.Remove(removeItem.ClockGuid + day);

             ResetItemsList();
         }
    }
}
