/*
 * Carries the registration state resulting from a license reload to event handlers; it is set once
 * in the constructor and read-only afterwards.
 */
using System;

namespace BelraVex.ObmeRix.CommonTypes
{
  public class LicenseReloadedEventArgs : EventArgs
  {
    public LicenseInfo.RegistrationStates NewRegistrationState {get; private set;}
    public LicenseReloadedEventArgs(LicenseInfo.RegistrationStates newRegistrationState)
    {
      NewRegistrationState = newRegistrationState;
    }
  }
}
