// Games services, Facebook and the ad SDK wrappers (issue 11), through the game's own code over the
// stand-ins, each answering as its test hook says; then the services' rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdColony;
using Facebook.Unity;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms.Impl;
using Xunit;
using GS = GamesServices;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit builds a new instance for each test and disposes it afterwards, so the constructor and
/// Dispose together reset the shared static state of FB, Ads, RewardBasedVideoAd, Advertisement and
/// LocalUser both before and after every test.
/// </summary>
public class ServicesTests : IDisposable
{
    /// <summary>
    /// Resetting in the constructor as well means a test starts from the same baseline even when
    /// state was left behind by code that ran before this class.
    /// </summary>
    public ServicesTests() { Dispose(); }

    public void Dispose()
    {
        FB.ResetStandIn();
        Ads.ResetStandIn();
        RewardBasedVideoAd.ResetStandIn();
        Advertisement.ResetStandIn();
        // Sign-in is accepted by default, so only tests that set this to false see a refused
        // dialog, and the refusal does not carry over into later tests.
        LocalUser.signInAccepted = true;
    }

    /// <summary>
    /// Each call makes a new temporary directory, so saved data starts empty; the path is returned
    /// so a test can start the host again on the same data, as the sign-in test does.
    /// </summary>
    static string Start()
    {
        string path = Directory.CreateTempSubdirectory("services").FullName;
        Host.Start(path);
        return path;
    }

    /// <summary>
    /// The answer stays null unless the callback runs before TryRequest returns, and Assert.True or
    /// Assert.False on a null bool fails, so these tests also check that the answer comes
    /// synchronously.
    /// </summary>
    static bool? TryRequest()
    {
        bool? answer = null;
        GamesServicesManager.TryRequest(success => answer = success);
        return answer;
    }

    /// <summary>
    /// Reads the leaderboard id and time span last shown by the platform instance, for example
    /// "leaderboard_total_distance Weekly".
    /// </summary>
    static string Shown() { return GooglePlayGames.PlayGamesPlatform.Instance.shownLeaderboard; }

    [Fact]
    public void GamesServices_SignInOnlyWhenNeeded_KeepsLastOutcome()
    {
        string path = Start();
        Assert.True(GamesServicesManager.initialized);
        // A refused dialog answers false and leaves alreadyLogged false.
        LocalUser.signInAccepted = false;
        Assert.False(TryRequest());
        Assert.False(GamesServicesManager.alreadyLogged);

        LocalUser.signInAccepted = true;
        Assert.True(TryRequest());
        Assert.True(GamesServicesManager.isAuthenticated);
        Assert.True(GamesServicesManager.alreadyLogged);
        LocalUser.signInAccepted = false;
        Assert.True(TryRequest()); // signed in already: no dialog to refuse

        // Signing out clears isAuthenticated but keeps alreadyLogged true; the next request shows
        // the dialog again, and refusing it sets alreadyLogged back to false.
        GamesServicesManager.SignOut();
        Assert.False(GamesServicesManager.isAuthenticated);
        Assert.True(GamesServicesManager.alreadyLogged);
        Assert.False(TryRequest());
        Assert.False(GamesServicesManager.alreadyLogged);

        LocalUser.signInAccepted = true;
        TryRequest();
        // After a restart on the same path, alreadyLogged is still true but isAuthenticated is
        // false, so only the first of the two outlives the session.
        Host.Start(path);
        Assert.False(GamesServicesManager.isAuthenticated);
        Assert.True(GamesServicesManager.alreadyLogged);
    }

    [Fact]
    public void Leaderboard_ShownFromMenuButtonAndChallengePanel()
    {
        Start();
        // The mode set on the button before the press decides which board is shown.
        Object.FindObjectOfType<LeaderboardButton>().mode = LeaderboardsHelper.Mode.TotalDistance;
        Assert.Equal("", Host.Press("LeaderboardButton"));
        Assert.Equal("leaderboard_total_distance Weekly", Shown());

        // A Civil challenge game is started and the player car is placed on challenge race 1; the
        // 30 frames let the panel register that race, so the board shown is the best-lap board of
        // race 1.
        Host.Do("garage Civil Challenge");
        Host.Press("PlayButton");
        Engine.Run(1);
        Object.FindObjectOfType<Gameplay>().playerCar.transform.position = Scenes.challengeRaces[1].position;
        Engine.Step(30);
        Object.FindObjectOfType<ChallengePanel>().ShowChallengeRaceLeaderboards();
        Assert.Equal("leaderboard_challenge_race_1_best_lap Weekly", Shown());
    }

