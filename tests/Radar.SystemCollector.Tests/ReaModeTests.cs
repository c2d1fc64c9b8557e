/*
 * Checks that running the Windows collection mode on a Linux host fails with
 * PlatformNotSupportedException and a fixed message.
 */
using System;
using System.Threading.Tasks;
using Radar.SystemCollector.Modes.Implementation.Windows;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class ReaModeTests
    {
        [Fact]
        public async Task RefusesToRunOnLinux()
        {
            var exception = await Assert.ThrowsAsync<PlatformNotSupportedException>(() => new ReaMode().Execute());

            Assert.Equal("Cannot run Windows data collection on Linux platform.", exception.Message);
        }
    }
}
