// Stand-in for SoftwareLocker (the licence and trial component). It never registers and makes no key: CheckRegister
// is always false and Password equals no key that can be typed, so every licence gate of the program stays in force.
// The trial runs trialDays from the creation of the hide file.
using System;
using System.IO;

namespace SoftwareLocker
{
    public class TrialMaker
    {
        private readonly string _hideFilePath;
        private readonly int _trialDays;

        public TrialMaker(string appName, string regFilePath, string hideFilePath, string text, int trialDays, int runs, string baseString)
        {
            _hideFilePath = hideFilePath;
            _trialDays = trialDays;
        }

        public TrialMaker(string appName, string regFilePath, string hideFilePath, string text, int trialDays, int runs, string baseString, string identifier)
            : this(appName, regFilePath, hideFilePath, text, trialDays, runs, baseString)
        {
        }

        public byte[] TripleDESKey { get; set; }

        /// <summary>The activation window removes every '-' from the typed key, so no typed key equals this.</summary>
        public string Password
        {
            get { return "-"; }
        }

        public bool CheckRegister()
        {
            return false;
        }

        /// <summary>Writes nothing: no registration is ever made.</summary>
        public void MakeRegFile()
        {
        }

        /// <summary>Marks the start of the trial by creating the hide file once.</summary>
        public void MakeHideFile()
        {
            if (!File.Exists(_hideFilePath))
            {
                File.WriteAllText(_hideFilePath, "");
            }
        }

        public int DaysToEnd()
        {
            if (!File.Exists(_hideFilePath))
            {
                return _trialDays;
            }
            return _trialDays - (int)(DateTime.Now - File.GetCreationTime(_hideFilePath)).TotalDays;
        }
    }
}
