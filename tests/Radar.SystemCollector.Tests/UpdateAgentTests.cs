/*
 * The missing-updates collector is expected to wrap the agent failure in its own exception,
 * keeping the cause as the inner exception, and the version check is expected to return null. Both
 * tests run in the registry collection, so never in parallel with its other tests.
 */
using System.Threading;
using Radar.SystemCollector.CustomExceptions;
using Radar.SystemCollector.Utilities.WuaLib.Implementation;
using Radar.SystemCollector.Windows.Rea.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    /// <summary>
    /// The Windows Update Agent cannot be created here, which exercises the wrappers' error paths.
    /// </summary>
    [Collection(RegistryCollection.Name)]
    public class UpdateAgentTests
    {
        [Fact]
        public void MissingUpdatesFailWithTheirOwnExceptionWithoutTheAgent()
        {
            var exception = Assert.Throws<MissingUpdatesInfoCollectorException>(
                () => new WindowsMissingUpdatesInfoCollector(CancellationToken.None));

            Assert.NotNull(exception.InnerException);
        }

        [Fact]
        public void AgentVersionIsNullWithoutTheAgent()
        {
            // The wrapper is disposed even when the check fails.
            using (var agentInfo = new UpdateAgentInfoWrapper())
            {
                Assert.Null(agentInfo.GetAndCheckWuaVersion());
            }
        }
    }
}
