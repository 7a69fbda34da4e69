/*
 * Checks how WebServiceManager turns a plug-in list reply into PluginsListAvailableEventArgs,
 * using families held in rules-catalog.xml. Each test goes through Family, which starts a StandIn
 * server on that catalog, runs GetPluginListByFamily and blocks until
 * PluginListByFamilyAvailableEvent delivers its arguments. The test then checks the status and the
 * plug-ins in the list.
 */
namespace ElbeLix.Tests
{
    using System.Linq;
    using NGSolutionGlobals;
    using Xunit;

    /// <summary>
    /// The rules by which a plug-in reply becomes the event's list
    /// </summary>
    public class PluginReplyRulesTests
    {
        /// <summary>
        /// StandIn's constructor also calls GetWebServiceManager to set the service URL, and these
        /// tests expect that call to reach the manager they query.
        /// </summary>
        private readonly WebServiceManager manager = WebServiceManager.GetWebServiceManager();

        private PluginsListAvailableEventArgs Family(string family)
        {
            // The server runs only inside this using block, so StandIn.Plugins must return the
            // reply before Dispose stops it. It does, because it waits for the event.
            using (new StandIn("rules-catalog.xml"))
            {
                return StandIn.Plugins(h => this.manager.PluginListByFamilyAvailableEvent += h, h => this.manager.PluginListByFamilyAvailableEvent -= h, () => this.manager.GetPluginListByFamily(family));
            }
        }

        [Fact]
        public void ReleaseTypeLettersOfEitherCaseMapToPluginTypes()
        {
            PluginsListAvailableEventArgs answer = this.Family("Letters");
            Assert.Equal(WebServiceQueryStatus.AVAILABLE, answer.uRLAvailableStatus);
            // Each expected type lines up with the letter at the same position. Lower-case b and
            // upper-case B both give BETA, X gives X_CUSTOM_BETA, and q, like u, comes back
            // UNKNOWN. Single also requires exactly one plug-in of each name.
            Assert.Equal(
                new[]
                {
                    GlobalEnumerations.NGPluginTypes.BETA, GlobalEnumerations.NGPluginTypes.BETA, GlobalEnumerations.NGPluginTypes.CUSTOM,
                    GlobalEnumerations.NGPluginTypes.STANDARD, GlobalEnumerations.NGPluginTypes.NONE, GlobalEnumerations.NGPluginTypes.UNKNOWN,
                    GlobalEnumerations.NGPluginTypes.X_CUSTOM_BETA, GlobalEnumerations.NGPluginTypes.UNKNOWN
                },
                new[] { "b", "B", "c", "s", "n", "u", "X", "q" }.Select(letter => answer.PluginVersionList.Single(p => p.Name == letter).Type).ToArray());
        }

        [Fact]
        public void SizeThatIsNotANumberFailsTheReply()
        {
            // The query as a whole reports FAILURE here, not just a missing entry.
            Assert.Equal(WebServiceQueryStatus.FAILURE, this.Family("BadSize").uRLAvailableStatus);
        }

        [Fact]
        public void EmptyReplyIsNotAvailable()
        {
            PluginsListAvailableEventArgs answer = this.Family("NoSuchFamily");
            // A family absent from the catalog gives NOTAVAILABLE with an empty list rather than a
            // null one.
            Assert.Equal(WebServiceQueryStatus.NOTAVAILABLE, answer.uRLAvailableStatus);
            Assert.Empty(answer.PluginVersionList);
        }

        [Fact]
        public void EmptyBuildIsSkipped()
        {
            PluginsListAvailableEventArgs answer = this.Family("NoBuild");
            Assert.Equal(WebServiceQueryStatus.AVAILABLE, answer.uRLAvailableStatus);
            // Assert.Single both demands exactly one plug-in and returns it, so its Build can be
            // checked as 0.
            Assert.Equal(0, Assert.Single(answer.PluginVersionList).Build);
        }
    }
}
