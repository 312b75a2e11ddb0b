/*
 * Static helpers that check for, delete and write files through System.IO, one writer for text and
 * one for raw bytes, each replacing any existing content.
 */
using UnityEngine;
using System.IO;

public  class FileUtils
{
    public static bool isExist(string path)
    {
	    return File.Exists(path);
    }

    /// <summary>
    /// 根据路径和内容创建并写入文件
    /// </summary>
    /// <para name="path">文件路径</param>
    /// <para name="info">信息</param>
	public static void  createFile(string path, string info)
    {
        Debug.Log(path);
        StreamWriter sw;
	    FileInfo fi = new FileInfo(path);	
	    // Both branches call CreateText, which creates a new file or truncates an existing one,
	    // and WriteLine adds a line terminator after info.
	    if(!fi.Exists)
	    {
	        sw = fi.CreateText();
	    } 
	    else 
	    {
	        sw = fi.CreateText();
	    }
	    sw.WriteLine(info);
	    sw.Close();
	    sw.Dispose();
    }


    /// <summary>
    /// 根据路径删除文件
    /// </summary>
    public static void deleteFile(string path)
    {
	    File.Delete(path);
    }
    /// <summary>
    /// 二进制文件写入
    /// </summary>
    /// <para name="path">文件路径</param>
    /// <para name="info">信息</param>
    /// <para name="length">长度</param>
    public static void creatBinaryFile(string path, byte[] info , int length = int.MaxValue)
    {
        Stream sw;
        FileInfo fi = new FileInfo(path);
        if (!fi.Exists)
        {
            sw = fi.Create();
        }
        else
        {
            fi.Delete();
            sw = fi.Create();
        }
        // int.MaxValue means "whole array": a 10-byte info with the default length writes all 10
        // bytes, while a length of 4 writes only the first 4.
        if(length == int.MaxValue)
        {
            length = info.Length;
        }
        sw.Write(info, 0, length);
        sw.Close();
        sw.Dispose();
    }
}