    [Fact]
    public void LeaderboardScores_LoadIntoScoreData()
    {
        Start();
        TryRequest();
        // One player reports three scores in the order 300, 900, 600.
        foreach (long score in new long[] { 300, 900, 600 }) Social.ReportScore(score, "board", null);
        GS.LeaderboardScoreData data = null;
        // With TopScores and two rows, only the two best scores come back, highest first (900,
        // 600). The count still reports all three entries, and playerScore holds the player's
        // best, 900.
        GamesServicesManager.LoadLeaderboardScores("board", GS.LeaderboardStart.TopScores, 2, GS.LeaderboardCollection.Public, GS.LeaderboardTimeSpan.AllTime, d => data = d);
        Assert.Equal("board", data.id);
        Assert.True(data.valid);
        Assert.Equal(3ul, data.count);
        Assert.Equal(new long[] { 900, 600 }, data.scores.Select(s => s.value));
        Assert.Equal(900, data.playerScore.value);
    }

    [Fact]
    public void Facebook_InitThenLoginWithPermissionsAndShare()
    {
        Start();
        Assert.True(FacebookManager.initialized);
        Assert.False(FacebookManager.isLoggedIn);
        FacebookManager.Result result = null;
        // With a null link, the manager logs in with the three permissions and then shares; the
        // raw result holds ProjectData.fb_share_link_url, so a null link leads to the project's
        // share link.
        FacebookManager.LoginAndShareLink(null, r => result = r);
        Assert.True(FacebookManager.isLoggedIn);
        Assert.Equal(new[] { "public_profile", "email", "user_friends" }, FB.grantedPermissions);
        Assert.True(result.success);
        Assert.Contains(ProjectData.fb_share_link_url, result.rawResult);
        Assert.StartsWith("post_", result.postId);
    }

    [Fact]
    public void Facebook_ShareAndInvite_AnswersMappedToResult()
    {
        Start();
        var results = new List<FacebookManager.Result>();
        // Each answer produces one share result and then one invite result, so results holds pairs
        // in the order Done, Cancelled, Error.
        foreach (FB.Answer answer in new[] { FB.Answer.Done, FB.Answer.Cancelled, FB.Answer.Error })
        {
            FB.answer = answer;
            FacebookManager.ShareLink(ProjectData.fb_share_link_url, results.Add);
            FacebookManager.InviteFriends(ProjectData.fb_share_link_url, results.Add);
        }
        // Done gives success, Cancelled gives cancelled without success, and Error gives neither;
        // only the successful share carries a post id, and the successful invite's post id is
        // empty.
        Assert.Equal(new[] { true, true, false, false, false, false }, results.Select(r => r.success));
        Assert.Equal(new[] { false, false, true, true, false, false }, results.Select(r => r.cancelled));
        Assert.NotEmpty(results[0].postId);
        Assert.Equal("", results[1].postId);
        Assert.Contains("error", results[4].rawResult);
    }

    // What a wrapper reports, in order: its closes (True: skippable) and the rewards to its callbacks.
    static List<string> Events(IAd ad)
    {
        var events = new List<string>();
        ad.onAdClosed += skippable => events.Add("closed " + skippable);
        // The list is returned empty and fills later as closes happen, because the handler keeps
        // writing into it.
        return events;
    }

    /// <summary>
    /// Reward answers go into the same list as closes, so the expected sequences also check the
    /// order of a close and its reward.
    /// </summary>
    static Action<bool> Reward(List<string> events) { return earned => events.Add("reward " + earned); }

    [Fact]
    public void AdColony_LoadsShowsSkippableAndRewarded()
    {
        Ads.fill = true;
        // Ads.fill lets requests load, and only zones added here are treated as rewarded.
        Ads.rewardedZones.Add("rewardZone");
        var ad = new AdColonyWrapper();
        ad.Init("app", "skipZone", "rewardZone");
        var events = Events(ad);
        Assert.True(ad.initialized);
        Assert.True(ad.RequestSkippableVideo());
        Assert.True(ad.ShowSkippableVideo());
        Assert.False(ad.ShowSkippableVideo()); // closed: gone until requested again
        ad.RequestRewardedVideo();
        Assert.True(ad.ShowRewardedVideo(Reward(events)));
        Ads.watchedToEnd = false;
        ad.RequestRewardedVideo();
        Assert.True(ad.ShowRewardedVideo(Reward(events)));
        // With AdColony the reward answer comes before the close, and a rewarded close reports
        // False; a video not watched to the end still answers the reward callback, with false.
        Assert.Equal(new[] { "closed True", "reward True", "closed False", "reward False", "closed False" }, events);
    }

