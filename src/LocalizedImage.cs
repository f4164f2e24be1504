/*
 * Shows the sprite Localization holds for languageId on a UI Image, optionally resizing to native
 * size. It registers in Awake to receive sprites as they finish loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedImage : LocalizedBase
{
    private Image img;
    public bool setNativeSize = true;

    private void Awake()
    {
        img = GetComponent<Image>();
        Localization.Instance.Register(languageId, this);
    }

    public override void SetImage(Sprite sprite)
    {
        if (sprite == null)
        {
            return;
        }

        img.sprite = sprite;
        if (setNativeSize)
        {
            img.SetNativeSize();
        }
    }

    void OnEnable()
    {
        // Null while the sprite has not loaded, so the current sprite is kept.
        var imgsp = Localization.Instance.GetImage(languageId);
        if (imgsp == null)
        {
            return;
        }

        img.sprite = imgsp;
        if (setNativeSize)
        {
            img.SetNativeSize();
        }
    }

    void OnDestroy()
    {
        Localization.Instance.UnRegister(languageId, this);
    }
}
