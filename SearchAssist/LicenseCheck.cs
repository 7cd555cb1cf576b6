/*
 * Wraps a SeriousBit.Licensing SerialsManager for product key checks and a 30-day TimeBomb keyed
 * to the assembly's GuidAttribute for trial counting.
 */
using System;
using System.Reflection;
using SeriousBit.Licensing;

namespace SearchAssist
{
    internal class LicenseCheck
    {
        SerialsManager m_LicManager = null;

        public LicenseCheck()
        {
            m_LicManager = new SerialsManager("Example Licensee", "YOUR-LICENSE-PASSWORD");
            m_LicManager.PublicKey = "YOUR-PUBLIC-KEY";
        }

        public bool CheckProductKey(string ProductKey)
        {
            bool Ret = false;

            if (m_LicManager.IsValid(ProductKey))
                Ret = false;
            else
                Ret = true;

            return Ret;
        }

        /// <summary>
        /// Returns 0 when the executing assembly carries no GuidAttribute; otherwise the TimeBomb
        /// for that Guid reports the remaining days of a 30-day period.
        /// </summary>
        public int GetTrialDaysLeft()
        {
            int Ret = 0;
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            object[] attributes = myAssembly.GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), true);

            if (attributes.Length > 0)
            {
                System.Runtime.InteropServices.GuidAttribute attribute = attributes[0] as System.Runtime.InteropServices.GuidAttribute;
                Guid id = new Guid(attribute.Value);

                TimeBomb timeBomb = new TimeBomb(30, id);

                // On the first call the start date is set to today and written with Update, so
                // later calls count from that day.
                if (!timeBomb.IsStarted)
                {
                    timeBomb.StartDate = System.DateTime.Today;
                    timeBomb.Update();
                }

                Ret = timeBomb.DaysLeft;
            }

            return Ret;
        }
    }
}
