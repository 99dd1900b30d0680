/*
 * Lists the ring names; on a tap it saves the chosen name under the "ringName" application setting
 * and returns to the previous page, where AddPage reads it on load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;

namespace NaoZhong
{
    public partial class RingSelectPage : PhoneApplicationPage
    {
        public RingSelectPage()
        {
            InitializeComponent();  
        }

        private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        private string ringName = "";
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Order must match AddPage.ringNames, where a name's position selects the song file.
            ringListBox.ItemsSource = new string[] { "大海_长笛", "寂静之声", "卡农二六", "牧民新歌笛子独奏", "清晨超好听女声开机铃音", "天空之城", "一首不打扰别人的晨铃", "值得_长笛" };
        }

        private void ringListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ringName = ringListBox.SelectedItem as string;
            
            // Writes the key whether or not a previous choice was stored.
            if (settings.Contains("ringName"))
            {
                settings["ringName"] = ringName;
            }
            else {
                settings.Add("ringName",  ringName);
            }

            // Going back reloads AddPage, which then shows and previews the new ring.
            if (NavigationService.CanGoBack) { 
                NavigationService.GoBack();
            }
        }
    }
}
