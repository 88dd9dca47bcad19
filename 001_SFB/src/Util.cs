/*
 * Static helpers for a subtitle tool. They turn SRT, LRC and plain-text content into lists of
 * SrtUnit, convert between seconds and time codes, and split file paths. They also run the
 * licensing checks that compare a key against this machine's ID. That ID comes from FWAuth.GetId,
 * or, when that yields nothing, from a holder file written once with a fresh GUID, so CheckAuthed
 * and CheckSavedAuth both depend on GetMachindID. The readers return units in file order, except
 * the LRC reader, which sorts them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using SFB;
using System.Text.RegularExpressions;
using System.Linq;

public class Util
{
    /// <summary>
    /// 尝试访问网页
    /// </summary>
    /// <param name="tryUrl">尝试访问的地址</param>
    /// <param name="warnUrl">一旦失败，复制到粘贴板的地址</param>
    public static void TryVisitWeb(string tryUrl, string warnUrl)
    {
        // If the system cannot open the address, warnUrl is copied to the clipboard and a warning
        // is raised instead.
        try
        {
            System.Diagnostics.Process.Start(tryUrl);
        }
        catch (Exception)
        {
            AlwaysIn.Clipboard = warnUrl;
            AlwaysIn.warnObj.Change("已复制地址，请打开浏览器访问", null, null);
            MsgCenter.RaiseWarnEvt(AlwaysIn.warnObj);
        }
    }

    /// <summary>
    /// 保存本地Holder
    /// </summary>
    /// <param name="content">保存的内容</param>
    static void SaveLocalHolder(string content)
    {
        // The holder is written only when no file exists yet, so the first ID saved is kept.
        if (!File.Exists(Strings.holderPath))
        {
            FWStreamer.Save<Holder>(new Holder()
            {
                HJKLIJDUIF = content
            }, Strings.holderPath);
        }
    }

    /// <summary>
    /// 检查授权
    /// </summary>
    /// <param name="MachineID">机器码</param>
    /// <param name="inputKey">输入的激活码</param>
    /// <returns></returns>
    public static bool CheckAuth(string MachineID, string inputKey)
    {
        // The key passes if it matches either the machine ID plus GM.SoftwareID as a vfw token or
        // the machine ID plus "vip" as a debugVip token; both checks run every time.
        bool temp1 = FWAuth.CheckKey(inputKey, MachineID + GM.SoftwareID, TokenType.vfw);//软件密钥
        bool temp2 = FWAuth.CheckKey(inputKey, MachineID + "vip", TokenType.debugVip);//定时效vip密钥
        return temp1 || temp2;
    }

    /// <summary>
    /// 检查已授权
    /// </summary>
    public static bool CheckSavedAuth()
    {
        bool result = false;
        // One key file per entry in Strings.SoftwareIDs is looked for in this folder; missing
        // files are skipped, and one passing file is enough.
        string dirPath = Directory.GetParent(Application.dataPath) + "/VelviVik";
        for (int i = 0; i < Strings.SoftwareIDs.Length; i++)
        {
            string softwareID = Strings.SoftwareIDs[i];
            string filePath = dirPath + "/" + softwareID + ".txt";
            if (File.Exists(filePath))
            {
                if (CheckAuthed(FWStreamer.ReadFileFromPath(filePath, Encoding.UTF8), out _))
                {
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 检查已授权
    /// </summary>
    /// <param name="input"></param>
    /// <param name="softwareID"></param>
    public static bool CheckAuthed(string input, out string softwareID)
    {
        //通过截取机器码尾部实现可调整长度的机器码
        string inputMachineID = GetMachindID().Replace(Strings.SoftwareIDs[0], "");
        //遍历softwareID集合
        for (int i = 0; i < Strings.SoftwareIDs.Length; i++)
        {
            // Each suffix is tried in Strings.SoftwareIDs order and the first match is returned in
            // softwareID; the suffix "vip" switches the token type to debugVip.
            string itemInID = Strings.SoftwareIDs[i];
            TokenType type = TokenType.vfw;
            if (itemInID.Equals("vip"))
            {
                type = TokenType.debugVip;
            }
            //检查授权
            if (FWAuth.CheckKey(input, inputMachineID + itemInID, type))
            {
                softwareID = itemInID;
                return true;
            }
        }

        // With no match, softwareID still gets a value, "FAILED", because every out parameter must
        // be assigned.
        softwareID = "FAILED";
        return false;
    }

    /// <summary>
    /// 获取机器码
    /// </summary>
    public static string GetMachindID()
    {
        string machineID = "";
        string serial = FWAuth.GetId(Strings.SoftwareIDs[0], out bool isNull);//1.获取本机机器码
        if (isNull)//2.如果机器码获取不到（如在linux下），读取本地文件
        {
            if (!File.Exists(Strings.holderPath))
            {
                // On a first run without a hardware ID, a new GUID with the first software ID
                // appended is created, AlwaysIn.isGuid is set and the value is saved, so later
                // runs read the same ID back from the holder file.
                machineID = FWAuth.Guid() + Strings.SoftwareIDs[0];
                AlwaysIn.isGuid = true;
                SaveLocalHolder(machineID);
            }
            else
            {
                machineID = FWStreamer.Load<Holder>(Strings.holderPath).HJKLIJDUIF;
            }
            // Keys are checked against the holder file's ID, so the register panel shows it.
            MsgCenter.RaiseGUIDChangeEvt(machineID);
        }
        else
        {
            AlwaysIn.isGuid = false;
            machineID = serial;
        }
        return machineID;
    }

    public static string Format3(string path)
    {
        // Returns the last four characters, e.g. ".srt" for "a.srt"; Format4 does the same with
        // five, and Substring throws on a shorter path.
        return path.Substring(path.Length - 4, 4);
    }

    public static string Format4(string path)
    {
        return path.Substring(path.Length - 5, 5);
    }

    /// <summary>
    /// 从时间计数编码返回时间，格式为00:00:00,000
    /// </summary>
    public static string TimeCodeSrtFromFloat(float time)
    {
        //保留三位小数
        float newTime = FWExtensions.ToFixed(time, 3);
        //每小时
        float h = Mathf.Floor(newTime / 3600);
        // Every part uses the value rounded to 3 decimals. Example: 3723.4567 gives 01:02:03,457.
        float remain = (newTime % 3600);
        //每分钟
        float m = Mathf.Floor(remain / 60);
        // For 3723.457: remain 123.457 gives m = 2, then remain 3.457 gives s = 3 and ms = 457,
        // with Round absorbing float error in the subtraction.
        remain = (remain % 60);
        //每秒
        float s = Mathf.Floor(remain);
        //每毫秒
        float ms = Mathf.Round((remain - s) * 1000);

        // Fields under 10 get one leading zero; hours of 100 or more print all their digits.
        string h_str = (h >= 10) ? (h.ToString()) : ("0" + h.ToString());
        string m_str = (m >= 10) ? (m.ToString()) : ("0" + m.ToString());
        string s_str = (s >= 10) ? (s.ToString()) : ("0" + s.ToString());
        string ms_str = "";
        string ms_str_t = "";
        // ms is padded on the left to three digits, e.g. 7 becomes "007" and 45 becomes "045".
        if (ms < 10)
        {
            ms_str = "00";
        }
        else if (ms >= 10 && ms < 100)
        {
            ms_str = "0";
        }
        ms_str_t = ms_str + ms.ToString() + ms_str_t;
        if (ms_str_t.Length == 1)
        {
            ms_str_t += "00";
        }
        else if (ms_str_t.Length == 2)
        {
            ms_str_t += "0";
        }
        return h_str + ":" + m_str + ":" + s_str + "," + ms_str_t;
    }

    /// <summary>
    /// 从时间计数编码返回时间值
    /// </summary>
    public static float FloatFromTimeCodeSrt(string timeCode)
    {
        try
        {
            // Expects "hh:mm:ss,mmm", e.g. "00:01:02,500" gives 62.5. Too few parts throws and the
            // catch returns -1, while a non-numeric part parses as 0.
            string[] arrHMS = timeCode.Split(':');
            string[] arrSMs = arrHMS[2].Split(',');
            Int32.TryParse(arrHMS[0], out int h);
            Int32.TryParse(arrHMS[1], out int m);
            Int32.TryParse(arrSMs[0], out int s);
            Int32.TryParse(arrSMs[1], out int ms);
            return (h * 3600) + (m * 60) + s + ((float)ms / 1000);
        }
        catch (Exception)
        {
            return -1f;
        }
    }


    /// <summary>
    /// 从时间计数编码返回时间值
    /// </summary>
    public static float FloatFromTimeCodeLrc(string timeCode)
    {
        // Brackets are stripped. Only the first and last colon-separated fields are used, e.g.
        // "[01:02.500]" and "[01:02.50]" give 62.5 and "[01:02]" gives 62.
        float result = 0f;
        timeCode = timeCode.Replace("[", string.Empty);
        timeCode = timeCode.Replace("]", string.Empty);
        try
        {
            string[] arrMS = timeCode.Split(':');
            string[] arrSMs = arrMS[arrMS.Length - 1].Split('.');
            Int32.TryParse(arrMS[0], out int m);
            if (arrSMs.Length == 2)
            {
                Int32.TryParse(arrSMs[0], out int s);
                Int32.TryParse(arrSMs[1], out int ms);
                // Dividing by 10 to the number of fraction digits makes the fraction's length
                // matter, e.g. ".05" is 0.05 s while ".5" is half a second.
                result = (m * 60) + s + ((float)ms / (float)Math.Pow(10, arrSMs[1].Length));
            }
            else if (arrSMs.Length == 1)
            {
                Int32.TryParse(arrSMs[0], out int s);
                result = (m * 60) + s;
            }
            return result;
        }
        catch (Exception)
        {
            return -1f;
        }
    }

    /// <summary>
    /// 获取路径终点
    /// </summary>
    public static string GetPathEnd(string path)
    {
        // Splits on backslash first and falls back to forward slash only when no backslash exists,
        // so mixed separators keep the part after the last backslash, e.g. "C:\a/b.srt" gives
        // "a/b.srt".
        string[] arr = path.Split('\\');
        if (arr.Length == 1)
        {
            arr = path.Split('/');
        }
        return arr[arr.Length - 1];
    }

    public static string GetPathStart(string path)
    {
        string[] arr = path.Split('\\');
        if (arr.Length == 1)
        {
            arr = path.Split('/');
        }
        string result = "";
        for (int i = 0; i < arr.Length; i++)
        {
            if (i != arr.Length - 1)
            {
                // Every part but the last is rejoined with a backslash, so "/x/y/z.srt" gives
                // "\x\y\" and a bare file name gives an empty string.
                result += arr[i] + "\\";
            }
        }
        return result;
    }

    public static string GetPathFormat(string path)
    {
        // Only backslashes count as separators here; the text after the last dot is lowercased,
        // e.g. "C:\a\B.SRT" gives "srt", and a name with no dot returns the whole name lowercased.
        string[] arr = path.Split('\\');
        string[] arr2 = arr[arr.Length - 1].Split('.');
        return arr2[arr2.Length - 1].ToLower();
    }

    /// <summary>
    /// 读取srt文件
    /// </summary>
    /// <returns>srt每一条的数据</returns>
    public static List<SrtUnit> ReadSrtFile(string fileContent)
    {
        List<SrtUnit> result = new List<SrtUnit>();
        // Lines are split on \n only. A line counts as a time line when it contains " --> " and
        // the line before it parses as an integer, which becomes the order.
        string[] lines = fileContent.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            if (i != 0)
            {
                bool orderIsNumber = Int32.TryParse(lines[i - 1], out _);//检查字幕序号是否正常
                if (lines[i].Contains(" --> ") && orderIsNumber)//检查时间坐标是否正常并读出
                {
                    Int32.TryParse(lines[i - 1], out int order);
                    string[] times = lines[i].Split(new string[] { " --> " }, StringSplitOptions.None);
                    string contents = "";
                    // Up to five following lines are taken as content, stopping at the first empty
                    // line, and joined with \n.
                    for (int j = 1; j < 6; j++)
                    {
                        if (i + j < lines.Length)
                        {
                            if (lines[i + j] == "" || lines[i + j] == "\n" || lines[i + j] == "\r")
                            {
                                break;
                            }
                            else
                            {
                                if (contents != "")
                                {
                                    contents += "\n" + lines[i + j];
                                }
                                else
                                {
                                    contents += lines[i + j];
                                }
                            }

                        }
                    }
                    // A time code that cannot be split into its parts gives -1 through
                    // FloatFromTimeCodeSrt.
                    var srtUnit = new SrtUnit(order, FloatFromTimeCodeSrt(times[0]), FloatFromTimeCodeSrt(times[1]), contents);
                    result.Add(srtUnit);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 正则方式
    /// </summary>
    public static List<SrtUnit> ReadSrtFileRegex(string fileContent)
    {
        List<SrtUnit> result = new List<SrtUnit>();

        //示例
        //1
        //00:00:00,634 --> 00:00:03,140
        //千面

        //findTime，所有时间数据
        string findTime = @"[\d]+(\r|\n|\s)*\d{2}:\d{2}:\d{2},\d{3}[\s]*-->";
        //reg，所有结构数据
        string reg = @"(?<order>[\d]+)(\r|\n|\s)*(?<start>\d{2}:\d{2}:\d{2},\d{3})[\s]*-->[\s]*(?<end>\d{2}:\d{2}:\d{2},\d{3})\s*(?<content>(.(?!" + findTime + "))*.)";
        // Each match starts at an order number and its two time codes. Content is the text after
        // the end time up to the first \n, since . does not match \n, and the lookahead also stops
        // it before a following order number and start time.
        foreach (Match c in new Regex(reg).Matches(fileContent))
        {
            SrtUnit srtUnit = new SrtUnit();
            //序号
            srtUnit.Order = int.Parse(c.Groups["order"].Value);
            //开始时间
            string startTimeCode = c.Groups["start"].Value;
            srtUnit.StartTime = FloatFromTimeCodeSrt(startTimeCode);
            //结束时间
            string endTimeCode = c.Groups["end"].Value;
            srtUnit.EndTime = FloatFromTimeCodeSrt(endTimeCode);
            //字幕内容
            srtUnit.Content = c.Groups["content"].Value;
            result.Add(srtUnit);
        }
        return result;
    }

    public static List<SrtUnit> ReadLrcFileRegex(string fileContent)
    {
        List<SrtUnit> result = new List<SrtUnit>();

        // Matches tags such as [01:02] and [01:02.50]; a three-digit fraction such as [01:02.500]
        // does not match.
        string findTimeLrc = @"\[\d{2}:\d{2}(.\d{2})?\]";
        // One or more time tags, then the rest of that line as the text.
        string regLrc = @"(?<times>(" + findTimeLrc + ")+)(?<content>.*)";
        foreach (Match c in new Regex(regLrc).Matches(fileContent))
        {
            // Each tag gives its own unit with the line's text, e.g. "[00:01][00:09]hi" gives two.
            string content = c.Groups["content"].Value.Trim();
            foreach (float time in BreakTimeCodesForLrc(c.Groups["times"].Value))
            {
                result.Add(new SrtUnit(0, time, 0, content));
            }
        }
        // Sorting numbers the units, and each gets an end 0.051 s after its start.
        result.SortAndResetOrders();
        return result;
    }

    private static List<float> BreakTimeCodesForLrc(string timeCodes)
    {
        List<float> result = new List<float>();
        // Uses the same tag pattern as ReadLrcFileRegex to pull each tag out of the matched run,
        // in the order the tags appear.
        foreach (Match item in new Regex(@"\[\d{2}:\d{2}(.\d{2})?\]").Matches(timeCodes))
        {
            result.Add(FloatFromTimeCodeLrc(item.Value));
        }
        return result;
    }

    /// <summary>
    /// 读取txt字幕
    /// </summary>
    /// <param name="fileContent"></param>
    /// <returns></returns>
    public static List<SrtUnit> ReadTxtFile(string fileContent)
    {
        // Carriage returns become \n, so "\r\n" counts as two breaks. Whitespace-only lines are
        // then emptied, and runs of five or more breaks are cut to four.
        fileContent = fileContent.Trim();
        fileContent = fileContent.Replace('\r', '\n');
        var fileContentNew = ReplaceMultiLine(ReplaceWhiteSpaceLineToNewLine(fileContent));
        List<SrtUnit> result = new List<SrtUnit>();
        // Units split on three breaks in a row, which takes one blank line in \r\n text but two
        // blank lines in \n-only text.
        string[] contentUnits = fileContentNew.Split(new string[] { "\n\n\n" }, StringSplitOptions.None);
        for (int i = 0; i < contentUnits.Length; i++)
        {
            // Each unit gets order i+1 and a 0.1 s slot placed back to back, e.g. the third unit
            // spans 0.2 to 0.3 s, which passes IsNormal's 0.05 s minimum; doubled breaks inside a
            // unit collapse to one.
            var srtUnit = new SrtUnit(i + 1, i * 0.1f, (i * 0.1f) + 0.1f, contentUnits[i].Replace("\n" + "\n", "\n").Trim());
            result.Add(srtUnit);
        }
        return result;
    }

    /// <summary>
    /// 递归替换多个换行符为两个换行符
    /// </summary>
    public static string ReplaceMultiLine(string originalStr)
    {
        string newStr;
        // Repeats until no run of five breaks remains, so every longer run ends as exactly four;
        // e.g. seven breaks become six, then five, then four over three passes.
        if (originalStr.Contains("\n\n\n\n\n"))
        {
            newStr = originalStr.Replace("\n\n\n\n\n", "\n\n\n\n");
            return ReplaceMultiLine(newStr);
        }
        else
        {
            return originalStr;
        }
    }
    /// <summary>
    /// 替换空行为换行，一般配合ReplaceMultiLine()使用
    /// </summary>
    public static string ReplaceWhiteSpaceLineToNewLine(string originalStr)
    {
        string[] arr = originalStr.Split(new string[] { "\n" }, StringSplitOptions.None);
        string original = "";
        for (int i = 0; i < arr.Length; i++)
        {
            // Lines for which IsWhiteSpace is true become a bare \n, and every other line is kept
            // with \n appended, so the result ends with \n even when the input did not.
            if (!arr[i].IsWhiteSpace())
            {
                original += arr[i] + "\n";
            }
            else
            {
                original += "\n";
            }
        }
        return original;
    }



    /// <summary>
    /// 通过时间获取字幕
    /// </summary>
    public static string GetContentByTime(List<SrtUnit> units, float time)
    {
        string result = string.Empty;
        for (int i = 0; i < units.Count; i++)
        {
            // Start is inclusive and end exclusive. When units overlap, the first one in list
            // order wins, and no match gives an empty string.
            if (time >= units[i].StartTime && time < units[i].EndTime)
            {
                result = units[i].Content;
                break;
            }
        }
        return result;
    }

    public static string PuredStr(string str)
    {
        // Removes dashes, spaces, underscores, hashes and all line breaks, e.g. "A-B_C #1\r\n"
        // gives "ABC1".
        return str.Replace("-", string.Empty).
            Replace("\r", string.Empty).
            Replace(" ", string.Empty).
            Replace("_", string.Empty).
            Replace("#", string.Empty).
            Replace(Environment.NewLine, string.Empty).
            Replace("\n", string.Empty).
            Trim();
    }

    public static bool FileCreationTimeIsWithin2Seconds(string FilePath, DateTime compareTime)
    {
        var creationTime = File.GetCreationTime(FilePath);
        var difference = creationTime - compareTime;
        // Duration makes the check symmetric, so the creation time may fall up to 2 s before or
        // after compareTime, exclusive.
        var isWithin2Sec = difference.Duration() < TimeSpan.FromSeconds(2);
        return isWithin2Sec;
    }
}
