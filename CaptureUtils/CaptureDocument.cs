/*
 * Models one captured item (a web page, clipboard text or picture, an Office file or an Excel
 * workbook) together with its metadata and where it is saved on disk, and writes it there. A
 * caller sets CaptureType and SaveMode, fixes the target folder and file with one of the
 * SetSaveToProject overloads, then calls SaveDocument, which dispatches on the capture type to
 * SaveAppFile or to one of the citation writers. SavePath and SaveFile are shared state: every
 * writer builds its target from them, and several writers replace SaveFile with the name they
 * actually used. After saving, the resulting path is stored in
 * Application.Current.Properties["SAVED_PAGE"] and in the link field. The Excel subclass attaches
 * to a running Excel through COM and has it convert workbooks to HTML.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Windows;

namespace CaptureUtils
{
    /// <summary>
    /// Base for all capture kinds; subclasses decide how an application file and dropped content
    /// are written, while citation and clipboard-picture saving are shared here.
    /// </summary>
    public abstract class CaptureDocument
    {
        /// <summary>
        /// Set by the CaptureExcelDocument constructor from the handle it is given.
        /// </summary>
        protected int _windowHandle;
        protected string _title;
        private string subject;
        private string author;
        private string receivers;
        private string createDate;
        private string lastSaveTime;

        protected string _link;
        protected string _source;

        /// <summary>
        /// SAVE_FOLDER makes the save methods use SaveFile as given; any other mode makes them
        /// build a name from DateTime.Now.GetHashCode() plus an extension.
        /// </summary>
        protected Utilities.Global.Global.SaveMode _saveMode;
        /// <summary>
        /// Chooses the branch taken by SaveDocument.
        /// </summary>
        protected Utilities.Global.Global.SaveTypes _captureType;
        
        private string _noteString;
        private string _tagString;

        /// <summary>
        /// The drop fields hold content handed over by a drag-drop:
        /// CaptureBrowserDocument.SaveDragDrop parses DropHtmlString, and SaveDragDropCiation
        /// converts DropTextString.
        /// </summary>
        private string _dropHtmlString;
        private string _dropPicture;
        private string _dropTextString;
        private string _dropFileString;
        private System.IO.MemoryStream _dropStream;

        protected string _thumbnailFileName;

        private System.Windows.Media.Imaging.BitmapSource _copiedImage;

        private string _misc;
        private string _savePath;
        private string _saveFile;
        private string _sourceFile;

        private string dragdropType;

        /// <summary>
        /// Set through SetDragDropFile and SetDragDropText; CaptureMSOfficeDocument.SaveDragDrop
        /// writes the text to the console.
        /// </summary>
        protected string _dragdropFileName;
        protected string _dragdropText;

        private IntPtr _applicationHandle;

        private string _applicationName;

        /// <summary>
        /// SaveDocument calls SaveAppFile for SAVE_OFFICE_DOCUMENT captures; SaveDragDrop handles
        /// content that was dropped rather than read from an application.
        /// </summary>
        public abstract void SaveAppFile();
        public abstract void SaveDragDrop();

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
            }
        }
        public string Subject
        {
            get
            {
                return this.subject;
            }
            set
            {
                this.subject = value;
            }
        }
        public string Author
        {
            get
            {
                return this.author;
            }
            set
            {
                this.author = value;
            }
        }
        public string Receivers
        {
            get
            {
                return this.receivers;
            }
            set
            {
                this.receivers = value;
            }
        }
        public string CreateDate
        {
            get
            {
                return this.createDate;
            }
            set
            {
                this.createDate = value;
            }
        }
        public string LastSaveTime
        {
            get
            {
                return this.lastSaveTime;
            }
            set
            {
                this.lastSaveTime = value;
            }
        }
        public string Link
        {
            get
            {
                return this._link;
            }
            set
            {
                this._link = value;
            }
        }
        public string Source
        {
            get
            {
                return this._source;
            }
            set
            {
                this._source = value;
            }
        }
       
        public Utilities.Global.Global.SaveMode SaveMode
        {
            get
            {
                return this._saveMode;
            }
            set
            {
                this._saveMode = value;
            }
        }
        public Utilities.Global.Global.SaveTypes CaptureType
        {
            get
            {
                return this._captureType;
            }
            set
            {
                this._captureType = value;
            }
        }
        public string NoteString
        {
            get
            {
                return this._noteString;
            }
            set
            {
                this._noteString = value;
            }
        }
        public string TagString
        {
            get
            {
                return this._tagString;
            }
            set
            {
                this._tagString = value;
            }
        }

        public string DropHtmlString
        {
            get
            {
                return this._dropHtmlString;
            }
            set
            {
                this._dropHtmlString = value;
            }
        }
        public string DropPicture
        {
            get
            {
                return this._dropPicture;
            }
            set
            {
                this._dropPicture = value;
            }
        }
        public string DropTextString
        {
            get
            {
                return this._dropTextString;
            }
            set
            {
                this._dropTextString = value;
            }
        }
        public string DropFileString
        {
            get
            {
                return this._dropFileString;
            }
            set
            {
                this._dropFileString = value;
            }
        }
        public System.IO.MemoryStream DropStream
        {
            get
            {
                return this._dropStream;
            }
            set
            {
                this._dropStream = value;
            }
        }
        public string ThumbnailFileName
        {
            get
            {
                return this._thumbnailFileName;
            }
            set
            {
                this._thumbnailFileName = value;
            }
        }
        public System.Windows.Media.Imaging.BitmapSource CopiedImage
        {
            get
            {
                return this._copiedImage;
            }
            set
            {
                this._copiedImage = value;
            }
        }
        public string Misc
        {
            get
            {
                return this._misc;
            }
            set
            {
                this._misc = value;
            }
        }

        /// <summary>
        /// Writes DropTextString as an HTML citation through SaveDragDropCiation; the file name it
        /// returns is discarded, although SaveFile is still updated.
        /// </summary>
        protected virtual void SaveDropText()
        {
            SaveDragDropCiation();
        }

        /// <summary>
        /// Builds "&lt;root&gt;\Projects\&lt;ProjectFolder&gt;\" and adds a subfolder chosen by the
        /// capture type. For example, root "C:\CK", folder "P1" and CAPTURE_SCREEN give
        /// "C:\CK\Projects\P1\Picture\". A type with no case leaves SavePath unchanged, and
        /// SaveFile is never touched. If the root property is absent, the "as" cast yields null and
        /// the concatenation treats it as empty, so the path starts with "\Projects\".
        /// </summary>
        public void SetSaveToProject(Utilities.Global.Global.SaveTypes mySaveType, DataLayer.Project project)
        {
            String cyberKeeperRootPath = Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as String;
            String rootPath = cyberKeeperRootPath + @"\Projects\" + project.ProjectFolder + @"\";
            switch (mySaveType)
            {
                case Utilities.Global.Global.SaveTypes.SAVE_EMAIL_AS_HTML:
                case Utilities.Global.Global.SaveTypes.SAVE_WEBPAGE_AS_HTML:
                case Utilities.Global.Global.SaveTypes.SAVE_WEBPAGE_AS_IMAGE:
                    this.SavePath = rootPath+"Webpage\\";
                    break;
                case Utilities.Global.Global.SaveTypes.SAVE_WEBPAGE_LINK:
                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_LINK:
                case Utilities.Global.Global.SaveTypes.SAVE_TEXT_LINK: 
                    this.SavePath = rootPath+"Weblink\\";
                    break;
                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_EMAIL:
                case Utilities.Global.Global.SaveTypes.CLIPBOARD_EMAIL:
                    this.SavePath = rootPath + "Email\\";
                    break;
                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_PICTURE:
                case Utilities.Global.Global.SaveTypes.CAPTURE_SCREEN:
                case Utilities.Global.Global.SaveTypes.CAPTURE_WINDOW:
                case Utilities.Global.Global.SaveTypes.COPY_PICTURE:
                case Utilities.Global.Global.SaveTypes.SAVE_SINGLE_PICTURE:
                    this.SavePath = rootPath+"Picture\\";
                    break;
                case Utilities.Global.Global.SaveTypes.SAVE_OFFICE_DOCUMENT:
                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_DOCUMENT:
                    this.SavePath = rootPath + "Document\\";
                    break;
                case Utilities.Global.Global.SaveTypes.SAVE_EMAIL_FILE:
                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_EMAIL_FILE:
                    this.SavePath = rootPath + "Email\\";
                    break;
                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_CITATION:
                case Utilities.Global.Global.SaveTypes.CLIPBOARD_CITATION:
                    this.SavePath = rootPath + "Citation\\";
                    break;
                case Utilities.Global.Global.SaveTypes.CAPTURE_VIDEO:
                    this.SavePath = rootPath + "Media\\";
                    break;
            }

        }
        /// <summary>
        /// String form of the above with only three recognised names; any other string leaves
        /// SavePath unchanged. Here "SAVE_EMAIL_AS_HTML" maps to the Email folder, whereas the enum
        /// overload sends it to Webpage.
        /// </summary>
        public void SetSaveToProject(String saveType, DataLayer.Project project)
        {
            String cyberKeeperRootPath = Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as String;
            String rootPath = cyberKeeperRootPath + @"\Projects\" + project.ProjectFolder + @"\";
            if (saveType == "SAVE_WEBPAGE_AS_HTML" || saveType == "SAVE_WEBPAGE_AS_IMAGE")
            {
                this.SavePath = rootPath +"Webpage\\";
            }
            else if (saveType == "SAVE_EMAIL_AS_HTML")
            {
                this.SavePath = rootPath + "Email\\";
            }
            else if (saveType == "SAVE_OFFICE_DOCUMENT")
            {
                this.SavePath = rootPath +"Document\\";
            }
        }
        /// <summary>
        /// Splits a full path into folder and name. For example, "C:\a\b\x.doc" gives SavePath
        /// "C:\a\b\" and SaveFile "x.doc"; the trailing backslash lets other methods concatenate
        /// SavePath + SaveFile directly.
        /// </summary>
        public void SetSaveToProject(String saveFile)
        {
            this.SavePath = Path.GetDirectoryName(saveFile) + "\\";
            this.SaveFile = Path.GetFileName(saveFile);
        }
        /// <summary>
        /// Writes the same field that the DragdropType property exposes.
        /// </summary>
        public void SetDragDropType(String type)
        {
            this.dragdropType = type;

        }
        public void SetDragDropFile(String fileName)
        {
            this._dragdropFileName = fileName;
        }
        public void SetDragDropText(String textString)
        {   
            this._dragdropText = textString;
        }
        public String SavePath
        {
            get
            {
                return _savePath;
            }
            set
            {
                _savePath = value;
            }
        }
        public String SaveFile
        {
            get
            {
                return _saveFile;
            }
            set
            {
                _saveFile = value;
            }
        }
        public String SourceFile
        {
            get
            {
                return _sourceFile;
            }
            set
            {
                _sourceFile = value;
            }
        }
        public String DragdropType
        {
            get
            {
                return dragdropType;
            }
            set
            {
                dragdropType = value;
            }
        }
        public IntPtr ApplicationHandle
        {
            get
            {
                return _applicationHandle;
            }
            set
            {
                _applicationHandle = value;
            }
        }
        public string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        /// <summary>
        /// Saves according to CaptureType and returns the full path SavePath + SaveFile. Capture
        /// types with no case write nothing here but still publish that path. Each citation writer
        /// replaces SaveFile with the name it used, which is why the path is read only after the
        /// switch.
        /// </summary>
        public virtual String SaveDocument()
        {

            switch (_captureType)
            {
                case Utilities.Global.Global.SaveTypes.SAVE_OFFICE_DOCUMENT:
                    this.SaveAppFile();
                    break;

                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_CITATION:
                    this.DragdropType = "text";
                    // In the base class this is the only route by which a dropped citation is
                    // written from SaveDocument; DragdropType is set to "text" first.
                    this.SaveDragDropCiation();
                    break;
                case Utilities.Global.Global.SaveTypes.CLIPBOARD_CITATION:
                    // If the clipboard holds no text, this returns null without writing or
                    // changing SaveFile, so the path published below is whatever SaveFile already
                    // held.
                    this.SaveClipboardCiation();
                    break;
            }

            // Other parts of the application read this shared property to find the file just
            // saved.
            Application.Current.Properties["SAVED_PAGE"] =  SavePath + SaveFile;
            this._title = this.Title;
            this._link = this.SavePath + SaveFile;
            
            return(this.SavePath + SaveFile);
        }

        /// <summary>
        /// Turns clipboard text into a small HTML file and returns its full path. The file name is
        /// SaveFile in SAVE_FOLDER mode; otherwise it is the integer hash of the current time
        /// followed by ".htm".
        /// </summary>
        public virtual String SaveClipboardCiation()
        {
            String path = this.SavePath + (SaveMode == Utilities.Global.Global.SaveMode.SAVE_FOLDER ? SaveFile : DateTime.Now.GetHashCode() + ".htm");

            // Null or empty clipboard text ends the method before any file is created.
            String s = System.Windows.Clipboard.GetDataObject().GetData(System.Windows.DataFormats.Text) as String;
            if (String.IsNullOrEmpty(s))
                return null;

            LorsaRio.CollectSearch.Utilities.TextHtmlConverter textHtmlConverter = new LorsaRio.CollectSearch.Utilities.TextHtmlConverter();
            
           // The second argument is passed as true; the conversion itself happens in
           // TextHtmlConverter.parsetext.
           String myHtmlText = textHtmlConverter.parsetext(s, true);

           // Page layout: source, a blank line, the converted text, the link, then "----" and a
           // timestamp such as "03/07/2024 14:05" in MM/dd/yyyy HH:mm form.
           myHtmlText = "<br>" + _source + "<br><br>" + myHtmlText + "<br><br>" + _link + "<br><br>----" + DateTime.Now.ToString("MM/dd/yyyy HH:mm") + "<br>";


           // The StreamWriter(string) constructor creates the file or overwrites an existing one
           // with the same name, so two saves that produce the same hash name replace each other.
           StreamWriter sw = new StreamWriter(path);
        
           sw.WriteLine(myHtmlText);
           sw.Flush();
           sw.Close();

           // Keeps SaveFile in step with the generated name so that SaveDocument publishes the
           // correct path.
           this.SaveFile = Path.GetFileName(path);
           
           return path;
        }
        /// <summary>
        /// Saves an image file copied to the clipboard (a file-drop list, not bitmap data) into
        /// SavePath and returns only the file name. A missing list, a read error, a null entry or a
        /// non-image extension each show the same error message and return null.
        /// </summary>
        public virtual String SaveClipboardPicture()
        {
            String[] files = null;
            try
            {
                files = System.Windows.Clipboard.GetDataObject().GetData(System.Windows.DataFormats.FileDrop) as String[];
                if (files == null)
                {
                    UIControls.MessageWindow.ShowMessage(LocalResources.CaptureUtilRes.ErrorTitle1, LocalResources.CaptureUtilRes.ErrorMessage3, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    return null;
                }
            }
            catch (Exception err)
            {
                // Clipboard access can throw, for example while another process holds the
                // clipboard, so the failure is logged and reported instead of being propagated.
                Utilities.Global.Global.Logger.Error("Error error logging", err);

                UIControls.MessageWindow.ShowMessage(LocalResources.CaptureUtilRes.ErrorTitle1, LocalResources.CaptureUtilRes.ErrorMessage3, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return null;
            }

            // Only the first dropped file is used; any others are ignored.
            String path = files[0];
            
            if (path == null)
            {
                UIControls.MessageWindow.ShowMessage(LocalResources.CaptureUtilRes.ErrorTitle1, LocalResources.CaptureUtilRes.ErrorMessage3, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return null;
            }
          // GetExtension returns the extension with its leading dot (e.g. ".png"); that form is
          // what IsImageFile receives and what is appended to a generated name.
          String ext =  System.IO.Path.GetExtension(path);
           
           if(Utilities.Global.Global.IsImageFile(ext))
           {
               // In SAVE_FOLDER mode the given SaveFile is used unchanged, even if its extension
               // differs from the source file's.
               String newPath = this.SavePath + (SaveMode == Utilities.Global.Global.SaveMode.SAVE_FOLDER ? SaveFile : DateTime.Now.GetHashCode()+ext);
               // Copies with overwrite enabled, so an existing file with the same target name is
               // replaced.
               File.Copy(path, newPath, true);
               this.SaveFile = Path.GetFileName(newPath);
           }
           else
           {
               UIControls.MessageWindow.ShowMessage(LocalResources.CaptureUtilRes.ErrorTitle1, LocalResources.CaptureUtilRes.ErrorMessage3, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
               return null;
           }
           
           // Fixed metadata, because a clipboard picture has no page title or URL.
           this._title = "Copied Picture";
           this._link = "From clipboard";
           this._source = "Desktop Application";

           return this.SaveFile;
        }

        /// <summary>
        /// Same HTML layout as SaveClipboardCiation, but the text comes from DropTextString rather
        /// than the clipboard, and the return value is the file name alone. No empty-text check is
        /// made here; whatever parsetext returns for the dropped text is written.
        /// </summary>
        protected virtual String SaveDragDropCiation()
        {
            String path = this.SavePath + (SaveMode == Utilities.Global.Global.SaveMode.SAVE_FOLDER ? SaveFile : DateTime.Now.GetHashCode() + ".htm");

            LorsaRio.CollectSearch.Utilities.TextHtmlConverter textHtmlConverter = new LorsaRio.CollectSearch.Utilities.TextHtmlConverter();
            String myHtmlText = textHtmlConverter.parsetext(this.DropTextString, true);
            
            myHtmlText = "<br>" + _source + "<br><br>" + myHtmlText + "<br><br>" + _link + "<br><br>----" + DateTime.Now.ToString("MM/dd/yyyy HH:mm") + "<br>";

            StreamWriter sw = new StreamWriter(path);
           
            sw.WriteLine(myHtmlText);
            sw.Flush();
            sw.Close();

            // The assignment stores the name in SaveFile and also yields it as the return value.
            return this.SaveFile = Path.GetFileName(path); 

        }

    }

    /// <summary>
    /// Capture of a browser page: dropped or supplied HTML is loaded into a fresh MSHTML document
    /// and handed to HtmlProcessor, which writes it under SavePath/SaveFile using LocationUrl to
    /// resolve relative references.
    /// </summary>
    public class CaptureBrowserDocument : CaptureDocument
    {
        /// <summary>
        /// DomainName and DomainName1, BrowserDocument and BrowserDocument1, and Browser_HWND and
        /// Ie_HWND are pairs of properties that each read and write the same backing field.
        /// </summary>
        private Boolean _isSavePictureOnly;
        private String _locationName;
        private String _locationUrl;
        private String _domainName;
        
        private Int32 _browser_HWND;
        private mshtml.IHTMLDocument2 _browserDocument;
        
        private String _saveImageFile;
        private Boolean _saveImage;

        private IntPtr _winHandl;
        private String _docTypeTag;
        
        /// <summary>
        /// Public field with no accessor logic.
        /// </summary>
        public String HtmlSource;

        public Boolean IsSavePictureOnly
        {
            get
            {
                return this._isSavePictureOnly;
            }
            set
            {
                this._isSavePictureOnly = value;
            }
        }
        public String LocationName
        {
            get
            {
                return this._locationName;
            }
            set
            {
                this._locationName = value;
            }
        }
        public String LocationUrl
        {
            get
            {
                return this._locationUrl;
            }
            set
            {
                this._locationUrl = value;
            }
        }
        public String DomainName1
        {
            get
            {
                return this._domainName;
            }
            set
            {
                this._domainName = value;
            }
        }
        public Int32 Browser_HWND
        {
            get
            {
                return this._browser_HWND;
            }
            set
            {
                this._browser_HWND = value;
            }
        }
        public Int32 Ie_HWND
        {
            get
            {
                return this._browser_HWND;
            }
            set
            {
                this._browser_HWND = value;
            }
        }
        
        public String DomainName
        {
            get
            {
                return this._domainName;
            }
            set
            {
                this._domainName = value;
            }
        }
        public mshtml.IHTMLDocument2 BrowserDocument1
        {
            get
            {
                return this._browserDocument;
            }
            set
            {
                this._browserDocument = value;
            }
        }
        public mshtml.IHTMLDocument2 BrowserDocument
        {
            get
            {
                return this._browserDocument;
            }
            set
            {
                this._browserDocument = value;
            }
        }
            
        public String SaveImageFile
        {
            get
            {
                return this._saveImageFile;
            }
            set
            {
                this._saveImageFile = value;
            }
        }

        public Boolean SaveImage
        {
            get
            {
                return this._saveImage;
            }
            set
            {
                this._saveImage = value;
            }
        }

        public IntPtr WinHandl
        {
            get
            {
                return this._winHandl;
            }
            set
            {
                this._winHandl = value;
            }
        }
        public String DocTypeTag
        {
            get
            {
                return this._docTypeTag;
            }
            set
            {
                this._docTypeTag = value;
            }
        }

        /// <summary>
        /// An "application file" of a browser capture is its HTML, so this takes the same path as a
        /// drag-drop after setting DragdropType to "text".
        /// </summary>
        public override void SaveAppFile()
        {
            DragdropType = "text";
            SaveDragDrop();
        }

        public override void SaveDragDrop()
        {
            // Finds the first "<!DOCTYPE", ignoring case. Only a match after position 0 trims the
            // string; 0 (already at the start) and -1 (not found) both keep the whole string. For
            // example, "Header...<!DOCTYPE html><html>..." is trimmed to start at "<!DOCTYPE".
            int startIndex = DropHtmlString.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
            mshtml.IHTMLDocument2 doc = new mshtml.HTMLDocumentClass();
            // The trimming drops any text in front of the doctype, such as a header block, so it
            // is not written into the document body.
            doc.write(startIndex > 0 ? DropHtmlString.Substring(startIndex) : DropHtmlString);
            // close ends the write stream so that the document is complete before HtmlProcessor
            // reads it.
            doc.close();

            HtmlProcessor processor = new HtmlProcessor(doc, LocationUrl ?? new Uri(SavePath).AbsoluteUri, LocationName);
            // Scripting is disabled before the page is saved.
            processor.disableScripting();
            processor.saveHtmlPage((mshtml.HTMLDocument)doc, SavePath, SaveFile, LocationUrl);
        }

        /// <summary>
        /// Writes an Internet Shortcut file pointing at LocationUrl. ChangeExtension replaces any
        /// existing extension, so "page.htm" becomes "page.url", and SaveFile keeps the new name
        /// for later callers.
        /// </summary>
        public virtual void SaveWebPageLink()
        {
            SaveFile = Path.ChangeExtension(SaveFile, ".url");
            // The INI-style "[InternetShortcut]" section with a URL key is the format Windows
            // reads for .url files; the content is written as a whole and replaces any existing
            // file.
            File.WriteAllText(SavePath + SaveFile, "[InternetShortcut]\r\nURL=" + LocationUrl + "\r\n");
        }
    }

    /// <summary>
    /// Capture of an Office document stored as a file: saving copies SourceFile into the project
    /// folder, and the document's Author becomes the capture's source.
    /// </summary>
    public class CaptureMSOfficeDocument : CaptureDocument
    {
        /// <summary>
        /// Names of five built-in document properties, the same five that the Excel subclass reads.
        /// </summary>
        protected string[] properties = new string[] {"Title","Subject", "Author", "Creation Date","Last Save Time"};
        /// <summary>
        /// CaptureExcelDocument.SaveAppFile checks this value: COPY_AND_MOVE_TO_PROJECT makes it
        /// convert the original workbook rather than the copy.
        /// </summary>
        private UIControls.SaveType copyType;
        
        public UIControls.SaveType CopyType
        {
            get { return copyType; }
            set { copyType = value; }
        }
      

        public override void SaveAppFile()
        {
            // Overwrites any file with the same name in the target folder; SourceFile, SavePath
            // and SaveFile must all be set beforehand.
            File.Copy(this.SourceFile, this.SavePath + this.SaveFile, true);
        }

        public override void SaveDragDrop()
        {
            Console.WriteLine(this._dragdropText);
            // Signals cancellation through the shared progressBar property, so no file is produced
            // for dropped Office content.
            Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
        }

        /// <summary>
        /// Like the base SaveDocument, but it also handles email files, names the copy itself and
        /// returns only the file name instead of the full path.
        /// </summary>
        public override String SaveDocument()
        {
            
            switch (_captureType)
            {
                case Utilities.Global.Global.SaveTypes.SAVE_OFFICE_DOCUMENT:
                case Utilities.Global.Global.SaveTypes.SAVE_EMAIL_FILE:
                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_EMAIL_FILE:
                    // Outside SAVE_FOLDER mode the copy takes a hash-based name but keeps the
                    // source extension; for example, SourceFile "C:\d\r.xlsx" becomes
                    // "<hash>.xlsx".
                    this.SaveFile = SaveMode == Utilities.Global.Global.SaveMode.SAVE_FOLDER ? SaveFile : DateTime.Now.GetHashCode() + Path.GetExtension(this.SourceFile);
                    
                    this.SaveAppFile();
                    break;
                case Utilities.Global.Global.SaveTypes.SAVE_DRAGDROP_CITATION:
                    this.DragdropType = "text";
                    this.SaveDragDropCiation();
                    break;
                case Utilities.Global.Global.SaveTypes.CLIPBOARD_CITATION:
                    this.SaveClipboardCiation();
                    break;
            }

            this._title = this.Title;
            Application.Current.Properties["SAVED_PAGE"] = SavePath + SaveFile;
            this._link = this.SavePath + SaveFile;
            // The source field is overwritten with the document's author, so any earlier Source
            // value is lost after saving.
            this._source = this.Author;

            return SaveFile;
        }
       
    }
    /// <summary>
    /// Capture of the workbook currently active in a running Excel instance, converted to HTML when
    /// saved. Construction already needs Excel to be running, because it reads the active workbook.
    /// </summary>
    public class CaptureExcelDocument : CaptureMSOfficeDocument
    {
        /// <summary>
        /// Set by SaveAppFile to the running Excel instance obtained through COM.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application appExcel;
    
        public CaptureExcelDocument(Int32 handle)
        {
            this._windowHandle = handle;
            this.ExtractDocInfo();

            // At this point SaveFile holds the workbook's full name, and SavePath is whatever it
            // was before (null on a fresh object, which concatenates as empty). SavePath therefore
            // holds the workbook path until SetSaveToProject replaces it.
            this.SavePath = this.SavePath + this.SaveFile;
        }
      
        /// <summary>
        /// Opens the given workbook in a new Excel instance, saves it as HTML beside the original
        /// under the name file + ".htm" (for example, "C:\a\b.xls" gives "C:\a\b.xls.htm"), and
        /// returns five built-in properties through the ref parameters. A ref argument is left as
        /// passed in when its property cannot be read. The finally block saves the active workbook
        /// and quits the instance even after a failure.
        /// </summary>
        public static void SaveAsHtml(String file, ref String title, ref String subject, ref String author, ref String createDate, ref String lastSaveTime)
        {
           
            String srcFile = file;
            Object missing = System.Reflection.Missing.Value;
            Object destFile = file + ".htm";
            Object readOnly = false;
            Object saveChanges = false;

            Microsoft.Office.Interop.Excel.Application appExcel;
            appExcel = new Microsoft.Office.Interop.Excel.ApplicationClass();

            try
            {
                Microsoft.Office.Interop.Excel._Workbook theWorkbook = appExcel.Workbooks.Open(srcFile, missing, readOnly, missing, missing, missing, missing, missing, missing, saveChanges, missing, missing, missing, missing, missing);

                theWorkbook.SaveAs(destFile, Microsoft.Office.Interop.Excel.XlFileFormat.xlHtml, missing, missing, missing, missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing, missing, missing);
                Object o = appExcel.ActiveWorkbook.BuiltinDocumentProperties;
            
                
                Type t = o.GetType();
                foreach (String s in new String[] { "Title", "Subject", "Author", "Creation Date", "Last Save Time" })
                {

                    try
                    {
                        // BuiltinDocumentProperties is reached through late binding here, so the
                        // Item indexer and Value are called by name with InvokeMember. A property
                        // whose read throws is skipped by the empty catch, and the remaining names
                        // are still processed.
                        Object prop = t.InvokeMember("Item", BindingFlags.Default | BindingFlags.GetProperty, null, o, new object[] { s });
                        Type get = prop.GetType();
                        String value = get.InvokeMember("Value", BindingFlags.GetProperty, null, prop, null).ToString();

                        if(s == "Title")
                        {
                            title = value;
                        }
                        else if(s == "Subject")
                        {
                            subject = value;
                        }
                        else if(s == "Author")
                        {
                            author = value;
                        }
                        else if(s == "Creation Date")
                        {
                            createDate = value;
                        }
                        else if(s == "Last Save Time")
                        {
                            lastSaveTime = value;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception err)
            {
                Utilities.Global.Global.Logger.Error("Error error logging", err);
            }
            
            finally
            {
                appExcel.ActiveWorkbook.Save();
                appExcel.Quit();
            }
        }
               
        /// <summary>
        /// Copies the active workbook of the running Excel into SavePath + SaveFile, then has a
        /// second Excel instance save an HTML version named with ".htm" appended. For example,
        /// "C:\P\Document\" and "r.xlsx" give the copy "C:\P\Document\r.xlsx" and
        /// "C:\P\Document\r.xlsx.htm". A failure during the copy marks the operation cancelled and
        /// is rethrown; a failure during the HTML conversion is only logged.
        /// </summary>
        public override void SaveAppFile()
        {
            try
            {
                Object destFile = this.SavePath + this.SaveFile + ".htm";
                Object missing = System.Reflection.Missing.Value;

                // GetActiveObject attaches to an Excel instance that is already running and throws
                // if none is registered; the outer catch turns that into the cancellation flag and
                // rethrows.
                this.appExcel = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");

                if (appExcel != null)
                {
                    String srcFile = appExcel.ActiveWorkbook.FullName;
                    // Only full names beginning with "http:" are downloaded through
                    // FileDownloader; every other name is copied as a local path.
                    if (srcFile.StartsWith("http:"))
                    {
                        FileDownloader f = new FileDownloader();
                        f.Download(srcFile, this.SavePath + this.SaveFile);
                    }
                    else
                    {
                        try
                        {
                            File.Copy(srcFile, this.SavePath + this.SaveFile, true);
                        }
                        catch (Exception err)
                        {
                            Utilities.Global.Global.Logger.Error("Error error logging", err);
                            // Rethrown so that the outer handler also sets the cancellation flag;
                            // the error is therefore logged twice.
                            throw;
                        }
                    }

                    String newSrcFile = this.SavePath + this.SaveFile;

                    // With COPY_AND_MOVE_TO_PROJECT the HTML is produced from the original
                    // workbook location instead of the project copy.
                    if (this.CopyType == UIControls.SaveType.COPY_AND_MOVE_TO_PROJECT)
                    {
                        newSrcFile = srcFile;
                    }
                    // A separate Excel instance does the conversion, so the workbook the user has
                    // open in the running instance is left as it is.
                    Microsoft.Office.Interop.Excel.Application appExcel1 = new Microsoft.Office.Interop.Excel.ApplicationClass();
                    try
                    {
                        Microsoft.Office.Interop.Excel._Workbook theWorkbook1 = appExcel1.Workbooks.Open(newSrcFile, missing, false, missing, missing, missing, missing, missing, missing, false, missing, missing, missing, missing, missing);
                        theWorkbook1.SaveAs(destFile, Microsoft.Office.Interop.Excel.XlFileFormat.xlHtml, missing, missing, missing, missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing, missing, missing);
                    }
                    catch (Exception err)
                    {
                        Utilities.Global.Global.Logger.Error("Error error logging", err);
                    }
                    finally
                    {
                        // Quits the conversion instance whether or not SaveAs succeeded.
                        appExcel1.Quit();
                    }

                }
            }
            catch (Exception err)
            {
                // Tells whatever watches the shared progressBar property that the save was
                // cancelled, before the exception reaches the caller.
                Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                
                Utilities.Global.Global.Logger.Error("Error error logging", err);
                throw;
            }
        }

    
            
        public override void SaveDragDrop()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Reads the running Excel's active workbook: its full name becomes both SaveFile and
        /// SourceFile, and its built-in properties fill Title, Subject, Author, CreateDate and
        /// LastSaveTime. Any property whose read fails keeps its previous value, except Title,
        /// which falls back to the file name without extension; for example, "C:\d\report.xlsx"
        /// gives "report".
        /// </summary>
        public void ExtractDocInfo()
        {
            Microsoft.Office.Interop.Excel.Application appExcel;
            appExcel = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");

            this.SaveFile = (((Microsoft.Office.Interop.Excel._Workbook)(appExcel.ActiveWorkbook)).FullName);
            this.SourceFile = ((Microsoft.Office.Interop.Excel._Workbook)(appExcel.ActiveWorkbook)).FullName;

            Object o = ((Microsoft.Office.Interop.Excel._Workbook)(appExcel.ActiveWorkbook)).BuiltinDocumentProperties; 
            
            Type t = o.GetType();
               
                
            foreach (String s in new String[] { "Title", "Subject", "Author", "Creation Date", "Last Save Time" })
            {

                try
                {
                    Object prop = t.InvokeMember("Item", BindingFlags.Default | BindingFlags.GetProperty, null, o, new object[] { s });
                    Type get = prop.GetType();
                    String value = get.InvokeMember("Value", BindingFlags.GetProperty, null, prop, null).ToString();

                    if (s == "Title")
                    {
                        Title = value;
                    }
                    else if (s == "Subject")
                    {
                        Subject = value;
                    }
                    else if (s == "Author")
                    {
                        Author = value;
                    }
                    else if (s == "Creation Date")
                    {
                        CreateDate = value;
                    }
                    else if (s == "Last Save Time")
                    {
                        LastSaveTime = value;
                    }
                }
                catch (Exception)
                {
                    if (s == "Title")
                    {
                        Title =  Path.GetFileNameWithoutExtension(SaveFile);
                    }
                }
            }
        }
    }
      
}
