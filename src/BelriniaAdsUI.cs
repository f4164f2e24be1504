/*
 * Shows two kinds of ad on a canvas: a draggable icon ad and a full-screen ad, each showing either
 * a still texture or a video rendered into a RenderTexture. Callers start an ad with the PlayIcon
 * or PlayFullScreen methods; close buttons appear after delays run as coroutines, which are
 * tracked per ad kind and stopped when the next ad of that kind starts. A full-screen ad mutes
 * other playing AudioSources until it closes, and Update counts its time down and raises OnReward
 * at the end when SetReward(true) was set. Results go out through the public AdsEvent delegate
 * fields. Start must have run Init before any Play call, since Init picks the full-screen image by
 * screen orientation.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
public class BelriniaAdsUI : MonoBehaviour {
    public delegate void AdsEvent();
    public delegate void CallBack();

    /// <summary>
    /// These are plain delegate fields, so callers assign them directly; each one is null-checked
    /// before it is invoked.
    /// </summary>
    public AdsEvent OnIconGoto;
    public AdsEvent OnFullScreenGoto;
    public AdsEvent OnReward;
    public AdsEvent OnIconClose;
    public AdsEvent OnInsertClose;
    public AdsEvent OnRewardClose;
    public AdsEvent OnUpdate;

    /// <summary>
    /// Portrait reference resolution; Init swaps the two values in landscape, so a 1920x1080 screen
    /// gets 1280x720.
    /// </summary>
    public int ScreenSizeWidth = 720;
    public int ScreenSizeHight = 1280;

    public Canvas canvas;
    
    [Header("图标广告组件")]
    public RawImage iconImage;  //图标广告贴图
    public VideoPlayer iconVideoPlayer; //视频播放器
    public Vector2 iconSize = new Vector2(200,200);

    [Header("全屏广告组件")]
    public RawImage fullScreenImageNode;    //全屏广告父节点
    public RawImage fullScreenImageH;   //纵向屏幕全屏贴图
    public RawImage fullScreenImageW;   //横向屏幕全屏贴图
    /// <summary>
    /// Set by Init to fullScreenImageH or fullScreenImageW, so it is null until Start has run.
    /// </summary>
    RawImage fullScreenImage;   //全屏贴图
    public VideoPlayer fullScreenVideoPlayer;  //全屏播放器
    AudioSource audioIco;
    /// <summary>
    /// Created only on Android, as the video's audio target; PauseGameAudio skips it.
    /// </summary>
    AudioSource audioFull;
    

    [Header("按钮")]
    public Button icoBtn;
    public Button fullScreenBtn;
    public Button icoBtnClose;
    public Button fullScreenCloseBtn;

    [Header("倒计时文本")]
    public Text fullScreenLeftText;

    /// <summary>
    /// Pointer screen position at the last drag event, used to get each event's movement.
    /// </summary>
    Vector2 lastIconPos;    //图标上一帧位置

    /// <summary>
    /// True from BeginDrag to EndDrag; blocks the icon click and the edge pull-back in Update.
    /// </summary>
    bool dragIcon;  //是否拖动图标
    bool isShowFullScreenPlaying;
    /// <summary>
    /// Seconds before the full-screen close button shows; negative means no timer is started.
    /// </summary>
    float delayTimeFullScreen;
    /// <summary>
    /// Countdown seconds, lowered each frame in Update while isShowFullScreenPlaying is true.
    /// </summary>
    float leftTimeFullScreen;

    bool isIconPlaying;
    float delayTimeIcon;
    float leftTimeIcon;

    Font font;
    bool isReward;

    /// <summary>
    /// Maps each muted game AudioSource to its volume before muting.
    /// </summary>
    Dictionary<AudioSource, float> playingAds = new Dictionary<AudioSource, float>();
    /// <summary>
    /// Close-button delay coroutines per ad kind, stopped and cleared when a new ad of that kind
    /// starts.
    /// </summary>
    List<Coroutine> coroutineFullScreen = new List<Coroutine>();
    List<Coroutine> coroutineIcon = new List<Coroutine>();
    private void Start()
    {
        Init();
    }
    void Init()
    {
        dragIcon = false;
        isShowFullScreenPlaying = false;
        isIconPlaying = false;

        // The canvas must carry a CanvasScaler; equal width and height counts as landscape.
        CanvasScaler canvasScale = canvas.GetComponent<CanvasScaler>();
        if (Screen.width < Screen.height)
        {
            canvasScale.referenceResolution = new Vector2(ScreenSizeWidth, ScreenSizeHight);
            fullScreenImage = fullScreenImageH;
        }
        else
        {
            canvasScale.referenceResolution = new Vector2(ScreenSizeHight, ScreenSizeWidth);
            fullScreenImage = fullScreenImageW;
        }
        fullScreenImage.gameObject.SetActive(true);

        //初始化图标广告组件
        iconVideoPlayer.targetTexture = new RenderTexture((int)iconSize.x, (int)iconSize.y, 24);
        iconVideoPlayer.prepareCompleted += onIconVideoPrepare;

        icoBtn.onClick.AddListener(iconAdsTouch);
        //拖动
        EventTrigger eventTrigger = icoBtn.gameObject.GetComponent<EventTrigger>();
        EventTrigger.Entry entryDragBegin = new EventTrigger.Entry();
        entryDragBegin.eventID = EventTriggerType.BeginDrag;
        entryDragBegin.callback.AddListener((data) => { iconAdsBeginDrag((PointerEventData)data); });
        eventTrigger.triggers.Add(entryDragBegin);
        EventTrigger.Entry entryDrag = new EventTrigger.Entry();
        entryDrag.eventID = EventTriggerType.Drag;
        entryDrag.callback.AddListener((data) => { iconAdsDrag((PointerEventData)data); });
        eventTrigger.triggers.Add(entryDrag);
        EventTrigger.Entry entryDragEnd = new EventTrigger.Entry();
        entryDragEnd.eventID = EventTriggerType.EndDrag;
        entryDragEnd.callback.AddListener((data) => { iconAdsEndDrag((PointerEventData)data); });
        eventTrigger.triggers.Add(entryDragEnd);

        icoBtnClose.onClick.AddListener(IconClose);

        // Full-screen video target uses the chosen reference resolution, e.g. 720x1280 in
        // portrait.
        fullScreenVideoPlayer.targetTexture = new RenderTexture((int)canvasScale.referenceResolution.x, (int)canvasScale.referenceResolution.y, 24);
        fullScreenVideoPlayer.prepareCompleted += onFullScreenVideoPrepare;
        // On Android the sound goes through an AudioSource added to the full-screen node;
        // elsewhere it plays directly.
        if (Application.platform == RuntimePlatform.Android)
        {
            audioFull = fullScreenImageNode.gameObject.AddComponent<AudioSource>();
            audioFull.playOnAwake = false;
            fullScreenVideoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            fullScreenVideoPlayer.controlledAudioTrackCount = 1;
            fullScreenVideoPlayer.SetTargetAudioSource(0, audioFull);
        }
        else
        {
            fullScreenVideoPlayer.audioOutputMode = VideoAudioOutputMode.Direct;
            fullScreenVideoPlayer.controlledAudioTrackCount = 1;
        }
        fullScreenBtn.onClick.AddListener(fullScreenAdsTouch);
        
        fullScreenCloseBtn.onClick.AddListener(FullScreenClose);
    }

    void fullScreenAdsTouch()
    {
        Debug.LogError("fullScreenAdsTouch");
        if (OnFullScreenGoto!=null)
        {
            OnFullScreenGoto();
        }
    }

    void iconAdsTouch()
    {
        // Ignored while a drag is in progress.
        if (dragIcon)
        {
            return;
        }
        Debug.LogError("iconAdsTouch");
        if (OnIconGoto != null)
        {
            OnIconGoto();
        }
    }

    void iconAdsBeginDrag(PointerEventData data)
    {
        dragIcon = true;
        lastIconPos = data.position;
    }
    void iconAdsDrag(PointerEventData data)
    {
        // The screen-pixel movement since the last event is added to the world position; a pointer
        // going from (100,200) to (110,195) moves the icon by (10,-5,0).
        Vector2 off = data.position - lastIconPos;
        lastIconPos = data.position;
        iconImage.transform.position += new Vector3(off.x, off.y, 0);
    }
    void iconAdsEndDrag(PointerEventData data)
    {
        dragIcon = false;
    }

    /// <summary>
    /// Pending close-button delays keep running here; they are stopped the next time an icon ad
    /// starts.
    /// </summary>
    public void IconClose()
    {
        iconImage.gameObject.SetActive(false);
        iconVideoPlayer.Stop();
        isIconPlaying = false;
        if (OnIconClose!=null)
        {
            OnIconClose();
        }
    }
    

    public void FullScreenClose()
    {
        fullScreenImageNode.gameObject.SetActive(false);
        fullScreenVideoPlayer.Stop();
        isShowFullScreenPlaying = false;
        ResumeGameAudio();
        // The close event is chosen by the flag from SetReward; game audio is restored before
        // either handler runs.
        if (isReward)
        {
            if (OnRewardClose!=null)
            {
                OnRewardClose();
            }
        }
        else
        {
            if (OnInsertClose!=null)
            {
                OnInsertClose();
            }
        }
    }

    /// <summary>
    /// Called when Prepare finishes; the black tint set while preparing turns white to reveal the
    /// video. The close button is hidden at once, but each timer waits at least one frame, so it
    /// shows at the earlier of showTime (when positive) and canCloseTime (when zero or more):
    /// showTime 5 and canCloseTime 3 show it after 3 seconds, and showTime 0 with canCloseTime -1
    /// never show it.
    /// </summary>
    void onIconVideoPrepare(VideoPlayer v)
    {
        iconImage.color = Color.white;
        v.Play();
        isIconPlaying = true;
        if (leftTimeIcon > 0)
        {
            Coroutine co = DelayCall(leftTimeIcon, () =>
            {
                icoBtnClose.gameObject.SetActive(true);
            });
            coroutineIcon.Add(co);
        }
        icoBtnClose.gameObject.SetActive(false);
        if (delayTimeIcon >= 0)
        {
            Coroutine co = DelayCall(delayTimeIcon, () =>
            {
                icoBtnClose.gameObject.SetActive(true);
            });
            coroutineIcon.Add(co);
        } 
    }

    /// <summary>
    /// Setting isShowFullScreenPlaying here starts the Update countdown, so a video's time counts
    /// from when it is ready, not from the Play call.
    /// </summary>
    void onFullScreenVideoPrepare(VideoPlayer v)
    {
        fullScreenImage.color = Color.white;
        v.Play();
        isShowFullScreenPlaying = true;
        if (delayTimeFullScreen>=0)
        {
            Coroutine co=DelayCall(delayTimeFullScreen, () => {
                fullScreenCloseBtn.gameObject.SetActive(true);
            });
            coroutineFullScreen.Add(co);
        }
    }

    /// <summary>
    /// Anchors the icon to an edge or corner, offset by half iconSize so it lies inside when its
    /// pivot is centred; TopRight with a 200x200 icon gives anchor (1,1) and position (-100,-100).
    /// Unknown values leave the icon as it is.
    /// </summary>
    public void SetIconPosition(BelriniaAdsIconPosition position)
    {
        RectTransform iconRect = iconImage.GetComponent<RectTransform>();
        switch (position)
        {
            case BelriniaAdsIconPosition.Top:
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(0.5f, 1f);
                iconRect.anchoredPosition = new Vector2(0, -iconSize.y / 2);
                break;
            case BelriniaAdsIconPosition.Bottom:
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(0.5f, 0);
                iconRect.anchoredPosition = new Vector2(0, iconSize.y / 2);
                break;
            case BelriniaAdsIconPosition.Left:
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(0, 0.5f);
                iconRect.anchoredPosition = new Vector2(iconSize.x / 2, 0);
                break;
            case BelriniaAdsIconPosition.Right:
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(1, 0.5f);
                iconRect.anchoredPosition = new Vector2(-iconSize.x / 2, 0);
                break;
            case BelriniaAdsIconPosition.TopLeft:
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(0, 1f);
                iconRect.anchoredPosition = new Vector2(iconSize.x / 2, -iconSize.y / 2);
                break;
            case BelriniaAdsIconPosition.TopRight:
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(1f, 1f);
                iconRect.anchoredPosition = -iconSize/2;
                break;
            case BelriniaAdsIconPosition.BottomLeft:
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(0, 0);
                iconRect.anchoredPosition = iconSize/2;
                break;
            case BelriniaAdsIconPosition.BottomRight:
                iconRect.anchorMax = iconRect.anchorMin = new Vector2(1, 0);
                iconRect.anchoredPosition = new Vector2(-iconSize.x / 2, iconSize.y / 2);
                break;
            default:
                break;
        } 
    }

    /// <summary>
    /// Clearing the list afterwards keeps finished handles from being stopped again.
    /// </summary>
    void StopDelay(List<Coroutine> coroutines)
    {
        foreach (var item in coroutines)
        {
            StopDelay(item);
        }
        coroutines.Clear();
    }

    public void PlayIconVideo(string url,float showTime, float canCloseTime)
    {
        StopDelay(coroutineIcon);
        // The previous texture is destroyed unless it is a RenderTexture, which is a reused video
        // target; a texture passed to PlayIconImage therefore belongs to this component once
        // shown.
        if (iconImage.texture!=null && !(iconImage.texture is RenderTexture))
        {
            Destroy(iconImage.texture);
        }
        iconImage.texture = iconVideoPlayer.targetTexture;
        iconImage.gameObject.SetActive(true);
        iconVideoPlayer.url = url;
        iconVideoPlayer.Prepare();
        // Black hides the old render-texture content until onIconVideoPrepare sets white.
        iconImage.color = Color.black;
        leftTimeIcon = showTime;
        delayTimeIcon = canCloseTime;
    }

    public void PlayIconImage(Texture2D texture,float showTime, float canCloseTime)
    {
        StopDelay(coroutineIcon);
        if (iconImage.texture != null && !(iconImage.texture is RenderTexture))
        {
            Destroy(iconImage.texture);
        }
        iconImage.gameObject.SetActive(true);
        iconImage.texture = texture;
        iconImage.color = Color.white;
        // An image shows at once, so the playing flag and timers are set here and not in a prepare
        // callback.
        isIconPlaying = true;
        leftTimeIcon = showTime;
        delayTimeIcon = canCloseTime;
        if (leftTimeIcon > 0)
        {
            Coroutine co = DelayCall(leftTimeIcon, () =>
            {
                icoBtnClose.gameObject.SetActive(true);
            });
            coroutineIcon.Add(co);
        }
        icoBtnClose.gameObject.SetActive(false);
        if (delayTimeIcon >= 0)
        {
            Coroutine co = DelayCall(delayTimeIcon, () =>
            {
                icoBtnClose.gameObject.SetActive(true);
            });
            coroutineIcon.Add(co);
        }  

    }

    public void PlayFullScreenVideo(string url, float showTime, float canCloseTime)
    {
        StopDelay(coroutineFullScreen);
        if (fullScreenImage.texture != null && !(fullScreenImage.texture is RenderTexture))
        {
            Destroy(fullScreenImage.texture);
        }
        fullScreenImage.texture = fullScreenVideoPlayer.targetTexture;
        fullScreenVideoPlayer.url = url;
        fullScreenVideoPlayer.Prepare();
        fullScreenImage.color = Color.black;
        fullScreenImageNode.gameObject.SetActive(true);
        fullScreenLeftText.text = string.Empty;
        // A showTime of zero or less leaves leftTimeFullScreen unchanged.
        if (showTime>0)
        {
            leftTimeFullScreen = showTime;
        }
        fullScreenCloseBtn.gameObject.SetActive(false);
        // The close delay is only stored here, a negative one too, so no earlier ad's delay is
        // left over. Its timer starts in onFullScreenVideoPrepare, so the wait counts from when
        // the video is ready.
        delayTimeFullScreen = canCloseTime;
        PauseGameAudio();
    }

    public void PlayFullScreenImage(Texture2D texture, float showTime, float canCloseTime)
    {
        StopDelay(coroutineFullScreen);
        if (fullScreenImage.texture != null && !(fullScreenImage.texture is RenderTexture))
        {
            Destroy(fullScreenImage.texture);
        }
        fullScreenImage.color = Color.white;
        fullScreenImage.texture = texture;
        fullScreenImageNode.gameObject.SetActive(true);
        fullScreenLeftText.text = string.Empty;
        // An image counts as playing right away, so the countdown starts on the next Update.
        isShowFullScreenPlaying = true;
        if (showTime > 0)
        {
            leftTimeFullScreen = showTime;
        }
        fullScreenCloseBtn.gameObject.SetActive(false);
        if (canCloseTime>=0)
        {
            Coroutine co = DelayCall(canCloseTime, () =>
            {
                fullScreenCloseBtn.gameObject.SetActive(true);
            });
            coroutineFullScreen.Add(co);
        } 
        PauseGameAudio();
    }

    /// <summary>
    /// Must be set before the countdown ends or the ad closes; it decides whether OnReward fires
    /// and which close event is raised.
    /// </summary>
    public void SetReward(bool flag)
    {
        isReward = flag;
    }
    public bool IsReward()
    {
        return isReward;
    }

    void PauseGameAudio()
    {
        // Finds the active AudioSources in loaded scenes.
        AudioSource[] audio = FindObjectsOfType<AudioSource>();
        // Volumes saved by an earlier ad still showing are put back first, so a second call saves
        // the real volumes again and not the muted 0.
        ResumeGameAudio();
        foreach (var item in audio)
        {
            // Only enabled, playing sources other than the ad's own are muted; Add cannot hit a
            // duplicate key because the map was just cleared.
            if (item.enabled && item.isPlaying && item != audioIco && item != audioFull)
            {
                playingAds.Add(item, item.volume);
                item.volume = 0;
            }
        }
    }
    /// <summary>
    /// Does nothing when the map is empty.
    /// </summary>
    void ResumeGameAudio()
    {
        foreach (var item in playingAds)
        {
            item.Key.volume = item.Value;
        }
        playingAds.Clear();
    }

    private void Update()
    {
        // Unless dragging, the icon slides back at 200 units per second on each axis while its
        // centre lies closer than half the icon size to a canvas edge; with a 720-wide canvas and
        // a 200-wide icon, x is pushed into -260 to 260.
        if (!dragIcon)
        {
            Vector2 viewport = canvas.GetComponent<RectTransform>().sizeDelta;

            if (iconImage.transform.localPosition.x < -(viewport.x / 2) + iconSize.x / 2)
            {
                iconImage.transform.localPosition = new Vector3(iconImage.transform.localPosition.x + Time.deltaTime * 200, iconImage.transform.localPosition.y, 0);
            }
            if (iconImage.transform.localPosition.y < -(viewport.y / 2) + iconSize.y / 2)
            {
                iconImage.transform.localPosition = new Vector3(iconImage.transform.localPosition.x, iconImage.transform.localPosition.y + Time.deltaTime * 200, 0);
            }

            if (iconImage.transform.localPosition.x > (viewport.x / 2) - iconSize.x / 2)
            {
                iconImage.transform.localPosition = new Vector3(iconImage.transform.localPosition.x - Time.deltaTime * 200, iconImage.transform.localPosition.y, 0);
            }

            if (iconImage.transform.localPosition.y > (viewport.y / 2) - iconSize.y / 2)
            {
                iconImage.transform.localPosition = new Vector3(iconImage.transform.localPosition.x, iconImage.transform.localPosition.y - Time.deltaTime * 200, 0);
            }
        }

        if (isShowFullScreenPlaying)
        {
            if (leftTimeFullScreen>0)
            {
                // Shows the time rounded up: 2.3 seconds left displays "3".
                fullScreenLeftText.text = ((int)leftTimeFullScreen + 1).ToString();
                leftTimeFullScreen -= Time.deltaTime;
            }
            else
            {
                // Runs once per ad, since the flag is cleared here, so OnReward fires at most once
                // per countdown.
                fullScreenLeftText.text = "0";
                isShowFullScreenPlaying = false;
                fullScreenCloseBtn.gameObject.SetActive(true);
                if (isReward && OnReward!=null)
                {
                    OnReward();
                }
            }
        }
        // Raised every frame after the ad logic has run.
        if (OnUpdate!=null)
        {
            OnUpdate();
        }
    }


    /// <summary>
    /// Runs on this component, so the delays stop if its GameObject is deactivated or it is
    /// destroyed; WaitForSeconds uses scaled time, so a time scale of 0 stalls them.
    /// </summary>
    Coroutine DelayCall(float t, CallBack callBack)
    {
        return StartCoroutine(Delay(t, callBack));
    }

    void StopAllDelay()
    {
        // Stops every coroutine on this component but leaves both coroutine lists filled.
        StopAllCoroutines();
    }
    /// <summary>
    /// 延迟停止
    /// </summary>
    void StopDelay(Coroutine coroutine)
    {
        StopCoroutine(coroutine);
    }

    IEnumerator Delay(float t, CallBack callBack)
    {
        // Even a zero or negative delay waits until the next frame.
        yield return new WaitForSeconds(t);
        callBack();
    }
}
