// Stands in for Visual Studio: an engine object of the stand-in as the package sees it, implementing the VC
// project engine interfaces the project declares itself (ObmeRix.dll). Each call goes to the member of the
// same name of the stand-in's object; what that returns is presented in turn (VCInterop.Present). A member
// the stand-in's object lacks throws NotImplementedException.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace DevEnv
{
    public class VCProxy : DispatchProxy
    {
        public object Model;

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            MethodInfo method = Model.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == targetMethod.Name && m.GetParameters().Length == args.Length);
            if (method == null)
                throw new NotImplementedException(Model.GetType().Name + " has no " + targetMethod.Name);
            object result;
            try
            {
                result = method.Invoke(Model, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (targetMethod.ReturnType.IsEnum)
                return Enum.ToObject(targetMethod.ReturnType, result);
            IEnumerator enumerator = result as IEnumerator;
            if (enumerator != null)
            {
                ArrayList presented = new ArrayList();
                while (enumerator.MoveNext())
                    presented.Add(VCInterop.Present(enumerator.Current));
                return presented.GetEnumerator();
            }
            return VCInterop.Present(result);
        }
    }
}
