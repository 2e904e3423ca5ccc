// Stands in for Visual Studio: its global service provider, through which the package reaches the shell's services.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace DevEnv
{
    /// <summary>The services the package and its windows ask for, by service GUID.</summary>
    public class ServiceProvider : IOleServiceProvider
    {
        private const int E_NOINTERFACE = unchecked((int)0x80004002);
        private readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();

        public void Add(Type serviceType, object service)
        {
            services[serviceType.GUID] = service;
        }

        public object Get(Type serviceType)
        {
            object service;
            services.TryGetValue(serviceType.GUID, out service);
            return service;
        }

        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            object service;
            if (!services.TryGetValue(guidService, out service))
            {
                ppvObject = IntPtr.Zero;
                return E_NOINTERFACE;
            }
            ppvObject = Marshal.GetIUnknownForObject(service);
            return 0;
        }
    }
}
