using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's texts by key, in the language set in language (a code such as "english", "korean",
/// "simpleChinese"). The table is the text asset loc/Localization in Resources: comma-separated
/// values whose first row is "KEY" followed by the language codes and whose other rows are a key
/// followed by its text in each language (quoted when it holds commas, quotes or line breaks;
/// "\n" also stands for a line break). A text left empty in a language falls back to English,
/// and a key missing from the table comes back as the key itself.
/// </summary>
public static class Localization
{
    const string tablePath = "loc/Localization";
    const string defaultLanguage = "english";

    static Dictionary<string, string[]> mDictionary;
    static List<string> mLanguages;
    static string mLanguage = defaultLanguage;
    static int mLanguageIndex = -1;
    static int mDefaultIndex = -1;

    public static string language
    {
        get { return mLanguage; }
        set
        {
            mLanguage = string.IsNullOrEmpty(value) ? defaultLanguage : value;
            mLanguageIndex = -1;
        }
    }

    public static string Get(string key)
    {
        if (key == null)
        {
            return string.Empty;
        }
        LoadTable();

        string[] texts;
        if (!mDictionary.TryGetValue(key, out texts))
        {
            return key;
        }

        if (mLanguageIndex < 0)
        {
            mLanguageIndex = mLanguages.IndexOf(mLanguage);
        }
        if (mLanguageIndex >= 0 && mLanguageIndex < texts.Length && !string.IsNullOrEmpty(texts[mLanguageIndex]))
        {
            return texts[mLanguageIndex];
        }
        if (mDefaultIndex >= 0 && mDefaultIndex < texts.Length && !string.IsNullOrEmpty(texts[mDefaultIndex]))
        {
            return texts[mDefaultIndex];
        }
        return key;
    }

    static void LoadTable()
    {
        if (mDictionary != null)
        {
            return;
        }
        mDictionary = new Dictionary<string, string[]>();
        mLanguages = new List<string>();

        TextAsset asset = Resources.Load<TextAsset>(tablePath);
        if (asset == null)
        {
            DCLog.Log("no localization table in resource : " + tablePath);
            return;
        }

        List<List<string>> rows = ParseCsv(Encoding.UTF8.GetString(asset.bytes));
        if (rows.Count == 0)
        {
            return;
        }
        // Column 0 is the key; the languages start at column 1.
        for (int i = 1; i < rows[0].Count; i++)
        {
            mLanguages.Add(rows[0][i].Trim());
        }
        mDefaultIndex = mLanguages.IndexOf(defaultLanguage);
        mLanguageIndex = -1;

        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
            {
                continue;
            }
            string[] texts = new string[mLanguages.Count];
            for (int i = 0; i < texts.Length && i + 1 < row.Count; i++)
            {
                texts[i] = row[i + 1].Replace("\\n", "\n");
            }
            mDictionary[row[0]] = texts;
        }
    }

    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool inQuotes = false;
        int start = (text.Length > 0 && text[0] == '\uFEFF') ? 1 : 0;

        for (int i = start; i < text.Length; i++)
        {
            char c = text[i];
            if (inQuotes)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = false;
                    }
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                inQuotes = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Length = 0;
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(field.ToString());
                field.Length = 0;
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                field.Append(c);
            }
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
