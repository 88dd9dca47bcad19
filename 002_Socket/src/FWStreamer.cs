/*
 * Persists objects as UTF-8 JSON and reads or writes plain text files, creating folders as needed.
 * Load returns the type's default when the file is missing or cannot be deserialized as T, so
 * callers test for that default instead of catching.
 */
using System.IO;
using System;
using System.Text;
using Newtonsoft.Json;

public static class FWStreamer
{
    public static void Save<T>(T data, string path)
    {

        // The folder comes from the GetFolder extension and is created first, so WriteAllText does
        // not fail on a missing directory.
        string folderPath = path.GetFolder();

        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        string json = JsonConvert.SerializeObject(data);

        File.WriteAllText(path, json, Encoding.UTF8);
    }

    public static T Load<T>(string path)
    {
        if (File.Exists(path))
        {
            try
            {
                string json = File.ReadAllText(path, Encoding.UTF8);

                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
        else
        {
            return default(T);
        }
    }
    /// <summary>
    /// 写文本到指定路径，不存在则创建
    /// </summary>
    /// <param name="path"></param>
    /// <param name="content"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool WriteFileToPath(string path, string content, string fileName)
    {
        try
        {
            // File.Exists is false for a directory, so CreateDirectory runs every time, and it
            // does nothing when the directory already exists. Any IO error yields false.
            if (!File.Exists(path))
                Directory.CreateDirectory(path);

            // A name given with a leading separator still lands inside path.
            File.WriteAllText(Path.Combine(path, fileName.TrimStart('/', '\\')), content, Encoding.UTF8);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// 读取txt文件返回字符串
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="encoding"></param>
    /// <returns></returns>
    public static string ReadFileFromPath(string filePath, Encoding encoding)
    {
        if (!File.Exists(filePath))
        {
            return "";
        }
        return File.ReadAllText(filePath, encoding);
    }
}
