/// <summary>
/// 一条互推广告：所属应用 id、图片或视频、本地文件地址、展示时长、可关闭时间（秒）、跳转地址
/// </summary>
public class BelriniaAdsItem
{
    /// <summary>
    /// Tells whether sourceFilePath holds an image or a video.
    /// </summary>
    public enum AdsContentType
    {
        img,
        video,
    }

    public string id;
    public AdsContentType type;
    public string sourceFilePath;
    public int showTime;
    public int canCloseTime;
    public string jumpUrl;
}

/// <summary>
/// Eight placements for the ad icon: four sides and four corners.
/// </summary>
public enum BelriniaAdsIconPosition
{
    Top,
    Bottom,
    Left,
    Right,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
}
