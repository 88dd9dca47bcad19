using System;
using System.IO;
using System.Text;

public class Streamer
{

    /// <summary>
    /// 将内容写入指定路径下的文件中去
    /// </summary>
    /// <param name="path">目标文件夹路径</param>
    /// <param name="content">写入的内容</param>
    /// <param name="fileName">文件名</param>
    /// <returns></returns>
    public static bool WriteFileToPath(string path, string content, string fileName)
    {
        try
        {
            // This checks for a file at a directory path, so CreateDirectory runs every time. It
            // does nothing if the directory already exists.
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // path and fileName are joined with a separator where path lacks one. Any exception
            // makes the method return false instead of throwing.
            File.WriteAllText(Path.Combine(path, fileName), content, Encoding.UTF8);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static string ReadFileFromPath(string filePath, Encoding encoding)
    {
        if (!File.Exists(filePath))
        {
            return "";
        }
        return File.ReadAllText(filePath, encoding);
    }

}
