// Stand-in for .NET Framework WCF server types on net10.0 (no package serves them): see ServiceHost.cs.
namespace System.ServiceModel
{
    public class NetNamedPipeBinding
    {
        public long MaxReceivedMessageSize { get; set; } = 65536;
        public TimeSpan ReceiveTimeout { get; set; } = TimeSpan.FromMinutes(10);
        public TimeSpan SendTimeout { get; set; } = TimeSpan.FromMinutes(1);
    }
}
