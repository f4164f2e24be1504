/*
 * Base for localized components: subclasses override SetText or SetImage, and destroying one
 * unregisters its languageId.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedBase : MonoBehaviour
{
    public string languageId;

    public virtual void SetText(string str)
    {
    }

    public virtual void SetImage(Sprite sprite)
    {
    }

    void OnDestroy()
    {
        Localization.Instance.UnRegister(languageId, this);
    }
}
