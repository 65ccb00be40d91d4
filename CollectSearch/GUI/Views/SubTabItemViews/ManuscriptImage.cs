/*
 * Loads the .jpg files of one folder as ManuscriptImage items, each holding a WPF BitmapFrame
 * created from the file, its path, a derived file name and two free-text reference strings. The
 * static GetImages forwards to a shared provider, which lists the folder, filters by extension and
 * builds one item per match. Reload creates the frame again from the stored URI.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media.Imaging;

namespace CollectSearch.GUI.Views.SubTabItemViews
{
    public class ManuscriptImage
    {
        private string _path;
        private BitmapFrame _frame;
        private Uri _sourceUri;
        private string _fileName;

        private string _startReference;
        private string _endReference;

        public ManuscriptImage(string path)
        {
            // Path is set first because its setter also fills FileName.
            Path = path;
            SourceUri = new Uri(path, UriKind.RelativeOrAbsolute);
            Frame = BitmapFrame.Create(SourceUri);
        }
            
        public string FileName
        {
            get { return _fileName; }
        }

        public string StartReference
        {
            get { return _startReference; }
            set { _startReference = value; }
        }

        public string EndReference
        {
            get { return _endReference; }
            set { _endReference = value; }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                // Takes the text after the last backslash, e.g. "C:\scans\p1.jpg" has its last
                // backslash at 8, so Substring(9, 15 - 8 - 1) gives "p1.jpg"; with no backslash
                // LastIndexOf is -1 and the whole path is kept.
                _fileName = _path.Substring(_path.LastIndexOf("\\") + 1, _path.Length - _path.LastIndexOf("\\") - 1 );
            }
        }

        public BitmapFrame Frame
        {
            get { return _frame; }
            set { _frame = value; }
        }

        public Uri SourceUri
        {
            get { return _sourceUri; }
            set { _sourceUri = value; }
        }

        public static ManuscriptImageCollection GetImages(string directory)
        {
            return ManuscriptImageProvider.Instance.GetImages(directory);
        }

        public void Reload()
        {
            // Replaces the held frame with a new one built from the same URI.
            Frame = BitmapFrame.Create(SourceUri);
        }

        public class ManuscriptImageCollection : Collection<ManuscriptImage>
        {
        }

        public class ManuscriptImageProvider
        {
            private static ManuscriptImageProvider _instance;

            public static ManuscriptImageProvider Instance
            {
                get
                {
                    // The provider is created on first access and the same instance is returned
                    // afterwards.
                    if (_instance == null)
                        _instance = new ManuscriptImageProvider();

                    return _instance;
                }
            }

            public ManuscriptImageCollection GetImages(string directoryName)
            {
                var retValue = new ManuscriptImageCollection();

                // Only files directly in the folder are listed, not subfolders.
                string[] files = System.IO.Directory.GetFiles(directoryName);

                //ограничиваем тип картинок jpg, можно поставить, чтобы брались все, убрав это условие
                foreach (var path in files)
                {
                    var file = new FileInfo(path);
                    // Extension includes the dot, and the comparison ignores case, so ".JPG"
                    // matches but ".jpeg" does not.
                    if (file.Exists && string.Equals(file.Extension, ".jpg", StringComparison.OrdinalIgnoreCase))
                    {
                        var image = new ManuscriptImage(path);
                        retValue.Add(image);
                    }
                }

                return retValue;
            }
        }
    }
}
