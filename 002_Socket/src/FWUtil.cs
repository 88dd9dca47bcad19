/*
 * Small shared helpers: picking a random enum value, remapping a float linearly, rewriting a text
 * file in another encoding, downloading a string, and appending timestamped entries to a log file.
 * The only state they hold is the shared Random and the log path.
 */
using System;
using System.Net;
using System.Text;

using System.IO;
using System.Reflection;

public static class FWUtil
{
    static readonly Random random = new Random();

    public static T Random<T>()
    {
        // Picks uniformly among the values Enum.GetValues returns, since the upper bound of Next
        // is exclusive. T must be an enum type, or GetValues throws.
        Array array = Enum.GetValues(typeof(T));
        return (T)array.GetValue(random.Next(array.Length));
    }

    /// <summary>
    /// 线性插值
    /// </summary>
    /// <param name="f"></param>
    /// <param name="minF"></param>
    /// <param name="maxF"></param>
    /// <param name="minOut"></param>
    /// <param name="maxOut"></param>
    /// <returns></returns>
    public static float Linear(float f, float minF, float maxF, float minOut, float maxOut)
    {
        // No clamping: mapping [0,10] to [0,100], f = 5 gives 50 and f = 15 gives 150. Equal minF
        // and maxF divide by zero and give infinity or NaN.
        float r = (f - minF) / (maxF - minF);
        return r * (maxOut - minOut) + minOut;
    }

    public static void ChangeEncoding(string FileName, string TargetEncoding)
    {
        // The file is renamed to a .proback copy, read line by line and rewritten under its
        // original name. The copy is deleted only after both streams close, so after a failure it
        // remains. WriteLine turns line endings into Environment.NewLine and adds a final newline.
        // Unrecognised encoding names fall back to Encoding.Default.
        StreamWriter sw = null;
        StreamReader sr = null;
        try
        {
            //设置为非只读
            File.SetAttributes(FileName, FileAttributes.Normal);
            //先转储备份文件
            File.Move(FileName, FileName + ".proback");
            //读写对象实例化
            sr = new StreamReader(FileName + ".proback");
            //读取内容写入新编码文档,此处仅考虑常用编码类型utf7,utf8,utf32.ASCII,BigEndianUnicode,Default,Unicode               
            if (TargetEncoding.Equals("BigEndianUnicode"))
            {
                sw = new StreamWriter(FileName, false, System.Text.Encoding.BigEndianUnicode);
            }
            else if (TargetEncoding.Equals("Unicode"))
            {
                sw = new StreamWriter(FileName, false, System.Text.Encoding.Unicode);
            }
            else if (TargetEncoding.Equals("UTF32"))
            {
                sw = new StreamWriter(FileName, false, System.Text.Encoding.UTF32);
            }
            else if (TargetEncoding.Equals("UTF7"))
            {
                sw = new StreamWriter(FileName, false, System.Text.Encoding.UTF7);
            }
            else if (TargetEncoding.Equals("UTF8"))
            {
                sw = new StreamWriter(FileName, false, System.Text.Encoding.UTF8);
            }
            else if (TargetEncoding.Equals("ASCII"))
            {
                sw = new StreamWriter(FileName, false, System.Text.Encoding.ASCII);
            }
            else { sw = new StreamWriter(FileName, false, System.Text.Encoding.Default); }
            while (!sr.EndOfStream)
            {
                sw.WriteLine(sr.ReadLine());
            }
            sr.Close();
            sw.Close();
            sr.Dispose();
            sw.Dispose();
            System.IO.File.Delete(FileName + ".proback");
        }
        catch (Exception ee)
        {
            throw ee;
        }
        finally
        {
            sr?.Dispose();
            sw?.Dispose();
        }
    }

    public static string ReadWebCtnt(string url)
    {
        try
        {
            // Any download failure returns null. The FWMySQL constructor gets its pack list
            // through this call.
            WebClient MyWebClient = new WebClient();
            //获取服务器数据 
            return MyWebClient.DownloadString(url);
        }
        catch (Exception)
        {
            return null;
        }
    }


    /// <summary>
    /// Evaluated once, when FWUtil is first used. The file name is appended directly to what
    /// GetFolder returns.
    /// </summary>
    public static string logPath = Assembly.GetEntryAssembly().Location.GetFolder() + @"FWLog.txt";

    public static void WriteLog(string logCtnt)
    {
        // AppendText creates the file when it is missing. Each entry is the time, a colon, the
        // content and a dashed separator line.
        using (StreamWriter sw = File.AppendText(logPath))
        {
            sw.WriteLine(DateTime.Now.ToString() + ":" + Environment.NewLine + logCtnt + Environment.NewLine + @"--------------------------------------------" + Environment.NewLine);
        }
    }


    public static string GetCurTimeStr()
    {
        // Each part below 10 gets a leading zero, so month 3 becomes "03". The result reads year,
        // month, day, hour, minute and second with no separators.
        DateTime curTime = DateTime.Now;
        string monStr = curTime.Month >= 10 ? curTime.Month.ToString() : "0" + curTime.Month.ToString();
        string dayStr = curTime.Day >= 10 ? curTime.Day.ToString() : "0" + curTime.Day.ToString();
        string HourStr = curTime.Hour >= 10 ? curTime.Hour.ToString() : "0" + curTime.Hour.ToString();
        string mStr = curTime.Minute >= 10 ? curTime.Minute.ToString() : "0" + curTime.Minute.ToString();
        string ssStr = curTime.Second >= 10 ? curTime.Second.ToString() : "0" + curTime.Second.ToString();
        string yearStr = curTime.Year.ToString();

        return yearStr + monStr + dayStr + HourStr + mStr + ssStr;
    }
}
