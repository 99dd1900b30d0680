/*
 * Drives the whole app end to end through the console-based Device stub, with each test scripting
 * tap, type, pick and back commands. The captured console output is the sequence of printed
 * screens. Tests check those screens as well as what was persisted to the clock table and to the
 * scheduled alarms. The constructor points Device.Store at a fresh temporary folder, and xUnit
 * builds a new instance for every test, so each test starts with no saved clocks, alarms or
 * settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Phone;
using Microsoft.Phone.Scheduler;
using Xunit;

namespace NaoZhong.Tests
{
    public class JobTests
    {
        /// <summary>
        /// The main page as printed when nothing is saved, followed by the application bar's three
        /// buttons.
        /// </summary>
        const string Empty = "== MainPage\n还没有闹钟\n删除\n添加\n关于\n";

        public JobTests() => Device.Store = Directory.CreateTempSubdirectory().FullName;

        /// <summary>
        /// Each read waits two seconds, so content that appears only after a delay shows up on the
        /// next printed screen.
        /// </summary>
        class Slow(string input) : StringReader(input)
        {
            public override string ReadLine() { Thread.Sleep(2000); return base.ReadLine(); }
        }

        /// <summary>
        /// App.Main returns when input runs out or the app closes, and everything it printed is
        /// returned as one string.
        /// </summary>
        static string Run(TextReader input)
        {
            var screen = new StringWriter();
            Console.SetIn(input);
            Console.SetOut(screen);
            App.Main();
            return screen.ToString();
        }

        static string Run(params string[] lines) => Run(new StringReader(string.Join("\n", lines)));
        /// <summary>
        /// Reads the database file back through a new context, so it sees only rows that were
        /// submitted.
        /// </summary>
        static Clock[] Saved() => [.. new ClockDataContext("isostore:/ClockDatabase.sdf").Clocks];
        static Alarm Scheduled(Clock clock) => ScheduledActionService.Find(clock.ClockGuid);

        [Fact]
        public void MainPage() => Assert.Matches("^" + Empty + @"== MainPage\n\d\d:\d\d:\d\d\n还没有闹钟\n", Run(new Slow("\n")));

        [Fact]
        public void AddAlarm()
        {
            var screen = Run("tap 添加", "type clockContentTextBox 该起床了", "type ringTitleTextBox 起床", "type timePicker 07:30", "tap 保存");
            Assert.Contains("周1到周5\n闹钟内容\n/Songs/5.mp3\n保存\n", screen);
            Assert.EndsWith("== MainPage\n07:30 起床 周1到周5\n删除\n添加\n关于\n", screen);
            var alarm = Scheduled(Assert.Single(Saved()));
            Assert.Equal(("该起床了", "/Songs/5.mp3"), (alarm.Content, alarm.Sound.OriginalString));
        }

        [Fact]
        public void AlarmRingsNextAtItsTimeWithItsCycle()
        {
            // Each tuple holds the picked cycle index, the minute offset from now and the expected
            // recurrence, and the -2 cases check that a time already past today is moved to a
            // later day.
            foreach (var (cycle, minutes, recurrence) in new[] { (0, -2, RecurrenceInterval.Weekly), (1, 2, RecurrenceInterval.Daily), (2, -2, RecurrenceInterval.None) })
            {
                var time = DateTime.Now.AddMinutes(minutes).ToString("HH:mm");
                Run("tap 添加", "type timePicker " + time, "pick RingCycleListPicker " + cycle, "tap 保存");
                var alarm = Scheduled(Saved()[cycle]);
                Assert.Equal((recurrence, time), (alarm.RecurrenceType, alarm.BeginTime.ToString("HH:mm")));
                Assert.InRange(alarm.BeginTime, DateTime.Now, DateTime.Now.AddDays(cycle == 0 ? 3 : 1));
            }
            // The cycle 0 clock owns five alarms, named by its guid plus the suffixes "", 1, 2, 3
            // and 4. Weekly is the largest RecurrenceInterval value, so a minimum of Weekly means
            // every one of the five alarms is weekly.
            var week = new[] { "", "1", "2", "3", "4" }.Select(day => ScheduledActionService.Find(Saved()[0].ClockGuid + day)).ToArray();
            Assert.Equal("Monday Tuesday Wednesday Thursday Friday Weekly", string.Join(" ", week.Select(alarm => alarm.BeginTime.DayOfWeek).Order()) + " " + week.Min(alarm => alarm.RecurrenceType));
        }

        [Fact]
        public void ChooseRing()
        {
            var screen = Run("tap 添加", "type ringTitleTextBox 起床", "tap ringTextBox", "pick ringListBox 2", "tap 保存");
            Assert.Contains("== RingSelectPage\n大海_长笛\n寂静之声\n卡农二六\n牧民新歌笛子独奏\n清晨超好听女声开机铃音\n天空之城\n一首不打扰别人的晨铃\n值得_长笛\n== AddPage\n起床\n", screen);
            Assert.Equal("/Songs/2.mp3", Scheduled(Assert.Single(Saved())).Sound.OriginalString);
            Assert.Contains("卡农二六\n闹钟内容\n/Songs/2.mp3\n", Run("tap 添加"));
        }

        [Fact]
        public void DeleteAlarm()
        {
            Run("tap 添加", "type ringTitleTextBox 一", "tap 保存", "tap 添加", "type ringTitleTextBox 二", "tap 保存");
            var first = Saved()[0];
            Assert.Matches(@"== MainPage\n\d\d:\d\d 二 周1到周5\n删除", Run("pick NotificationListBox 0", "tap 删除"));
            // The ?? chain makes the assertion require that both the base alarm and the alarm with
            // suffix 4 are gone.
            Assert.Null(Scheduled(first) ?? ScheduledActionService.Find(first.ClockGuid + 4));
            Assert.EndsWith(Empty, Run("pick NotificationListBox 0", "tap 删除"));
            // With nothing selected, null reaches DeleteOnSubmit, and its exception ends the run
            // with the app closed message.
            Assert.EndsWith("app closed: Value cannot be null. (Parameter 'entity')\n", Run("tap 删除"));
        }

        [Fact]
        public void AboutPage() => Assert.EndsWith("== AboutPage\n闹钟 1.0\n" + Empty, Run("tap 关于", "back"));
    }
}
