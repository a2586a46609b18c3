using UnityEngine;

/// <summary>
/// Opens the like page; the like counts once the player left the app and came back in time, and
/// it stays counted after a restart.
/// </summary>
public class ExternalPageLike : ExternalPage<ExternalPageLike>
{
    private const string likedKey = "liked";

    [SerializeField]
    private string pageUrl = "https://www.facebook.com/";

    public static bool IsLiked
    {
        get { return PlayerPrefs.GetInt(likedKey, 0) == 1; }
        private set { PlayerPrefs.SetInt(likedKey, value ? 1 : 0); }
    }

    protected override string url
    {
        get { return pageUrl; }
    }

    protected override void Success()
    {
        IsLiked = true;
        base.Success();
    }
}
