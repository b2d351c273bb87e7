using UnityEngine;

public class Localizer : MonoBehaviour
{
    // This script is for the multi-language support in the game.

    private string[] locales;

    /// <summary>
    /// Each line is "id~text~text..."; column 0 is the id, so language counts from 1. Ids match
    /// ignoring case.
    /// </summary>
    public string GetString (string id, int language)
    {
        var lost_string = "locale error";

        for (int x = 0; x < locales.Length; x++)
        {
            if (locales[x].Split('~')[0].ToLower() == id.ToLower())
            {
                return locales[x].Split('~')[language].Trim();
            }
        }

        return lost_string;
    }

    // Call this from main script
    public void Init()
    {
        // It reads the text from resources.
        TextAsset locale_asset = Resources.Load("UI/lang") as TextAsset;
        // Init must run before GetString, which needs the lines loaded here.
        locales = locale_asset.text.Split('\n');
    }
}
