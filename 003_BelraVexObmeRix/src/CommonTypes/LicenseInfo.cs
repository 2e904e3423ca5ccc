/*
 * The registration state read from EVBENOR-Studio.lic in the user's EVBENOR-Studio data folder
 * (UTF-16 text, user name on the first line and serial number on the second, as
 * ApplicationSettings.GenerateLicFile writes it). Without a licence the program runs as the demo
 * (trial) the code allows. A serial number cannot be verified by this code, so an entered licence
 * is reported as Invalid and is never taken as Valid; Timeout (an expired licence, with its
 * expiry in date) is refused by the callers.
 */
using System;
using System.IO;
using System.Text;

namespace BelraVex.ObmeRix.CommonTypes
{
    public class LicenseInfo
    {
        public enum RegistrationStates
        {
            Demo,
            Valid,
            Invalid,
            Timeout
        }

        public const string LicenseFileName = "EVBENOR-Studio.lic";

        private RegistrationStates _registrationState = RegistrationStates.Demo;

        /// <summary>Raised after every Reload with the state it found.</summary>
        public event EventHandler<LicenseReloadedEventArgs> LicenseReloaded;

        public RegistrationStates RegistrationState
        {
            get { return _registrationState; }
        }

        /// <summary>
        /// Expiry of the licence in seconds since 1970-01-01 (time_t) as text; empty while no
        /// verified licence gives one.
        /// </summary>
        public string date = string.Empty;

        /// <summary>
        /// Reads the licence file again and raises LicenseReloaded.
        /// </summary>
        public void Reload()
        {
            string licenseFile = Path.Combine(EnvironmentUtils.GetCurrentUserEVBENORDataFolder(), LicenseFileName);
            string userName = null;
            string serialNumber = null;

            if (File.Exists(licenseFile))
            {
                using (StreamReader reader = new StreamReader(new FileStream(licenseFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Unicode))
                {
                    userName = reader.ReadLine();
                    serialNumber = reader.ReadLine();
                }
            }

            date = string.Empty;
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(serialNumber))
                _registrationState = RegistrationStates.Demo;
            else
                _registrationState = RegistrationStates.Invalid;

            EventHandler<LicenseReloadedEventArgs> handler = LicenseReloaded;
            if (handler != null)
                handler(this, new LicenseReloadedEventArgs(_registrationState));
        }
    }
}
