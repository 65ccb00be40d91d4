/*
 * Checks shared GUI helpers: the mapping between DocumentType values and their strings, the
 * project folder paths, the routing of a web-mail record through the project messenger, and the
 * log4net converter that writes a special folder's path.
 */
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
            // A string that matches no value throws rather than giving a default.
            Assert.Throws<ArgumentException>(() => StringEnum.enumValueOf("Web Page", typeof(DocumentType)));
        }

        [Fact]
        public void RecordPathIsUnderTheProjectsFolderOfTheRoot()
        {
            PathManager.SetProjectPath(null);
            // With no project set, GetProjectPath throws. Assert.Throws demands exactly the
            // Exception type, not a subclass.
            Assert.Throws<Exception>(() => PathManager.GetProjectPath());
            PathManager.Initialize(@"C:\App\");
            PathManager.SetProjectPath("P1");
            // The path is built as root + "Projects\" + project + "\" + folder + "\". Here that is
            // C:\App\ + Projects\P1\ + Notes\.
            Assert.Equal(@"C:\App\Projects\P1\Notes\", PathManager.GetRecordPath("Notes"));
        }

        [Fact]
        public void WebMailRecordGoesToTheWebViewer()
        {
            // The messenger is replaced before the manager is created. The viewer's handler is
            // registered on that same messenger, so the request below can only reach it through
            // the manager.
            Messengers.ProjectBasedMessenger = new MvvmFoundation.Wpf.Messenger();
            NavigatingManager.GetNewInstance();
            DataLayer.Record shown = null;
            Action<DataLayer.Record> webViewer = r => shown = r;
            Messengers.ProjectBasedMessenger.Register("Tab item Selected New Web Record", webViewer);
            DataLayer.Record mail = new DataLayer.Record();
            mail.RecordType = Globals.SAVE_WEBMAIL;
            Messengers.ProjectBasedMessenger.NotifyColleagues("Request Sub TabItem to load the record", mail);
            Assert.Same(mail, shown);
        }

        [Fact]
        public void LogFolderPatternUsesTheFolderItNames()
        {
            log4net.Util.PatternString pattern = new log4net.Util.PatternString();
            pattern.AddConverter("folder", typeof(CollectSearch.Utils.SpecialFolderPatternConverter));
            pattern.ConversionPattern = "%folder{ApplicationData}";
            pattern.ActivateOptions();
            // The formatted path must begin with the real ApplicationData folder followed by a
            // backslash.
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\", pattern.Format());
        }
    }
}
