/*
 * Loads per-language id-to-text tables from XML resources, hands strings to registered text
 * components and sprites to registered image components, and lets code look up text by id. The
 * singleton is built lazily, and Init picks a language from the system setting and parses its
 * file. Components register in Awake and get the current value at once if it is loaded. Changing
 * Language re-parses the file and rewrites active text components. Image paths found while parsing
 * start async loads that Update polls, storing each sprite and handing it to every LocalizedImage
 * registered for that id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ArabicSupport;
using UnityEngine;


public class Localization : ScheduleItemBase
{
    
    private LanguageType _language;

    private static Localization _instance;

    private Dictionary<LanguageType, string> lanConfFiles = new Dictionary<LanguageType, string>();

    /// <summary>
    /// Components per id. A list can be left empty after UnRegister, but its key is kept.
    /// </summary>
    private Dictionary<string, List<LocalizedBase>> registerTextMap = new Dictionary<string, List<LocalizedBase>>();

    /// <summary>
    /// Per id, Key is the raw XML text and Value is what gets displayed, Arabic-shaped when the
    /// language is Arabic.
    /// </summary>
    private Dictionary<string, KeyValuePair<string, string>> textMap = new Dictionary<string, KeyValuePair<string, string>>();

    private Dictionary<string, List<LocalizedImage>> registerImageMap = new Dictionary<string, List<LocalizedImage>>();

    private Dictionary<string, Sprite> imageMap = new Dictionary<string, Sprite>();

    /// <summary>
    /// Pending async sprite loads, each mapped to the id whose image attribute started it. Update
    /// drains this map.
    /// </summary>
    private Dictionary<ResourceRequest, string> resRequestMap = new Dictionary<ResourceRequest, string>();

    public static Localization Instance
    {
        get
        {
            // Created and initialized on first access, so the first reader also triggers the first
            // config parse.
            if (_instance == null)
            {
                _instance = new Localization();
                _instance.Init();
            }

            return _instance;
        }
    }

    public LanguageType Language
    {
        get { return _language; }
        set
        {
            // Setting the current language again returns early, so nothing is reloaded.
            if (_language == value)
                return;
            _language = value;
            ReadConfigFile(_language);

            foreach (var item in registerTextMap)
            {
                foreach (var childitem in item.Value)
                {
                    // Inactive components are skipped here. They read GetText in their own
                    // OnEnable.
                    if (childitem.isActiveAndEnabled)
                    {
                        if (textMap.ContainsKey(item.Key))
                        {
                            childitem.SetText(textMap[item.Key].Value);
                        }
                        else
                        {
                            // Ids missing from the new file show the id itself, the same fallback
                            // GetText uses.
                            childitem.SetText(item.Key);
                        }
                    }
                }
            }
        }
    }

    private void Init()
    {
        // Only SystemLanguage.Arabic and SystemLanguage.Chinese are matched. Every other value,
        // ChineseSimplified included, falls back to English.
        if (Application.systemLanguage == SystemLanguage.Arabic)
            _language = LanguageType.Arabic;
        else if (Application.systemLanguage == SystemLanguage.Chinese)
            _language = LanguageType.Chinese;
        else
            _language = LanguageType.English;
        lanConfFiles.Add(LanguageType.English, "localization/english");
        lanConfFiles.Add(LanguageType.Chinese, "localization/chinese");
        lanConfFiles.Add(LanguageType.Arabic, "localization/arabic");
        // The file table must be filled before this call, or the lookup fails and only logs an
        // error.
        ReadConfigFile(_language);
    }

    private void ReadConfigFile(LanguageType lan)
    {
        if (lanConfFiles.ContainsKey(lan) == false)
        {
            Debug.LogError("Not Find Language File With:" + lan);
            return;
        }

        var Token = Resources.Load<TextAsset>(lanConfFiles[lan]);
        var xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(Token.text);
        // Expects a root element whose children each carry an id plus optional text and image
        // attributes.
        XmlNode root = xmlDoc.SelectSingleNode("root");
        XmlNodeList nodeList = root.ChildNodes;
        // Cleared before refilling so entries from the previous language do not remain. imageMap
        // is not cleared, so an old sprite stays until a new load for its id finishes.
        textMap.Clear();
        foreach (XmlElement item in nodeList)
        {
            var key = item.GetAttribute("id");
            var text = item.GetAttribute("text");
            // A node with no text value adds no entry, so lookups of its id fall back to the id. A
            // repeated id throws from Dictionary.Add.
            if (text != null && text.Length > 0)
            {
                if (lan == LanguageType.Arabic)
                {
                    // Stores shaped text for display while keeping the original for GetSrcText.
                    textMap.Add(key, new KeyValuePair<string, string>(text, ArabicFixer.Fix(text, true, false)));
                }
                else
                {
                    textMap.Add(key, new KeyValuePair<string, string>(text, text));
                }
            }

            var img = item.GetAttribute("image");
            if (img != null && img.Length > 0)
            {
                ResourceRequest imageReq = Resources.LoadAsync<Sprite>(img);
                resRequestMap.Add(imageReq, key);
            }
        }

        xmlDoc = null;
        // The strings are already copied into textMap, so the TextAsset can be released.
        Resources.UnloadAsset(Token);
    }

    /// <summary>
    /// Adds each component once per id, and a repeat call returns early. When text for the id is
    /// already loaded, it is applied right away.
    /// </summary>
    public void Register(string LanId, LocalizedBase localtext)
    {
        if (registerTextMap.ContainsKey(LanId))
        {
            List<LocalizedBase> labels = registerTextMap[LanId];
            if (labels.Contains(localtext))
                return;
            labels.Add(localtext);
            if (textMap.ContainsKey(LanId))
                localtext.SetText(textMap[LanId].Value);
        }
        else
        {
            var labels = new List<LocalizedBase>() {localtext};
            registerTextMap.Add(LanId, labels);
            if (textMap.ContainsKey(LanId))
                localtext.SetText(textMap[LanId].Value);
        }
    }

    /// <summary>
    /// Works like the text overload, but a sprite is applied only after its async load finishes and
    /// Update stores it.
    /// </summary>
    public void Register(string LanId, LocalizedImage localImage)
    {
        if (registerImageMap.ContainsKey(LanId))
        {
            List<LocalizedImage> labels = registerImageMap[LanId];
            if (labels.Contains(localImage))
                return;
            labels.Add(localImage);
            if (imageMap.ContainsKey(LanId))
                localImage.SetImage(imageMap[LanId]);
        }
        else
        {
            var labels = new List<LocalizedImage>() {localImage};
            registerImageMap.Add(LanId, labels);
            if (imageMap.ContainsKey(LanId))
                localImage.SetImage(imageMap[LanId]);
        }
    }

    public void UnRegister(string LanId, LocalizedBase label)
    {
        if (registerTextMap.ContainsKey(LanId))
            registerTextMap[LanId].Remove(label);
        // The cast yields null for non-image components, so only lists holding that exact object
        // change.
        if (registerImageMap.ContainsKey(LanId))
            registerImageMap[LanId].Remove(label as LocalizedImage);
    }

    /// <summary>
    /// Returns the display text, or the id itself when the current file has no text for it.
    /// </summary>
    public string GetText(string LanId)
    {
        if (textMap.ContainsKey(LanId))
            return textMap[LanId].Value;
        return LanId;
    }

    public Sprite GetImage(string LanId)
    {
        if (imageMap.ContainsKey(LanId))
            return imageMap[LanId];
        return null;
    }

    /// <summary>
    /// Returns the unshaped XML text, which differs from GetText only for Arabic.
    /// </summary>
    public string GetSrcText(string LanId)
    {
        if (textMap.ContainsKey(LanId))
            return textMap[LanId].Key;
        return LanId;
    }

    /// <summary>
    /// Shapes arbitrary text for Arabic. Reading Instance may create and initialize the singleton.
    /// </summary>
    public static string LocalizedText(string text)
    {
        if (Localization.Instance.Language == LanguageType.Arabic)
        {
            return ArabicFixer.Fix(text, true, false);
        }

        return text;
    }

    public override void Update(float dt)
    {
        // Finished requests are collected and removed after the loop, because removing from a
        // Dictionary while enumerating it throws.
        List<ResourceRequest> removeKey = new List<ResourceRequest>();
        string languageID;
        Sprite sprite;

        foreach (var item in resRequestMap)
        {
            languageID = item.Value;
            if (item.Key.isDone)
            {
                // A failed load gives null. LocalizedImage.SetImage ignores null, while GetImage
                // returns it.
                sprite = item.Key.asset as Sprite;
                imageMap[languageID] = sprite;
                if (registerImageMap.ContainsKey(languageID))
                {
                    List<LocalizedImage> labels = registerImageMap[languageID];
                    foreach (var label in labels)
                    {
                        label.SetImage(sprite);
                    }
                }
                removeKey.Add(item.Key);
            }
        }

        foreach (var item in removeKey)
        {
            resRequestMap.Remove(item);
        }
    }

    public enum LanguageType
    {
        English = 0,
        Chinese = 1,
        Arabic = 2
    }
}
