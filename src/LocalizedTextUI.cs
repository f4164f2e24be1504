/*
 * Shows localized text on a UI Text: it registers in Awake and rereads the text each time it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedTextUI : LocalizedBase
{
    private Text text;

    void Awake()
    {
        this.text = GetComponent<Text>();
        Localization.Instance.Register(languageId, this);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
        text.text = Localization.Instance.GetText(languageId);
    }
	
    public  override void SetText(string str)
    {
        this.text.text = str;
    }
}
