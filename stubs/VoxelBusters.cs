// Stand-in for VoxelBusters' native plugins: the game services (sign-in, leaderboard, achievements)
// and the device's share sheet. The services are available and sign-in succeeds; what is reported is
// kept in memory and answered at once; the views print what they would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED }
    public enum eLeaderboardUserScope { GLOBAL }
    public enum eLeaderboardTimeScope { ALL_TIME }

    public static class NPBinding
    {
        public static readonly GameServices GameServices = new GameServices();
        public static readonly NativeUI UI = new NativeUI();
        public static readonly Sharing Sharing = new Sharing();
    }

    public class GameServices
    {
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public LocalUser LocalUser { get; } = new LocalUser();

        public bool IsAvailable() => true;
        public Leaderboard CreateLeaderboardWithGlobalID(string globalID) => new Leaderboard { GlobalID = globalID };

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            scores[globalID] = score;
            onCompletion(true, null);
        }

        public void ReportProgressWithGlobalID(string globalID, double percentage, Action<bool, string> onCompletion)
        {
            achievements[globalID] = percentage;
            onCompletion(true, null);
        }

        /// <summary>
        /// The time scope is ignored and only the last score reported here under the ID is printed,
        /// where the plugin opens the platform's own leaderboard view.
        /// </summary>
        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onDismissed)
        {
            Debug.Log("[Leaderboard " + globalID + "] " + (scores.TryGetValue(globalID, out var score) ? LocalUser.Name + ": " + score : "no scores"));
            onDismissed(null);
        }

        public void ShowAchievementsUI(Action<string> onDismissed)
        {
            Debug.Log("[Achievements] " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%"))));
            onDismissed(null);
        }
    }

    public class LocalUser
    {
        public string Name = "Player";
        public bool IsAuthenticated;

        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            onCompletion(true, null);
        }

        public override string ToString() => Name + " (signed in: " + IsAuthenticated + ")";
    }

    public class Leaderboard
    {
        public string GlobalID;
        public eLeaderboardUserScope UserScope;
    }

    public class NativeUI
    {
        /// <summary>
        /// Empty here; in the plugin this anchors the next popover, such as the share sheet on an
        /// iPad, at the last touch position.
        /// </summary>
        public void SetPopoverPointAtLastTouchPosition() { }
    }

    public class ShareSheet
    {
        public string Text;
        public Texture2D Image;
        public void AttachImage(Texture2D image) => Image = image;
    }

    public class Sharing
    {
        public ShareSheet lastShown;

        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            lastShown = sheet;
            Debug.Log("[Share] " + sheet.Text.Replace('\n', ' ') + " | image " + (sheet.Image == null ? "none" : sheet.Image.width + "x" + sheet.Image.height));
            onCompletion(eShareResult.CLOSED);
        }
    }
}

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        /// <summary>The text, or "null" for none.</summary>
        public static string GetPrintableString(this string text) => text ?? "null";
    }
}
