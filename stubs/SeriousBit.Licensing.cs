// Stand-in for the SeriousBit.Licensing library, which no registry here serves. Only the members
// that LicenseCheck calls are here. SerialsManager accepts no key at all, so the licence check
// stays in force; TimeBomb keeps each trial's start date in a small file under the user's local
// application data.
using System;
using System.Globalization;
using System.IO;

namespace SeriousBit.Licensing
{
    public class SerialsManager
    {
        private string m_PublicKey = String.Empty;

        public SerialsManager(string licensee, string password)
        {
        }

        public string PublicKey
        {
            get { return m_PublicKey; }
            set { m_PublicKey = value; }
        }

        /// <summary>
        /// No serial is valid: the stand-in holds no key to check one against.
        /// </summary>
        public bool IsValid(string serial)
        {
            return false;
        }
    }

    public class TimeBomb
    {
        private const string DateFormat = "yyyy-MM-dd";

        private int m_Days;
        private string m_FileName;
        private DateTime m_StartDate;

        public TimeBomb(int days, Guid id)
        {
            m_Days = days;
            m_FileName = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                   "SeriousBit.Licensing"),
                                      id.ToString("D") + ".trial");
            m_StartDate = DateTime.Today;
            if (File.Exists(m_FileName))
            {
                m_StartDate = DateTime.ParseExact(File.ReadAllText(m_FileName).Trim(), DateFormat, CultureInfo.InvariantCulture);
            }
        }

        public bool IsStarted
        {
            get { return File.Exists(m_FileName); }
        }

        public DateTime StartDate
        {
            get { return m_StartDate; }
            set { m_StartDate = value.Date; }
        }

        /// <summary>
        /// Stores StartDate as the trial's start.
        /// </summary>
        public void Update()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_FileName));
            File.WriteAllText(m_FileName, m_StartDate.ToString(DateFormat, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The trial's days less the whole days since its start; 0 or less once it is over.
        /// </summary>
        public int DaysLeft
        {
            get { return m_Days - (int)(DateTime.Today - m_StartDate).TotalDays; }
        }
    }
}
