// Stands in for Visual Studio: gives the stand-in's VC project engine objects to the package as the engine's
// interfaces. The package declares those interfaces itself (ObmeRix.dll, type-equivalent to the engine's by
// TypeIdentifier); Mono knows no type equivalence, so the objects must implement exactly the package's
// types, which the C# compiler hides as embedded interop types. Each object is therefore presented through a
// VCProxy made for the interfaces its PresentedAs attribute names (one interface joining them where it names
// several), the same proxy for the same object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace DevEnv
{
    public static class VCInterop
    {
        private static readonly Assembly package = typeof(BelraVex.ObmeRix.ObmeRix).Assembly;
        private static readonly Dictionary<Type, Type> interfaces = new Dictionary<Type, Type>();
        private static readonly ConditionalWeakTable<object, object> proxies = new ConditionalWeakTable<object, object>();
        private static ModuleBuilder module;

        public static object Present(object model)
        {
            if (model == null)
                return null;
            PresentedAsAttribute presentedAs = model.GetType().GetCustomAttribute<PresentedAsAttribute>();
            if (presentedAs == null)
                return model;
            lock (interfaces)
            {
                return proxies.GetValue(model, m =>
                {
                    MethodInfo create = typeof(DispatchProxy).GetMethod("Create").MakeGenericMethod(InterfaceOf(m.GetType(), presentedAs), typeof(VCProxy));
                    VCProxy proxy = (VCProxy)create.Invoke(null, null);
                    proxy.Model = m;
                    return proxy;
                });
            }
        }

        private static Type InterfaceOf(Type modelType, PresentedAsAttribute presentedAs)
        {
            Type presented;
            if (interfaces.TryGetValue(modelType, out presented))
                return presented;
            Type[] named = presentedAs.InterfaceNames
                .Select(n => package.GetType("Microsoft.VisualStudio.VCProjectEngine." + n, true)).ToArray();
            if (named.Length == 1)
            {
                presented = named[0];
            }
            else
            {
                if (module == null)
                    module = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("VCInteropInterfaces"), AssemblyBuilderAccess.Run)
                        .DefineDynamicModule("VCInteropInterfaces");
                presented = module.DefineType(modelType.Name + "Interfaces", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract, null, named)
                    .CreateType();
            }
            interfaces[modelType] = presented;
            return presented;
        }
    }
}
