/*
 * Unpacks a bundled package of promotional ads into persistent storage, reads its cfg.xml into
 * three lists (icon, insert, reward) and shows a randomly picked entry through a UI prefab. The
 * singleton is created on first access, and Init must run first: it builds the UI and, when the
 * app version differs from the one stored in PlayerPrefs, unzips the package asynchronously before
 * reading; otherwise it reads at once. Public Show calls only set pending flags. The UI's OnUpdate
 * callback drains those flags on its next update, and Close calls clear them and ask the UI to
 * close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class BelriniaAdsMgr
{
    /// <summary>
    /// Name of the Resources asset that Init loads and instantiates as the UI prefab.
    /// </summary>
    const string BELRINIA_ADS_DIR_NAME = "BelriniaAds";
    /// <summary>
    /// Created once in Init; the Close methods check it for null so they can be called before Init.
    /// </summary>
    private BelriniaAdsUI belriniaAdsUI;
    /// <summary>
    /// Filled by ReadData, one list per ad slot; ReadData only appends, so each call adds its
    /// entries again.
    /// </summary>
    public List<BelriniaAdsItem> iconAdsItems = new List<BelriniaAdsItem>();
    public List<BelriniaAdsItem> insertAdsItems = new List<BelriniaAdsItem>();
    public List<BelriniaAdsItem> rewardAdsItems = new List<BelriniaAdsItem>();

    private bool isFirstLoad = false;
    /// <summary>
    /// Set at the end of Init, so later Init calls return at once even while an unzip started by
    /// the first call is still running.
    /// </summary>
    private bool inited = false;
    /// <summary>
    /// Entries in cfg.xml whose id equals this value are skipped by ReadData.
    /// </summary>
    private string _adsId;

    public event EventHandler<EventArgs> OnAdRewarded;//激励视频回调
    public event EventHandler<EventArgs> OnIconAdClosed;//图标广告关闭回调
    public event EventHandler<EventArgs> OnInsertAdClosed;//插屏广告关闭回调
    public event EventHandler<EventArgs> OnRewardAdClosed;//激励广告关闭回调
    //………………单例………………
    private static BelriniaAdsMgr instance;
    #region 私有方法

    /// <summary>
    /// Fetches the zip from streaming assets as a file or jar URL and unzips it into
    /// persistentDataPath. On a download error, or if the unzip reports failure, no version is
    /// stored, so the next Init tries again, and the lists stay empty for this session.
    /// </summary>
    private void UnPackStreamingAsset()
    {
        string downUrl = GetWWWLocalPath(GetStreamingAssetsPath("BelriniaAds.zip"));
        string unpackPath = Application.persistentDataPath;
        DownLoad.Instance.DownloadFile(downUrl, (wr) =>
        {
            if (wr.error != null)
            {
                wr.Dispose();
                return;
            }
            if (wr.isDone)
            {
                MemoryStream ms = new MemoryStream(wr.downloadHandler.data);
                // The callback is assigned rather than added, and it is set before the coroutine
                // starts so that completion is always seen.
                ShareZip.Instance.OnComplete = (bool isSucc) =>
                  {
                      wr.Dispose();
                      if (isSucc)
                      {
                          Debug.LogError("FirstLoad Succ");
                          // Storing the version makes NeedReUPack return false on later launches
                          // of the same build.
                          PlayerPrefs.SetString("BelriniaAdsUseVer", Application.version);//记下版本号
                          ReadData();
                      }
                  };
                ShareZip.Instance.StartCoroutine(ShareZip.Instance.UnpackStream(ms, unpackPath));
            }
        });
    }
    private void OnIconClose()
    {
        if (OnIconAdClosed != null)
            OnIconAdClosed(this, null);
    }
    private void OnReward()
    {
        if (OnAdRewarded != null)
            OnAdRewarded(this, null);
    }
    #endregion
    /// <summary>
    /// Lazily created on first access; there is no locking.
    /// </summary>
    public static BelriniaAdsMgr Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new BelriniaAdsMgr();
            }
            return instance;
        }
    }

    public void Init(string adsId)
    {
        if (inited)
        {
            return;
        }
        _adsId = adsId;

        if (belriniaAdsUI == null)
        {
            BelriniaAdsUI prefab = Resources.Load<BelriniaAdsUI>(BELRINIA_ADS_DIR_NAME);
            belriniaAdsUI = GameObject.Instantiate(prefab);
            // OnReward is assigned while the close events are added with +=; each close handler
            // forwards to this class's event only when it has subscribers.
            belriniaAdsUI.OnReward = OnReward;
            belriniaAdsUI.OnIconClose += delegate { if (OnIconAdClosed != null)OnIconAdClosed(this, null); };
            belriniaAdsUI.OnInsertClose += delegate { if (OnInsertAdClosed != null)OnInsertAdClosed(this, null); };
            belriniaAdsUI.OnRewardClose += delegate { if (OnRewardAdClosed != null)OnRewardAdClosed(this, null); };
            // This hook is what runs pending Show requests, so nothing is shown unless the UI
            // updates.
            belriniaAdsUI.OnUpdate += OnUpdate;
        }

        //安装包内资源解压
        if (NeedReUPack())
        {
            UnPackStreamingAsset();
        }
        else
        {
            ReadData();
        }
        inited = true;
    }

    /// <summary>
    /// Example: with "1.0" stored and an app version of "1.1" it returns true. It also returns true
    /// when nothing has been stored yet.
    /// </summary>
    private bool NeedReUPack()
    {
        string ver = PlayerPrefs.GetString("BelriniaAdsUseVer", string.Empty);
        if (ver != Application.version)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Expects root, then ad elements with id, urlIOS and urlAndroid, then slot elements named
    /// icon, insert or reward, then entries with path, type, showTime and canCloseTime; the file is
    /// loaded synchronously.
    /// </summary>
    private void ReadData()
    {
        //加载cfg.xml
        string cfgPath = GetWWWLocalPath(GetPersistentDataPath("BelriniaAds/cfg.xml"));
        WWW www = ResLoader.DownloadSync(cfgPath);
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external resources referenced by the XML are not fetched while it
        // loads.
        xmlDoc.XmlResolver = null;

        xmlDoc.LoadXml(www.text);
        XmlNode rootNode = xmlDoc.SelectSingleNode("root");
        XmlNodeList nodeList = rootNode.ChildNodes;
        // The foreach casts each child to XmlElement, so every child of these nodes must be an
        // element.
        foreach (XmlElement el in nodeList)
        {
            string adsId = el.GetAttribute("id");
            if (adsId == _adsId)//不加载当前游戏的广告
            {
                continue;
            }
            string urlIOS = el.GetAttribute("urlIOS");
            string urlAndroid = el.GetAttribute("urlAndroid");

            foreach (XmlElement item in el.ChildNodes)
            {

                string subKey = item.Name;
                foreach (XmlElement cel in item.ChildNodes)
                {
                    string filePath = GetPersistentDataPath("BelriniaAds/" + cel.GetAttribute("path"));
                    // Entries whose file is absent after unpacking are dropped, so a slot can end
                    // up empty.
                    if (!File.Exists(filePath))
                    {
                        continue;
                    }

                    BelriniaAdsItem adsItem = new BelriniaAdsItem();
                    adsItem.id = adsId;
                    string _type = cel.GetAttribute("type");
                    if (_type == "image")
                    {
                        adsItem.type = BelriniaAdsItem.AdsContentType.img;
                    }
                    else if (_type == "video")
                    {
                        adsItem.type = BelriniaAdsItem.AdsContentType.video;
                    }
                    adsItem.sourceFilePath = GetWWWLocalPath(filePath);

                    // int.Parse throws if either attribute is missing or not an integer, which
                    // aborts the rest of the read.
                    adsItem.showTime = int.Parse(cel.GetAttribute("showTime"));
                    adsItem.canCloseTime = int.Parse(cel.GetAttribute("canCloseTime"));
                    // The close time is clamped into 0..showTime: with showTime 5, a canCloseTime
                    // of 8 or -1 becomes 5. A negative showTime leaves canCloseTime unchanged.
                    if (adsItem.showTime >= 0)
                    {//正数才做处理
                        if (adsItem.canCloseTime < 0
                            || adsItem.canCloseTime > adsItem.showTime)
                        {
                            adsItem.canCloseTime = adsItem.showTime;
                        }
                    }
                    // Every platform other than iPhone, including the editor, uses the Android
                    // link.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        adsItem.jumpUrl = urlIOS;
                    }
                    else
                    {
                        adsItem.jumpUrl = urlAndroid;
                    }

                    if (subKey == "icon")
                        iconAdsItems.Add(adsItem);
                    else if (subKey == "insert")
                        insertAdsItems.Add(adsItem);
                    else if (subKey == "reward")
                        rewardAdsItems.Add(adsItem);
                }
            }
        }

        xmlDoc = null;
        www.Dispose();
    }

    /// <summary>
    ///path 无头的 "file://" text开头的
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private string GetWWWLocalPath(string path)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (path.Substring(0, 3) != "jar" && path.Substring(0, 4) != "file")
            {
                path = "file://" + path;
            }
        }
        else
        {
            path = "file://" + path;
        }
        return path;
    }

    private string GetStreamingAssetsPath(string subPath)
    {
        return Path.Combine(Application.streamingAssetsPath, subPath);
    }
    private string GetPersistentDataPath(string subPath)
    {
        return Path.Combine(Application.persistentDataPath, subPath);
    }
    private string GetTemporaryCachePath(string subPath)
    {
        return Path.Combine(Application.temporaryCachePath, subPath);
    }
    /// <summary>
    /// Pending requests: set by the public Show methods and cleared by the matching _Show or Close
    /// method.
    /// </summary>
    private bool waitShowIcon;
    private bool waitShowInsert;
    private bool waitShowReward;
    #region Public方法
    /// <summary>
    /// 展示图标
    /// </summary>
    /// <param name="position">位置.</param>
    public void ShowIcon(BelriniaAdsIconPosition position)
    {
        // Several calls made before the next update collapse into one show, and the position from
        // the last call is used.
        waitShowIcon = true;
        this.waitShowIconPos = position;
    }
    BelriniaAdsIconPosition waitShowIconPos;
    private void _ShowIcon(BelriniaAdsIconPosition position)
    {
        waitShowIcon = false;
        if (iconAdsItems.Count == 0)
        {
            return;
        }
        // The integer overload excludes its upper bound, so the index falls in 0..Count-1.
        int randomIndex = UnityEngine.Random.Range(0, iconAdsItems.Count);
        BelriniaAdsItem cfg = iconAdsItems[randomIndex];
        if (cfg.type == BelriniaAdsItem.AdsContentType.img)
        {
            // An image is read synchronously into a texture, while a video is passed to the UI as
            // its path.
            WWW www = ResLoader.DownloadSync(cfg.sourceFilePath);
            Texture2D texture = www.texture;
            www.Dispose();
            belriniaAdsUI.PlayIconImage(texture, cfg.showTime, cfg.canCloseTime);
        }
        else if (cfg.type == BelriniaAdsItem.AdsContentType.video)
        {
            belriniaAdsUI.PlayIconVideo(cfg.sourceFilePath, cfg.showTime, cfg.canCloseTime);
        }
        belriniaAdsUI.SetIconPosition(position);
        // The delegate captures cfg, so a tap opens the link of the ad that is being shown.
        belriniaAdsUI.OnIconGoto = delegate ()
        {
            Application.OpenURL(cfg.jumpUrl);
        };
    }
    /// <summary>
    /// 显示插屏
    /// </summary>
    public void ShowInsert()
    {
        waitShowInsert = true;
    }
    private void _ShowInsert()
    {
        waitShowInsert = false;
        if (insertAdsItems.Count == 0)
        {
            return;
        }
        int randomIndex = UnityEngine.Random.Range(0, insertAdsItems.Count);
        BelriniaAdsItem cfg = insertAdsItems[randomIndex];
        if (cfg.type == BelriniaAdsItem.AdsContentType.img)
        {
            WWW www = ResLoader.DownloadSync(cfg.sourceFilePath);
            Texture2D texture = www.texture;
            www.Dispose();
            belriniaAdsUI.PlayFullScreenImage(texture, cfg.showTime, cfg.canCloseTime);
        }
        else if (cfg.type == BelriniaAdsItem.AdsContentType.video)
        {
            belriniaAdsUI.PlayFullScreenVideo(cfg.sourceFilePath, cfg.showTime, cfg.canCloseTime);
        }
        belriniaAdsUI.OnFullScreenGoto = delegate ()
        {
            Application.OpenURL(cfg.jumpUrl);
        };
        // Marks the full-screen view as an insert, which CloseInsert and CloseReward check through
        // IsReward.
        belriniaAdsUI.SetReward(false);
    }
    /// <summary>
    /// 显示激励广告
    /// </summary>
    public void ShowReward()
    {
        waitShowReward = true;
    }

    /// <summary>
    /// Same flow as _ShowInsert, except that SetReward(true) marks the view as a reward ad; the
    /// reward itself reaches subscribers when the UI calls OnReward.
    /// </summary>
    private void _ShowReward()
    {
        waitShowReward = false;
        if (rewardAdsItems.Count == 0)
        {
            return;
        }
        int randomIndex = UnityEngine.Random.Range(0, rewardAdsItems.Count);
        BelriniaAdsItem cfg = rewardAdsItems[randomIndex];

        if (cfg.type == BelriniaAdsItem.AdsContentType.img)
        {
            WWW www = ResLoader.DownloadSync(cfg.sourceFilePath);
            Texture2D texture = www.texture;
            www.Dispose();
            belriniaAdsUI.PlayFullScreenImage(texture, cfg.showTime, cfg.canCloseTime);
        }
        else if (cfg.type == BelriniaAdsItem.AdsContentType.video)
        {
            belriniaAdsUI.PlayFullScreenVideo(cfg.sourceFilePath, cfg.showTime, cfg.canCloseTime);
        }
        belriniaAdsUI.OnFullScreenGoto = delegate ()
        {
            Application.OpenURL(cfg.jumpUrl);
        };
        belriniaAdsUI.SetReward(true);
    }
    /// <summary>
    /// 关闭图标广告
    /// </summary>
    public void CloseIcon()
    {
        waitShowIcon = false;
        if (belriniaAdsUI != null)
        {
            belriniaAdsUI.IconClose();
        }
    }
    /// <summary>
    /// 关闭插屏广告
    /// </summary>
    public void CloseInsert()
    {
        waitShowInsert = false;
        // Closes the full-screen view only when it is not a reward ad, so CloseInsert does not
        // dismiss a reward ad that is playing.
        if (belriniaAdsUI != null && belriniaAdsUI.IsReward() == false)
        {
            belriniaAdsUI.FullScreenClose();
        }
    }
    /// <summary>
    /// 关闭激励广告
    /// </summary>
    public void CloseReward()
    {
        waitShowReward = false;
        // The reverse of CloseInsert: it closes the view only when a reward ad is showing.
        if (belriniaAdsUI != null && belriniaAdsUI.IsReward() == true)
        {
            belriniaAdsUI.FullScreenClose();
        }
    }

    /// <summary>
    /// Pending requests run in the order icon, insert, reward. If an insert and a reward are both
    /// pending, both reach the full-screen view and the reward's calls come last.
    /// </summary>
    void OnUpdate()
    {
        if (waitShowIcon)
        {
            _ShowIcon(waitShowIconPos);
        }
        if (waitShowInsert)
        {
            _ShowInsert();
        }
        if (waitShowReward)
        {
            _ShowReward();
        }
    }
    #endregion
}
