/*
 * Looks up display strings for leaderboard situations, one getter per key set in the inspector,
 * through UILocalise. SetText lays text out around an inline icon by splitting it at a keyword
 * across two Text components.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UILocaliseNextPrizeTier : MonoBehaviour
{
    public string TopLeaderboardKey;
    public string SoCloseKey;
    public string NextPrizeTierKey;
    public string NotOnLeaderboardKey;
    public string ExpiredLeaderboardKey;
    public string ComingSoonLeaderboardKey;
    public string OfflineLeaderboardKey;

    public string IconKeyword;

    public Text PreIconText;
    public Text PostIconText;

    public string GetTopOfLeaderboardString()
    {
        return UILocalise.GetLocalizedString(TopLeaderboardKey);
    }

    public string GetSoCloseString()
    {
        return UILocalise.GetLocalizedString(SoCloseKey);
    }

    public string GetNextPrizeTierString()
    {
        return UILocalise.GetLocalizedString(NextPrizeTierKey);
    }

    public string GetNotOnLeaderboardString()
    {
        return UILocalise.GetLocalizedString(NotOnLeaderboardKey);
    }

    public string GetExpiredLeaderboardString()
    {
        return UILocalise.GetLocalizedString(ExpiredLeaderboardKey);
    }

    public string GetComingSoonString()
    {
        return UILocalise.GetLocalizedString(ComingSoonLeaderboardKey);
    }

    public string GetOfflineLeaderboardString()
    {
        return UILocalise.GetLocalizedString(OfflineLeaderboardKey);
    }

    public void SetText(string text)
    {
        // Only the first occurrence of the keyword splits the text. For example, "Win ICON now"
        // with keyword "ICON" gives index 4, so the pre text is "Win " and the post text is " now"
        // (length 12-4-4=4). A later repeat of the keyword stays in the post text. An empty
        // keyword always matches at index 0, which puts everything in the post text.
        if (text.Contains(IconKeyword))
        {
            int iconPosition = text.IndexOf(IconKeyword);
            PreIconText.text = text.Substring(0, iconPosition);
            PostIconText.text = text.Substring(iconPosition + IconKeyword.Length, text.Length - iconPosition - IconKeyword.Length);
        }
        else
        {
            // Without a keyword, the post text is cleared so text from an earlier call does not
            // stay on screen.
            PreIconText.text = text;
            PostIconText.text = string.Empty;
        }
    }
}
