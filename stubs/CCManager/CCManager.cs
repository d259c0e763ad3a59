// Stand-in for the cloud credits library. The user has no credits and is not a paying customer:
// every account starts empty, and only a test's own call to SetCredits puts credits on one.
using System;
using System.Collections.Generic;

namespace CCManager
{
    public enum AnalysisQuality { Good }

    public static class AnalysisGridUtility
    {
        /// <summary>Sensor grid spacing in inches for each quality.</summary>
        public static readonly Dictionary<AnalysisQuality, double> AnalysisGridDensityMap = new Dictionary<AnalysisQuality, double> { { AnalysisQuality.Good, 6 } };

        /// <summary>Side of one charged cell in feet for each quality.</summary>
        public static readonly Dictionary<AnalysisQuality, double> AnalysisChargeGridDensityMap = new Dictionary<AnalysisQuality, double> { { AnalysisQuality.Good, 2 } };
    }

    public static class MeteringClient
    {
        /// <summary>Charge points that one credit buys.</summary>
        private const int PointsPerCredit = 1000;

        private static readonly Dictionary<string, int> credits = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>For tests only: puts credits on a user's account.</summary>
        public static void SetCredits(string user, int amount)
        {
            lock (credits) credits[user ?? ""] = amount;
        }

        private static int Credits(string user)
        {
            int n;
            lock (credits) return credits.TryGetValue(user ?? "", out n) ? n : 0;
        }

        private static int Price(int points) => points <= 0 ? 0 : (points + PointsPerCredit - 1) / PointsPerCredit;

        /// <summary>Prices a job of so many charge points and tells the user's credits.</summary>
        public static bool GetJobPriceAndAvailableCredits(string user, AnalysisQuality quality, int points,
            out int available, out int totalAvailable, out int cost, out string accountId)
        {
            if (string.IsNullOrEmpty(user)) throw new ArgumentException("No signed-in user.", nameof(user));
            available = Credits(user);
            totalAvailable = available;
            cost = Price(points);
            accountId = user;
            return true;
        }

        /// <summary>Takes the price of the points from the user's credits; refuses when they do not cover it.</summary>
        public static bool DebitAccount(string user, AnalysisQuality quality, int points, ref int balance, ref int charge)
        {
            charge = Price(points);
            lock (credits)
            {
                var have = Credits(user);
                balance = have;
                if (charge > have) return false;
                credits[user ?? ""] = balance = have - charge;
                return true;
            }
        }
    }
}
