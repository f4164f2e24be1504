using UnityEngine;

/// <summary>
/// 资源读取
/// </summary>
public static class ResLoader
{
    /// <summary>
    /// 同步读取（本地 file:// 地址），返回已完成的 WWW
    /// </summary>
    public static WWW DownloadSync(string _url)
    {
        WWW www = new WWW(_url);
        while (!www.isDone)
        {
        }
        return www;
    }
}
