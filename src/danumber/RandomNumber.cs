/*
 * Hands out archive numbers of the form "DA" + yyyyMMdd + a four-digit counter. The counter is
 * process-wide and guarded by _lock. The first call in a process seeds it from the highest number
 * already stored for today.
 */
using System;
using System.Data.SqlClient;

namespace danumber
{
  public class RandomNumber
    {
       public static object _lock = new object();
       public static int count = 1;
       private static bool loaded;

      // 生成小于10000的编号；程序重启后从当天已存档案的最大编号接着编
        public string GetRandom()
        {

            String ss;
            lock (_lock)
            {
                if (!loaded)
                {
                    object max = SqlHelper.ExecuteScalar("select max(bh) from dangan where bh like @bh", new SqlParameter("@bh", "DA" + DateTime.Now.ToString("yyyyMMdd") + "____"));
                    int last;
                    // Characters 0–9 are "DA" plus the date, so Substring(10) is the counter. A
                    // stored maximum ending in 0042 seeds count to 43. A non-string result leaves
                    // count as it is.
                    if (max is string && int.TryParse(((string)max).Substring(10), out last)) count = last + 1;
                    loaded = true;
                }
                // After 9999 the counter wraps to 1, so numbers stay four digits. The date is not
                // checked again after seeding, so the counter carries on across days.
                if (count >= 10000)
                {
                    count = 1;
                }

                ss = "DA" + DateTime.Now.ToString("yyyyMMdd") + count.ToString("0000");
                count++;

            }
            return ss; 
        }

        public RandomNumber()
        {
        }
    }
}
