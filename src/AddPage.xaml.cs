/*
 * Builds a new alarm from the user's time, recurrence, title and message, schedules it with the
 * phone scheduler, and records it in the local SQL CE database. On load it resolves the ring name
 * to its position in ringNames. The name comes from the setting written by RingSelectPage, or else
 * from the text box. That position names the song file, which is used both for the preview
 * playback and as the alarm sound. Saving registers one alarm (five for the weekday cycle), all
 * keyed by a fresh GUID, then inserts a matching Clock row and navigates to the main page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Data.Linq.Mapping;
using Microsoft.Phone.Scheduler;
using System.IO.IsolatedStorage;

namespace NaoZhong
{
    public partial class AddPage : PhoneApplicationPage
    {

        /// <summary>
        /// Context over the same database file that MainPage opens; saveRingAppBarClick replaces it
        /// with a new one.
        /// </summary>
        private ClockDataContext dataContext;

        public AddPage()
        {
            InitializeComponent();
            dataContext = new ClockDataContext("isostore:/ClockDatabase.sdf");
            // Creates the database file on first use so that later inserts have a table to write
            // to.
            if (!dataContext.DatabaseExists())
            {
                dataContext.CreateDatabase();
            }
        }



        /// <summary>
        /// Shared application settings; the "ringName" key here is written by RingSelectPage.
        /// </summary>
        private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        private string ringName = "";
        MediaElement media = new MediaElement();
        /// <summary>
        /// Position of the chosen ring in ringNames, or -1 when the name matches none of them.
        /// </summary>
        private int index = -1;
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // A saved choice wins over the text box; when neither gives a name, the ring at
            // position 5 of ringNames is used.
            if (settings.Contains("ringName"))
            {
                ringName = settings["ringName"] as string;
                ringTextBox.Text = ringName;
            }
            else
            {
                ringName = ringTextBox.Text;
            }

            if (string.IsNullOrEmpty(ringName)) {
                ringName = "天空之城";
            }

            // Linear scan; the names are distinct, so at most one match sets index.
            for (int i = 0, length = ringNames.Length; i < length; i++)
            {
                if (ringName.Equals(ringNames[i]))
                {
                    index = i;
                }
            }

            // Positions 0, 1 and 2 map to weekday, daily and one-off recurrence in the switch in
            // saveRingAppBarClick, so this order must stay in step with that switch.
            RingCycleListPicker.ItemsSource = new string[] { "周1到周5", "每 天", "仅一次" };

            // Loaded runs again each time the page is returned to from RingSelectPage, so the
            // MediaElement is added to the visual tree only once. With AutoPlay at its default,
            // setting Source plays the preview.
            if (LayoutRoot.Children.Contains(media))
            {
                media.Volume = 1;
                media.Source = (new Uri("/Songs/" + index + ".mp3", UriKind.Relative));
            }
            else
            {
                LayoutRoot.Children.Add(media);
                media.Volume = 1;
                media.Source = (new Uri("/Songs/" + index + ".mp3", UriKind.Relative));
            }
        }

        /// <summary>
        /// Same names in the same order as RingSelectPage's list; a name's position is also the
        /// file number under /Songs.
        /// </summary>
        private string[] ringNames = new string[] { "大海_长笛", "寂静之声", "卡农二六", "牧民新歌笛子独奏", "清晨超好听女声开机铃音", "天空之城", "一首不打扰别人的晨铃", "值得_长笛" };
        private void saveRingAppBarClick(object sender, EventArgs e)
        {
            DateTime timeCombine = timePicker.Value.Value;
            DateTime date = DateTime.Now;

            // Fires today at the chosen time unless that moment has passed, otherwise tomorrow: at
            // 08:30 a pick of 07:00 gives 07:00 tomorrow.
            DateTime t = date.Date + timeCombine.TimeOfDay;
            if (t < DateTime.Now)
                t = DateTime.Now.Date.AddDays(1.0d) + timeCombine.TimeOfDay;

            dataContext = new ClockDataContext("isostore:/ClockDatabase.sdf");
            if (!dataContext.DatabaseExists())
            {
                dataContext.CreateDatabase();
            }


            try
            {
                RecurrenceInterval recurrenceInterval = Microsoft.Phone.Scheduler.RecurrenceInterval.None;
                // The weekday cycle moves the first firing past a weekend, so a Saturday start
                // becomes Monday.
                switch (RingCycleListPicker.SelectedIndex)
                {
                    case 0:
                        recurrenceInterval = Microsoft.Phone.Scheduler.RecurrenceInterval.Weekly;
                        while (t.DayOfWeek == DayOfWeek.Saturday || t.DayOfWeek == DayOfWeek.Sunday) t = t.AddDays(1);
                        break;
                    case 1:
                        recurrenceInterval = Microsoft.Phone.Scheduler.RecurrenceInterval.Daily;
                        break;
                    case 2:
                        recurrenceInterval = Microsoft.Phone.Scheduler.RecurrenceInterval.None;
                        break;
                }
                // The GUID is both the scheduler name of the first alarm and the stored ClockGuid,
                // which MainPage uses to find and remove the alarms.
                string uuid = Guid.NewGuid().ToString();
                string cycle = RingCycleListPicker.SelectedItem as string;
                Clock clock = new Clock { ClockTitle = ringTitleTextBox.Text, ClockGuid = uuid, ClockContent = clockContentTextBox.Text, ClockTime = timePicker.ValueString, ClockCycle = cycle };
                Alarm alarm = new Alarm(uuid);
              
                alarm.Content = clockContentTextBox.Text;
                alarm.Sound = new Uri("/Songs/" + index + ".mp3", UriKind.Relative);
                alarm.BeginTime = t;
              
                alarm.RecurrenceType = recurrenceInterval;
                // Any exception from scheduling jumps to the catch, so the Clock row is saved only
                // when every alarm was added.
                ScheduledActionService.Add(alarm);
                // For the weekday cycle, four more weekly alarms named uuid+1 to uuid+4 cover the
                // other weekdays, stepping from Friday straight to Monday: a Wednesday start adds
                // Thursday, Friday, Monday and Tuesday.
                for (int day = 1; day < 5 && recurrenceInterval == RecurrenceInterval.Weekly; day++)
                {
                    t = t.AddDays(t.DayOfWeek == DayOfWeek.Friday ? 3 : 1);
                    ScheduledActionService.Add(new Alarm(uuid + day) { Content = alarm.Content, Sound = alarm.Sound, BeginTime = t, RecurrenceType = recurrenceInterval });
                }

                // Id is left unset; the database assigns it on submit.
                dataContext.Clocks.InsertOnSubmit(clock);
                dataContext.SubmitChanges();
                this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
            catch (Exception ex)
            {
                // On failure the user stays on this page with the entered values.
                MessageBox.Show(ex.Message);
            }

        }

        private void clockContentTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the box every time it gains focus, including any text typed earlier.
            clockContentTextBox.Text = "";
        }

        private void ringTextBox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // RingSelectPage stores the choice in settings and goes back, which reloads this page
            // with the new ring.
            this.NavigationService.Navigate(new Uri("/RingSelectPage.xaml", UriKind.Relative));
        }
    }
}
