using UnityEngine;

/// <summary>
/// Opens the store page of the game; the rating counts once the player left the app and came back
/// in time.
/// </summary>
public class ExternalPageRate : ExternalPage<ExternalPageRate>
{
    [SerializeField]
    private string storeUrl = "market://details?id=";

    protected override string url
    {
        get { return storeUrl; }
    }

    protected override void Success()
    {
        Rate.IsRated = true;
        base.Success();
    }
}
