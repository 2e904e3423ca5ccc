/*
 * Event data for a license reload, carrying the new registration state, set once when constructed
 * and read-only afterwards.
 */
using System;

namespace BelraVex.ObmeRix.CommonTypes
{
    public class LicenseReloadedEventArgs : EventArgs
    {
        public LicenseInfo.RegistrationStates NewRegistrationState { get; private set; }

        public LicenseReloadedEventArgs(LicenseInfo.RegistrationStates newRegistrationState)
        {
            NewRegistrationState = newRegistrationState;
        }
    }
}
