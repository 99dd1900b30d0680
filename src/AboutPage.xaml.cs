/*
 * Code-behind for a page that does nothing beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace NaoZhong
{
    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
