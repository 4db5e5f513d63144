/*
 * File helpers for reading and writing text, reading whole files, listing files by extension and
 * hashing strings. Files are opened for reading with FileShare.ReadWrite, so files that another
 * process is writing to can still be read. The opener helpers swallow errors and return null, so
 * callers must check. The text loader picks its decoding from the BOM and returns a string without
 * the BOM.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

public static class FileUtility
{

	// 只读模式打开
	public static TextReader OpenReader(string path, Encoding encoding = null)
	{
		// Any failure, such as a missing file or no access, returns null instead of throwing.
		try
		{
			var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			if (null == encoding)
			{
				// Encoding.Default depends on the platform, so the same file can decode
				// differently on different machines.
				encoding = Encoding.Default;
			}
			if (null != fileStream)
			{
				return new StreamReader(fileStream, encoding);
			}
		}
		catch (Exception)
		{
			// Nothing.
		}
		return null;
	}

	// 写入模式打开
	public static TextWriter OpenWriter(string path)
	{
		try
		{
			// FileMode.Create truncates an existing file.
			var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
			if (null != fileStream)
			{
				return new StreamWriter(fileStream);
			}
		}
		catch (Exception)
		{
			// Nothing.
		}
		return null;
	}

	// 分块读取文件全部内容，不支持超过2G的文件
	public static byte[] ReadAllBytes(string path)
	{
        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
            long fileLength = fs.Length;
            if (fileLength > Int32.MaxValue)
                throw new IOException("Reading more than 2GB with this call is not supported");

            Int32 index = 0;
            Int32 unread = (Int32)fileLength;
            byte[] buffer = new byte[fileLength];
            // Read may return fewer bytes than requested, so the loop runs until everything is
            // read. A result of 0 before then means the file got shorter while being read.
            while (unread > 0) {
                Int32 red = fs.Read(buffer, index, unread);
                if (red == 0)
                    throw new IOException("Unexpected end of stream");

                index += red;
                unread -= red;
            }

            return buffer;
        }
	}
    
    public static List<string> GetFileList(string directory, string extension)
    {
        var fileList = new List<String>();

        if (!Directory.Exists(directory))
        {
            return fileList;
        }
        
        GetFileListImpl(fileList, directory,extension);
        return fileList;
    }
    
    private static void GetFileListImpl(List<String> _list,string path,string extension)
    {
        // Example: extension ".txt" becomes the pattern "*.txt". The search goes depth-first,
        // adding a directory's files before those in its subdirectories.
        var files = Directory.GetFiles(path, "*" + extension);
        for (int i = 0; i < files.Length; i++)
        {
            _list.Add(files[i]);
        }
        var dirs = Directory.GetDirectories(path);
        for (int i = 0; i < dirs.Length; i++)
        {
            GetFileListImpl(_list, dirs[i], extension);
        }
    }

    // 不带BOM的UTF8(体谅一下自己)
    public static string GetTextFromFile(string fileName)
    {
        FileStream fs;
        try
        {
            fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
        catch (Exception)
        {
            // A file that can't be opened gives an empty string.
            return "";
        }
        byte[] bytes = new Byte[fs.Length];
        fs.Read(bytes, 0, (int)(fs.Length));
        fs.Close();        
        // GBK is used unless a BOM is found: EF BB BF selects UTF-8 and FF FE selects UTF-16
        // little-endian. Convert keeps the BOM as EF BB BF, and the check below removes it.
        Encoding write = Encoding.GetEncoding("GBK");
        if (bytes.Length >= 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
            write = System.Text.Encoding.UTF8;
        else if (bytes.Length >= 2 && bytes[0] == 0xff && bytes[1] == 0xfe)
            write = System.Text.Encoding.Unicode;

        Byte[] tmpbytes = System.Text.Encoding.Convert(write, System.Text.Encoding.UTF8, bytes);  //此时的多字节数组已经是"UTF-8"
        var text = "";
        if (tmpbytes.Length >= 3 && (tmpbytes[0] == 0xef && tmpbytes[1] == 0xbb && tmpbytes[2] == 0xbf)) {
            text = System.Text.Encoding.UTF8.GetString(tmpbytes, 3, tmpbytes.Length - 3);
        }
        else {
            text = System.Text.Encoding.UTF8.GetString(tmpbytes);
        }
        return text;
    }


    /// <summary>
    /// 计算MD5值
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string ComputeHash(string str)
    {
        string strMD5 = string.Empty;
        using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            // Keeps hash bytes 4 to 11, so the result is 16 uppercase hex digits, not the full 32.
            strMD5 = BitConverter.ToString(hash, 4, 8);
            strMD5 = strMD5.Replace("-", "");
        }

        return strMD5;
    }
}
