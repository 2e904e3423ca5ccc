/*
 * Stand-in for the WCF server types of .NET Framework's System.ServiceModel (ServiceHost, NetNamedPipeBinding,
 * ServiceBehaviorAttribute, InstanceContextMode), which no package serves for .NET 10. It lets the C# analyzer's
 * pipe mode (005 AnalyzerHost.cs) compile in the net10.0 build. No named-pipe service can be hosted here:
 * Open refuses, saying that pipe mode needs the net48 build. The client-side types come from System.ServiceModel.Primitives.
 */
namespace System.ServiceModel
{
    public class ServiceHost : IDisposable
    {
        private readonly Type _serviceType;
        private readonly Uri _baseAddress;

        public event EventHandler Faulted;

        public ServiceHost(Type serviceType, params Uri[] baseAddresses)
        {
            _serviceType = serviceType;
            _baseAddress = baseAddresses.Length > 0 ? baseAddresses[0] : null;
        }

        public void AddServiceEndpoint(Type implementedContract, NetNamedPipeBinding binding, string address)
        {
        }

        public void Open()
        {
            throw new PlatformNotSupportedException($"Pipe mode ({_baseAddress}, service {_serviceType.Name}) needs the net48 build of EVBENOR-Studio_Cs: WCF server hosting is not available on .NET {Environment.Version}.");
        }

        public void Close()
        {
        }

        public void Dispose()
        {
            Close();
        }
    }
}
