/*
 * Unpacks a zip stream into a folder inside a coroutine, writing one entry per frame. If opening
 * the archive or extracting any entry fails, the error is logged, the remaining entries are
 * skipped and OnComplete, if set, receives false. Otherwise OnComplete receives true after the
 * last entry.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using TelbeBex;
using UnityEngine;

/// <summary>
/// 解压：协程中把 zip 流逐个条目解到目标文件夹，结束时以是否成功调用 OnComplete
/// </summary>
public class ShareZip : AMonoSingleton<ShareZip>
{
    public Action<bool> OnComplete;

    public IEnumerator UnpackStream(Stream _stream, string _folder)
    {
        ZipArchive zip = null;
        bool isSucc = true;
        try
        {
            zip = new ZipArchive(_stream, ZipArchiveMode.Read);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            isSucc = false;
        }
        if (isSucc)
        {
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                isSucc = Extract(entry, _folder);
                if (!isSucc)
                {
                    break;
                }
                yield return null;
            }
            zip.Dispose();
        }
        if (OnComplete != null)
        {
            OnComplete(isSucc);
        }
    }

    private bool Extract(ZipArchiveEntry _entry, string _folder)
    {
        try
        {
            string path = Path.Combine(_folder, _entry.FullName);
            // Entries whose name ends in a slash are directories and only need to be created.
            if (_entry.FullName.EndsWith("/"))
            {
                Directory.CreateDirectory(path);
                return true;
            }
            // Parent folders are created first because a file entry may come before its directory
            // entry, or without one.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream input = _entry.Open())
            using (Stream output = File.Create(path))
            {
                input.CopyTo(output);
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }
}
