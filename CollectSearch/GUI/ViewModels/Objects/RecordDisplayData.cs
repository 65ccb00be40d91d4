/*
 * Holds display copies of a stored Record's name, publishers, rating, capture date and type, taken
 * once in the constructor and never written back. Only RecordName and Publishers raise change
 * notifications, which go through the main dispatcher when raised from another thread.
 */
using DataLayer;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace CollectSearch.GUI.ViewModels.Objects
{
	public class RecordDisplayData : INotifyPropertyChanged
	{
		private string _recordName;

		private string _publishers;

		public Record MyRecord
		{
			get;
			set;
		}

		public byte? Rating
		{
			get;
			set;
		}

		public DateTime CaptureDate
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
			get
			{
				return this._recordName;
			}
			set
			{
				// Empty and null both store null, so a missing name has a single value; Publishers
				// follows the same rule.
				if (string.IsNullOrEmpty(value))
				{
					this._recordName = null;
				}
				else
				{
					this._recordName = value;
				}
				this.NotifyPropertyChanged("RecordName");
			}
		}

		public string Publishers
		{
			get
			{
				return this._publishers;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					this._publishers = null;
				}
				else
				{
					this._publishers = value;
				}
				this.NotifyPropertyChanged("Publishers");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public RecordDisplayData(Record record)
		{
			this.MyRecord = record;
			this.RecordName = record.RecordName;
			this.Publishers = record.Publishers;
			this.Rating = record.Rating;
			this.CaptureDate = record.CaptureDate;
			this.RecordType = record.RecordType;
		}

		protected void NotifyPropertyChanged(string info)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				if (Dispatcher.CurrentDispatcher != MainThread.Instance)
				{
					// Unlike DisplayRecord, a notification from another thread is queued with
					// BeginInvoke, so the setter returns before the handlers run.
					MainThread.Instance.BeginInvoke(new Action(delegate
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
