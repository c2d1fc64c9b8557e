/*
 * Checks how the suspicious-file search budgets its time: the timeout helper, the null result when
 * time runs out, and cancellation by the caller.
 */
using System;
using System.Threading;
using Radar.SystemCollector.Windows.Rea.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class SuspiciousFilesInfoCollectorTests
    {
        [Fact]
        public void TimeoutIsTheRemainingBudgetCappedAtThirtyMinutes()
        {
            var startedTenMinutesAgo = DateTime.UtcNow.AddMinutes(-10);

            // Started 10 minutes ago, a 60-minute budget leaves 50, capped to 30; a 25-minute
            // budget leaves 15, slightly less by the time it is measured.
            Assert.Equal(TimeSpan.FromMinutes(30), SuspiciousFilesInfoCollector.GetTimeout(startedTenMinutesAgo, TimeSpan.FromMinutes(60)));
            Assert.InRange(SuspiciousFilesInfoCollector.GetTimeout(startedTenMinutesAgo, TimeSpan.FromMinutes(25)),
                TimeSpan.FromMinutes(14.9), TimeSpan.FromMinutes(15));
        }

        [Fact]
        public void SearchThatOutrunsItsBudgetLeavesNoCollection()
        {
            // One second is too short for the search, and a budget that ran out an hour earlier
            // leaves none; both give a null collection instead of an exception.
            var collector = new SuspiciousFilesInfoCollector(DateTime.UtcNow, TimeSpan.FromSeconds(1), CancellationToken.None);

            Assert.Null(collector.SuspiciousFileCollection);
            var budgetSpentAnHourAgo = new SuspiciousFilesInfoCollector(DateTime.UtcNow.AddHours(-2), TimeSpan.FromHours(1), CancellationToken.None);
            Assert.Null(budgetSpentAnHourAgo.SuspiciousFileCollection);
        }

        [Fact]
        public void CallerCancellingStopsTheSearch()
        {
            var cancelled = new CancellationToken(true);

            // ThrowsAny also accepts derived cancellation exceptions such as
            // TaskCanceledException.
            Assert.ThrowsAny<OperationCanceledException>(() => new SuspiciousFilesInfoCollector(DateTime.UtcNow, TimeSpan.FromSeconds(1), cancelled));
        }
    }
}
