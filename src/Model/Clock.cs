/*
 * LINQ to SQL entity for one saved alarm, with each property mapped to a column of the Clock
 * table. ClockTime and ClockCycle hold display strings taken from the pickers and are not read
 * back by the scheduler.
 */
using System;
using System.Data.Linq.Mapping;

namespace NaoZhong
{
   
    [Table]
    public  class Clock
    {
        /// <summary>
        /// Identity key generated by the database and copied back into the object on insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public Int32 Id
        {
            get;
            set;
        }

        [Column]
        public string ClockGuid
        {
            get;
            set;
        }

        [Column]
        public string ClockTime
        {
            get;
            set;
        }

        [Column]
        public string ClockTitle
        {
            get;
            set;
        }

        [Column]
        public string ClockContent
        {
            get;
            set;
        }

        [Column]
        public string ClockCycle
        {
            get;
            set;
        }
    }
}
