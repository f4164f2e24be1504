/*
 * Issues a GET request in a coroutine on this singleton MonoBehaviour. Once SendWebRequest
 * finishes, the request goes to the callback whether it succeeded or failed, so the callback must
 * check the result itself.
 */
using System;
using System.Collections;
using TelbeBex;
using UnityEngine.Networking;

/// <summary>
/// 下载：在协程中发出 UnityWebRequest，完成后把请求交给回调
/// </summary>
public class DownLoad : AMonoSingleton<DownLoad>
{
    public void DownloadFile(string _url, Action<UnityWebRequest> _callback)
    {
        StartCoroutine(Download(_url, _callback));
    }

    private IEnumerator Download(string _url, Action<UnityWebRequest> _callback)
    {
        UnityWebRequest request = UnityWebRequest.Get(_url);
        yield return request.SendWebRequest();
        _callback(request);
    }
}
