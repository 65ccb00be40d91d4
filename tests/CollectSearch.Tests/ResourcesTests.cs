/*
 * Checks that MainToolbarViewRes reads its strings from the embedded resx, by comparing two of
 * them with their expected text.
 */
using CollectSearch.GUI.LocalResources;
using Xunit;

namespace CollectSearch.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void ResClassReadsItsEmbeddedResx()
        {
            Assert.Equal("Please select a collection first.", MainToolbarViewRes.SelectProjectMsg);
            Assert.Equal("Sign In", MainToolbarViewRes.menuOnlineUserName_Header);
        }
    }
}
