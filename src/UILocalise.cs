using UnityEngine;
using UnityEngine.UI;
using Data;

/// <summary>
/// Attach this script to a Label to make it possible to change its text to be localized via the string table.
/// </summary>

[ExecuteInEditMode]
public class UILocalise : MonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>
	
	public string Key;
    public bool ForceUpper = false;

    public bool Auto = true;
    /// <summary>
    /// Set only in Start, so OnEnable skips localising until Start has run once.
    /// </summary>
    private bool m_started;

    // Explicitly change the translation text
    public virtual string Value
    {
        set
        {
            // A null or empty value leaves the label's current text unchanged.
            if (string.IsNullOrEmpty(value) == false)
            {
                Text text = GetComponent<Text>();
                if (text != null)
                {
                    if (ForceUpper == true)
                    {
                        text.text = value.ToUpper();
                    }
                    else
                    {
                        text.text = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-enabling the object re-translates it with the current string table.
    /// </summary>
    private void OnEnable()
    {
        if (m_started == true && Auto == true)
        {
            OnLocalize();
        }
    }

	private void Start ()
    {
        if (Auto == true)
        {
            m_started = true;
            OnLocalize();
        }
	}

    public void OnLocalize()
    {
        // If no localization key has been specified, use the label's text as the key
        if (string.IsNullOrEmpty(Key))
        {
            Text text = GetComponent<Text>();
            if (text != null)
            {
                Key = text.text;
            }
        }

		StringTableData database = Database.Instance.GetData<StringTableData>();

		if (string.IsNullOrEmpty(Key) == false)
		{
			Value = database.Translate (Key);
		}
    }

    // Used in generics UI
	public static string GetLocalizedString(string key)
	{
		StringTableData database = Database.Instance.GetData<StringTableData>();

		if (string.IsNullOrEmpty(key) == false)
		{
			return database.Translate(key);
		}

        return string.Empty;
	}

    // Used in generics UI (with parameters)
    public static string GetLocalizedString(string key, params object[] parameters)
    {
        StringTableData database = Database.Instance.GetData<StringTableData>();

        if (string.IsNullOrEmpty(key) == false)
        {
            return database.TranslateWithParameter(key, parameters);
        }

        return string.Empty;
    }
}

//extension to make updating text easy for UILocalise
public static class UILocaliseExtensions
{
    /// <summary>
    /// With a UILocalise present, text is treated as a key and translated. Without one, it is shown
    /// as given.
    /// </summary>
    public static void SetText(this Text textField, string text)
    {
        UILocalise localise = textField.GetComponent<UILocalise>();

        if (localise != null)
        {
            localise.Key = text;
            localise.OnLocalize();            
        }
        else
        {
            textField.text = text;
        }
    }
}
