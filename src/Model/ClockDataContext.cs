/*
 * LINQ to SQL context that exposes the Clock table of the database named by the connection string.
 */
using System.Data.Linq;

namespace NaoZhong
{
    //获得一个数据库操作的类
    public class ClockDataContext : DataContext
    {
        public Table<Clock> Clocks;
        public ClockDataContext(string connectString)
            : base(connectString)
        { 
        }
    }
}