    [Fact]
    public void AdMob_RewardedOnly_RewardOnWatchFalseOnFailedLoad()
    {
        RewardBasedVideoAd.fill = true;
        var ad = new AdMobWrapper();
        ad.Init("app", "skip", "reward");
        var events = Events(ad);
        Assert.True(ad.initialized);
        // AdMob serves only rewarded video, so both the request and the show for skippable video
        // answer false.
        Assert.False(ad.RequestSkippableVideo());
        Assert.True(ad.RequestRewardedVideo());
        Assert.False(ad.ShowSkippableVideo());
        Assert.True(ad.ShowRewardedVideo(Reward(events)));
        RewardBasedVideoAd.watchedToEnd = false;
        ad.RequestRewardedVideo();
        Assert.True(ad.ShowRewardedVideo(Reward(events)));
        RewardBasedVideoAd.fill = false;
        ad.RequestRewardedVideo();
        // A rewarded video that was not watched to the end closes without a reward answer; the
        // reward False comes only when the later request fails to fill.
        Assert.Equal(new[] { "reward True", "closed False", "closed False", "reward False" }, events);
    }

    [Fact]
    public void UnityAds_ShowsWhenReady_RewardsFinishedOnly()
    {
        Advertisement.isSupported = true;
        var ad = new UnityAdsWrapper();
        ad.Init("game", "skip", "reward");
        var events = Events(ad);
        Assert.True(ad.initialized);
        Assert.True(ad.RequestSkippableVideo() && ad.RequestRewardedVideo());
        // With Unity Ads the close comes before the reward, and only ShowResult.Finished earns a
        // reward; Skipped answers false.
        Advertisement.result = ShowResult.Skipped;
        Assert.True(ad.ShowSkippableVideo());
        Assert.True(ad.ShowRewardedVideo(Reward(events)));
        Advertisement.result = ShowResult.Finished;
        Assert.True(ad.ShowRewardedVideo(Reward(events)));
        Assert.Equal(new[] { "closed True", "closed False", "reward False", "closed False", "reward True" }, events);
    }

    [Fact]
    public void CallsBeforeInit_AnswerFalse()
    {
        Start();
        var answers = new List<bool>();
        // Without Init, the Google Play Games wrapper answers false. The dummy wrapper answers
        // false until Init and true afterwards, which gives false, false, true.
        new GooglePlayGamesServicesWrapper().Authenticate(answers.Add);
        var dummy = new DummyGamesServicesWrapper();
        dummy.Authenticate(answers.Add);
        dummy.Init();
        dummy.Authenticate(answers.Add);
        Assert.Equal(new[] { false, false, true }, answers);

        // Fill and support are switched on, so the false answers below can only come from the
        // missing Init.
        Ads.fill = RewardBasedVideoAd.fill = Advertisement.isSupported = true;
        foreach (IAd ad in new IAd[] { new AdColonyWrapper(), new AdMobWrapper(), new UnityAdsWrapper() })
        {
            Assert.False(ad.ShowSkippableVideo());
            Assert.False(ad.ShowRewardedVideo(answers.Add));
        }
        // Shows before Init answer false and never call the reward callback, so answers still
        // holds only the three authentication results.
        Assert.Equal(3, answers.Count);
    }

    [Fact]
    public void FailedFacebookLogin_EndsWithoutSharing()
    {
        Start();
        FB.answer = FB.Answer.Cancelled;
        bool called = false;
        // A cancelled login leaves the user logged out and ends without calling the callback, so
        // the caller gets no result at all.
        FacebookManager.LoginAndShareLink(null, r => called = true);
        Assert.False(FacebookManager.isLoggedIn);
        Assert.False(called);
    }

    [Fact]
    public void ExpiringAdColonyAd_IsRequestedAgain()
    {
        Ads.fill = true;
        var ad = new AdColonyWrapper();
        ad.Init("app", "skipZone", "rewardZone");
        var events = Events(ad);
        ad.RequestSkippableVideo();
        // The ad loaded by the request expires before it is shown, yet the show succeeds and
        // closes once, so the wrapper loads a new ad after expiry.
        Ads.ExpireAds();
        Assert.True(ad.ShowSkippableVideo());
        Assert.Equal(new[] { "closed True" }, events);
    }
}
