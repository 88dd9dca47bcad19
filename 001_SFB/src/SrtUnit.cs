/*
 * Represents one subtitle entry with an order number, start and end in seconds, and text, and
 * writes itself back as an SRT block through Util.TimeCodeSrtFromFloat. Units compare by start
 * time only, so sorting a list orders them by when they begin. The Align methods repair an entry
 * whose end lies before its start.
 */
using System;

/// <summary>
/// 字幕数据库的一条数据单位
/// </summary>
public class SrtUnit : IComparable
{
    public int Order;//第几个字幕
    public float StartTime;//开始时间
    public float EndTime;//结束时间
    public string Content;

    public bool IsNormal//一个bool值来判断这条字幕有没有异常
    {
        get
        {
            // An entry must last more than 0.05 s to count as normal; a zero-length or reversed
            // entry does not.
            return EndTime - StartTime > 0.05f;
        }
    }

    //构造函数
    public SrtUnit()
    {
    }

    public SrtUnit(int order, float startTime, float endTime, string content)
    {
        this.Order = order;
        this.StartTime = startTime;
        this.EndTime = endTime;
        this.Content = content;
    }

    //把自己变回字幕文件格式的字符串
    /// <summary>
    /// 示例
    /// 1
    /// 00:00:00,634 --> 00:00:03,140
    /// 千面
    /// </summary>
    public string MakeString()
    {
        return Order.ToString() + Environment.NewLine
            + Util.TimeCodeSrtFromFloat(StartTime) + " --> " + Util.TimeCodeSrtFromFloat(EndTime) + Environment.NewLine
            + Content + Environment.NewLine + Environment.NewLine;
    }


    /// <summary>
    /// Acts only when the end precedes the start: the start is kept and the end is set originalGap
    /// later. AlignToEndTime keeps the end and moves the start instead.
    /// </summary>
    public void AlignToStartTime(float originalGap)
    {
        if (this.EndTime < this.StartTime)
        {
            this.EndTime = this.StartTime + originalGap;
        }
    }

    public void AlignToEndTime(float originalGap)
    {
        if (this.EndTime < this.StartTime)
        {
            this.StartTime = this.EndTime - originalGap;
        }
    }

    public int CompareTo(object obj)
    {
        var comparedOBJ = obj as SrtUnit;
        if (this.StartTime > comparedOBJ.StartTime)
        {
            return 1;
        }
        else if (this.StartTime < comparedOBJ.StartTime)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

}
