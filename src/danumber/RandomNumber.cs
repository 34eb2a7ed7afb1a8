using System;

namespace danumber
{
  public class RandomNumber
    {
       public static object _lock = new object();
       public static int count = 1;

      // 生成小于10000的编号
        public string GetRandom()
        {

            String ss;
            lock (_lock)
            {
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
