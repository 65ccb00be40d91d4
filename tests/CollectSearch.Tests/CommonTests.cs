using System;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.Managers;
using Xunit;

namespace CollectSearch.Tests
{
    public class CommonTests
    {
        [Fact]
        public void RecordTypeLookupRoutesBothWays()
        {
            // NavigatingManager compares a record's type with these values to pick its viewer.
            Assert.Equal("NOTE", StringEnum.stringValueOf(DocumentType.NOTE));
            Assert.Equal(DocumentType.PICTURE, StringEnum.enumValueOf("PICTURE", typeof(DocumentType)));
            Assert.Throws<ArgumentException>(() => StringEnum.enumValueOf("Web Page", typeof(DocumentType)));
        }

        [Fact]
        public void RecordPathIsUnderTheProjectsFolderOfTheRoot()
        {
            PathManager.SetProjectPath(null);
            Assert.Throws<Exception>(() => PathManager.GetProjectPath());
            PathManager.Initialize(@"C:\App\");
            PathManager.SetProjectPath("P1");
            Assert.Equal(@"C:\App\Projects\P1\Notes\", PathManager.GetRecordPath("Notes"));
        }
    }
}
