// Stand-in for .NET Framework WCF server types on net10.0 (no package serves them): see ServiceHost.cs.
namespace System.ServiceModel
{
    public enum InstanceContextMode
    {
        PerSession,
        PerCall,
        Single
    }
}
