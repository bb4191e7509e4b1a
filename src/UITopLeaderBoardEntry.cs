/*
 * A top leaderboard row that shows a ship image of next week's skin prize and can recolour its
 * background and labels to highlight the row. ShowNextWeeksSkinPrize chooses the skin, and
 * SetTopImage loads its texture, keeping one loaded resource at a time in
 * m_topLeaderboardResource. UnloadResources releases that resource.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class UITopLeaderBoardEntry : UILeaderBoardEntry
{
    public RawImage                 ShipImage;
    public GameObject               Perks;
    public GameObject               Ship;
    public GameObject[]             AdditionalObjToShowHide;

    public Image                    RowBackground;
    public Color                    RowBackgroundHighlightColor;
    public Color                    RowBackgroundNormalColor;
    public Color                    TextHighlightColor;
    public Color                    TextNormalColor;
	
    /// <summary>
    /// The texture currently loaded for ShipImage; it is unloaded before a replacement is taken and
    /// cleared by UnloadResources.
    /// </summary>
    private ResourcesObject         m_topLeaderboardResource;

    public void UpdatePerkInfo()
    {
    }

    public override void Show(bool show)
    {
        // Runs whether show is true or false, so a prize texture is loaded even when the row is
        // being hidden.
        ShowNextWeeksSkinPrize();
        base.Show(show);

        // Perks stays hidden in both cases.
        Perks.SetActive(false);
        Ship.SetActive(show);
        RowBackground.gameObject.SetActive(show);

        foreach (var item in AdditionalObjToShowHide)
        {
            item.SetActive(show);
        }
    }

    public void HighlightRow( bool highlight )
    {
        if( highlight )
        {
            RowBackground.color = RowBackgroundHighlightColor;
            NameLabel.color = TextHighlightColor;
            DistanceLabel.color = TextHighlightColor;
        }
        else
        {
            RowBackground.color = RowBackgroundNormalColor;
            NameLabel.color = TextNormalColor;
            DistanceLabel.color = TextNormalColor;
        }
    }

    private void ShowNextWeeksSkinPrize()
    {
        // The next weeks prize

        if (!Singleton<RewardTierManager>.Instance.RewardTiersReady)
        {
            // Show base ship skin just so that some thing gets shown.
            SetTopImage(Singleton<ShipManager>.Instance.CurrentShip.Skins[0]);
            return;
        }
        // Tier 1 is read as next week's tier. When it yields no skin, or the tiers are not ready,
        // the current ship's first skin is shown instead.
        RewardTier nextRewardTier = Singleton<RewardTierManager>.Instance.GetRewardTier(1);
        Skin prizeSkin = SkinRewardUtilities.GetSkinReward(nextRewardTier);
        if(prizeSkin != null)
        {
            SetTopImage(prizeSkin);
        }
        else
        {
            // Show base ship skin just so that some thing gets shown. ( should not happen. )
            SetTopImage(Singleton<ShipManager>.Instance.CurrentShip.Skins[0]);
        }
    }

    private void SetTopImage(Skin skin)
    {
        // When ShipImage is unassigned or skin is null, nothing changes and the old texture stays.
        if (ShipImage != null && skin != null)
        {
            if (m_topLeaderboardResource != null)
            {
                m_topLeaderboardResource.Unload();
            }
            m_topLeaderboardResource = skin.Data.TopLeaderboard;
            ShipImage.texture = m_topLeaderboardResource.LoadAs<Texture>(true);

            if (ShipImage.texture != null)
            {
                Rect uvRect = ShipImage.uvRect;
                // Keeps the uvRect width and crops a band 0.2 high at the skin's offset; an offset
                // of (0, 0.4) shows the texture from v 0.4 to 0.6.
                uvRect.height = 0.2f;//This is shared between ships.
                uvRect.x = skin.Data.TopLeaderboardOffsetUV.x;
                uvRect.y = skin.Data.TopLeaderboardOffsetUV.y;
                ShipImage.uvRect = uvRect;
            }
        }
    }

    public void UnloadResources()
    {
        if (m_topLeaderboardResource != null)
        {
            m_topLeaderboardResource.Unload();
            m_topLeaderboardResource = null;

            // A zero height leaves ShipImage showing nothing until SetTopImage sets the band
            // again; calling again with no resource held does nothing.
            Rect uvRect = ShipImage.uvRect;
            uvRect.height = 0.0f;//This is shared between ships.
            ShipImage.uvRect = uvRect;
        }
    }
}
