/// <summary>
/// Project-wide switches and links.
/// </summary>
public static class ProjectData
{
    public static bool fb_share_link_enable = true;

    /// <summary>
    /// The store page shared on Facebook; must be an absolute URI.
    /// </summary>
    public static string fb_share_link_url = "https://example.com/drivinggame";

    /// <summary>
    /// Whether the garage offers credits for rating the game.
    /// </summary>
    public static bool enabled_rewarded_rate_us = true;
}
