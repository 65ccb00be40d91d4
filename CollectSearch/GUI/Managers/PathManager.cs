/*
 * Builds storage folder paths from a static application root and a current project folder, both
 * set by callers before use; the getters throw until they have been set.
 */
using System;


namespace CollectSearch.GUI.Managers
{
    public class PathManager
    {
        static string AppRootPath = null;
        static string ProjectPath = null;


        public static void Initialize(string root)
        {
            AppRootPath = root;
        }

        public static string GetRecordPath(string fileType)
        {
            string subPath = null; ;
            // No separators are inserted before "Projects", so the root must end with a backslash:
            // root C:\App\, project P1 and type Notes give C:\App\Projects\P1\Notes\. Unset values
            // are not checked here and concatenate as empty strings.
            subPath = AppRootPath + @"Projects\" + ProjectPath + @"\" + fileType + @"\";
            return subPath;
        }

        public static void SetProjectPath(string projPath)
        {
            ProjectPath = projPath;
        }

        public static string GetAppRootPath()
        {
            if(AppRootPath == null)
            {
                throw new Exception("AppRootPath has not been set yet.");
            }
            return AppRootPath;
        }

        public static string GetProjectPath()
        {
            if(ProjectPath == null)
            {
                throw new Exception("ProjectPath has not been set yet.");
            }
            return ProjectPath;
        }
    }
}
