/*
 * Shows localized text on a TextMesh: it registers in Awake and rereads the text each time it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText3D: LocalizedBase
{
    private TextMesh text;

    void Awake()
    {
        this.text = GetComponent<TextMesh>();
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
        this.text.text=str;
    }
}
