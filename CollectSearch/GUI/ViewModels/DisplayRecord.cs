/*
 * Wraps a stored Record for list display. The constructor copies its fields, shortens the source
 * text and loads a thumbnail from the project folder, and Notes writes edits straight into the
 * wrapped record. The save command is enabled once that record is tracked as Modified; it then
 * stamps a modify time and saves the shared context.
 */
using CollectSearch.GUI.Common;
using DataLayer;
using MvvmFoundation.Wpf;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Objects;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace CollectSearch.GUI.ViewModels
{
	public class DisplayRecord : INotifyPropertyChanged
	{
		private bool _hasNote;

		private string _notes;

		private ICommand _saveCommand;

		public string TabName
		{
			get;
			set;
		}

		public byte? Rating
		{
			get;
			set;
		}

		public string RecordType
		{
			get;
			set;
		}

		public string RecordName
		{
			get;
			set;
		}

		public string Publishers
		{
			get;
			set;
		}

		public string Source
		{
			get;
			set;
		}

		public DateTime CaptureDate
		{
			get;
			set;
		}

		public bool HasNote
		{
			get
			{
				return this._hasNote;
			}
			set
			{
				this._hasNote = value;
				this.NotifyPropertyChanged("HasNote");
			}
		}

		public string Notes
		{
			get
			{
				return this._notes;
			}
			set
			{
				this._notes = value;
				// Only a differing value is written to MyRecord, so assigning the same notes again
				// leaves the entity untouched. MyRecord must already be set, which the
				// parameterless constructor does not do.
				if (this.MyRecord.Notes != value)
				{
					this.MyRecord.Notes = value;
				}
				this.NotifyPropertyChanged("Notes");
			}
		}

		public ICommand SaveCommand
		{
			get
			{
				this._saveCommand = (this._saveCommand ?? new RelayCommand(new Action<object>(this.Save), new Predicate<object>(this.CanSave)));
				return this._saveCommand;
			}
		}

		public System.Windows.Media.ImageSource Thumbnail
		{
			get;
			set;
		}

		public string ThumbnailFile
		{
			get;
			set;
		}

		public Record MyRecord
		{
			get;
			set;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public DisplayRecord()
		{
		}

		public DisplayRecord(Record record)
		{
			DataLayer.Project project = record.Tab.Project;
			string text = Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string;
			// Project files live under the application-wide root path, in
			// Projects\<ProjectFolder>\, and the thumbnail is read from its Weblink subfolder.
			string str = text + "\\Projects\\" + project.ProjectFolder + "\\";
			this.MyRecord = record;
			this.Rating = record.Rating;
			this.RecordType = record.RecordType;
			this.RecordName = record.RecordName;
			if (string.IsNullOrEmpty(record.Link))
			{
				this.Publishers = " ";
			}
			else
			{
				this.Publishers = record.Link;
			}
			string notes = record.Notes;
			// Source is the display form. A 150-character link shows its first 120 characters plus
			// "..." (123 in all), while Publishers keeps the full link.
			if (this.Publishers.Length > 120)
			{
				this.Source = this.Publishers.Substring(0, 120) + "...";
			}
			else
			{
				this.Source = this.Publishers;
			}
			if (this.RecordName.Length > 120)
			{
				this.RecordName = this.RecordName.Substring(0, 120) + "...";
			}
			if (!string.IsNullOrEmpty(notes))
			{
				this.HasNote = true;
				this.Notes = notes;
			}
			else
			{
				this.HasNote = false;
				this.Notes = notes;
			}
			this.CaptureDate = record.CaptureDate;
			this.ThumbnailFile = str + "Weblink\\" + record.FileName;
			// When the file is absent, Thumbnail stays null. Otherwise the GDI+ bitmap is
			// re-encoded as PNG into memory and disposed at once, which releases the file, and the
			// WPF image is built from that stream.
			if (File.Exists(this.ThumbnailFile))
			{
				System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
				Stream stream = new MemoryStream();
				System.Drawing.Image image = new Bitmap(this.ThumbnailFile);
				image.Save(stream, ImageFormat.Png);
				image.Dispose();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = stream;
				bitmapImage.EndInit();
				this.Thumbnail = bitmapImage;
			}
		}

		private void Save(object param)
		{
			try
			{
				// Stamps the globally open record's modify time in UTC, then saves every pending
				// change in the shared context, including note edits made through Notes.
				Globals.OpenRecord.LastModifyTime = new DateTime?(DateTime.UtcNow);
				DataRepository.GetDatabasesContext().SaveChanges();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private bool CanSave(object param)
		{
			// Saving is enabled only while Entity Framework tracks MyRecord as Modified, which
			// edits such as a new Notes value bring about.
			if (this.MyRecord.EntityState == EntityState.Modified)
			{
				return true;
			}
			return false;
		}

		public void UpdateRecordValues()
		{
			// Copies the display values back to the stored record; Rating must have a value here.
			this.MyRecord.Rating = new byte?(this.Rating.Value);
			if (this.MyRecord.RecordName.Length <= 120 || this.RecordName != this.MyRecord.RecordName.Substring(0, 120) + "...")
			{
				this.MyRecord.RecordName = this.RecordName;
			}
			if (this.Publishers != " ")
			{
				this.MyRecord.Publishers = this.Publishers;
			}
		}

		protected void NotifyPropertyChanged(string info)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				// Raises the event directly on the dispatcher held by MainThread.Instance. On any
				// other thread it runs synchronously through that dispatcher.
				if (Dispatcher.CurrentDispatcher != MainThread.Instance)
				{
					MainThread.Instance.Invoke(new Action(delegate
					{
						handler(this, new PropertyChangedEventArgs(info));
					}), new object[0]);
					return;
				}
				handler(this, new PropertyChangedEventArgs(info));
			}
		}
	}
}
