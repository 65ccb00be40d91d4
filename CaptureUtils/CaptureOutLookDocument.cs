/*
 * Captures Outlook mail items into the save folder as a .msg file plus an HTML copy, and records
 * the sender, subject, received time and recipients in inherited document fields. For
 * FileCaptureAddSr, the dragged message bytes in DropStream are written to disk and reopened
 * through a new Outlook application object. For FullWebpage, the single item selected in the
 * running Outlook is saved along with its attachments. Both paths build file names from SavePath
 * and SaveFile and then replace SaveFile with the .msg file name.
 */
using System.Runtime.InteropServices;
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace CaptureUtils
{
	public class CaptureOutLookDocument : CaptureMSOfficeDocument
	{
        /// <summary>
        /// Set only when at least one attachment file has been written.
        /// </summary>
        private bool hasAttachment = false;
        public bool HasAttachment
        {
            get
            {
                return hasAttachment;
            }
            set
            {
                this.hasAttachment = value;
            }
        }
		public CaptureOutLookDocument(int handle)
		{
			_windowHandle = handle;
		}

        #region methods
        /// <summary>
        /// File names follow a fixed pattern: SaveFile 123 gives 123.msg and 123.msg.htm in
        /// SavePath.
        /// </summary>
        public override void SaveAppFile()
        {
            string filename;
            filename = SavePath + SaveFile + ".msg";
            string extranfilename;
            extranfilename = filename + ".htm";
            if(CaptureType == Utilities.Global.Global.SaveTypes.FileCaptureAddSr)
            {
                System.IO.MemoryStream dragStream = DropStream;
                // Without a dragged stream, nothing is written and SaveFile is left unchanged.
                if (dragStream == null)
                    return;
                OutlookStorage.Message oMsg = new OutlookStorage.Message(dragStream);
                // The dragged stream's bytes are written unchanged to the .msg path.
                System.IO.FileStream oFileStream = System.IO.File.Create(filename);
                dragStream.WriteTo(oFileStream);
                oFileStream.Close();
                SaveFile = System.IO.Path.GetFileName(filename);

                try
                {
                    // A new Outlook application object opens the written file as a shared item,
                    // saves an HTML copy next to it and fills the mail fields; any failure is
                    // swallowed and leaves only the .msg file.
                    Microsoft.Office.Interop.Outlook.Application appOutLook = new Microsoft.Office.Interop.Outlook.Application();
                    Microsoft.Office.Interop.Outlook.NameSpace nspace = appOutLook.GetNamespace("MAPI");
                    
                    Microsoft.Office.Interop.Outlook.MailItem item = (MailItem)nspace.OpenSharedItem(filename);
                    item.SaveAs(extranfilename, Microsoft.Office.Interop.Outlook.OlSaveAsType.olHTML);
                    ExtractEmailInfo((MailItem)item);
                }
                catch
                {
                }
            }
            else if (CaptureType == Utilities.Global.Global.SaveTypes.FullWebpage)
            {
                try
                {

                    // Attaches to the running Outlook instance; if none is found, the exception is
                    // logged by the outer catch.
                    Microsoft.Office.Interop.Outlook.Application appOutLook = (Microsoft.Office.Interop.Outlook.Application)System.Runtime.InteropServices.Marshal.GetActiveObject
                                      ("Outlook.Application");


                    Microsoft.Office.Interop.Outlook.Selection selections = (Microsoft.Office.Interop.Outlook.Selection)appOutLook.ActiveExplorer().Selection;
                    // With more than one selected item, only a message is shown and nothing is
                    // saved, yet SaveFile is still set further down.
                    if(selections.Count > 1)
                    {
                        UIControls.MessageWindow.ShowMessage("CollectSearch", CaptureUtils.LocalResources.CaptureUtilRes.SelectOneMailMsg);
                    }
                    else
                    {
                        // ExtractDocInfo repeats the selection check and fills the document
                        // fields; the Selection collection is indexed from 1.
                        ExtractDocInfo();

                        if (selections[1] is Microsoft.Office.Interop.Outlook.MailItem)
                        {
                            try
                            {
                                Microsoft.Office.Interop.Outlook._MailItem selectedMailItem = (Microsoft.Office.Interop.Outlook._MailItem)selections[1];
                                Microsoft.Office.Interop.Outlook.Attachments atts = selectedMailItem.Attachments;
                                selectedMailItem.SaveAs(filename, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSG);
                                selectedMailItem.SaveAs(extranfilename, Microsoft.Office.Interop.Outlook.OlSaveAsType.olHTML);

                                foreach (Microsoft.Office.Interop.Outlook.Attachment att in atts)
                                {

                                    try
                                    {
                                        int iIndexProbe;
                                        string sTemPath;
                                        //http://stackoverflow.com/questions/3599611/is-there-a-c-sharp-equivalent-to-strrchr
                                        iIndexProbe = filename.LastIndexOf("\\");
                                        sTemPath = filename.Substring(0, iIndexProbe + 1);



                                        // GetFileName drops any directory part of the display
                                        // name, and empty, . and .. names are skipped, so each
                                        // attachment file lands directly in that folder.
                                        string attName = System.IO.Path.GetFileName(att.DisplayName);
                                        if (string.IsNullOrEmpty(attName) || attName == "." || attName == "..")
                                            continue;

                                        att.SaveAsFile(sTemPath + attName);
                                        this.HasAttachment = true;
                                        }
                                        catch (System.Exception atte)
                                        {
                                            // A failure on one attachment is logged and the loop
                                            // moves on to the next.
                                            Utilities.Global.Global.Logger.Error("Error saving attachment", atte);
                                        }
                                }



                            }
                            catch (System.Exception err)
                            {
                                throw;
                            }
                        }
                    }

                    appOutLook = null;
                    SaveFile = System.IO.Path.GetFileName(filename);
                }

                catch (System.Exception ex)
                {
                    Utilities.Global.Global.Logger.Error("Error error logging", ex);
                }
            }
        }

        /// <summary>
        /// Dropped text is only echoed to the console, and the progress key is set to
        /// OPERATION_CANCELED.
        /// </summary>
        public override void SaveDragDrop()
        {
            System.Console.WriteLine(_dragdropText);
            System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
        }

        /// <summary>
        /// Reads the active explorer's selection. A single mail item fills the fields, more than
        /// one shows a message, and errors from ExtractEmailInfo are ignored.
        /// </summary>
        public void ExtractDocInfo()
        {
            Microsoft.Office.Interop.Outlook.Application appOutLook = (Microsoft.Office.Interop.Outlook.Application)System.Runtime.InteropServices.Marshal.GetActiveObject("Outlook.Application");
            Microsoft.Office.Interop.Outlook.Selection selections = (Microsoft.Office.Interop.Outlook.Selection)appOutLook.ActiveExplorer().Selection;
            
            if (selections.Count > 1)
            {
                UIControls.MessageWindow.ShowMessage("CollectSearch", CaptureUtils.LocalResources.CaptureUtilRes.SelectOneMailMsg);
                return;
            }

            if (selections[1] is Microsoft.Office.Interop.Outlook.MailItem)
            {
                try
                {
                    ExtractEmailInfo((MailItem)selections[1]);
                }
                catch (System.Exception ex)
                {
                    //do nothing
                } 
            }
            appOutLook = null;
        }

        /// <summary>
        /// ReceivedTime is stored as text in the current culture's date format, and To is copied as
        /// the single string Outlook returns.
        /// </summary>
        public void ExtractEmailInfo(_MailItem item)
        {
            Author = item.SenderName;
            Title = item.Subject;
            DateTime datetime = item.ReceivedTime;
            CreateDate = datetime.ToString();
            Receivers = item.To;
        }
        #endregion
	}
}
