// Stands in for Visual Studio: the COM objects of its services and of its automation model (DTE).
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace DevEnv
{
    /// <summary>
    /// Visual Studio hands the package COM objects that live on its UI thread: a call from another thread is carried
    /// over to that thread. Here each such object is a plain class of this program behind the interface the package
    /// asks for; it answers the interface's members it declares (methods by name, properties, fields read as
    /// properties, events) and no others.
    /// </summary>
    public class StandIn : DispatchProxy
    {
        private object target;

        public static T For<T>(object target)
        {
            T proxy = Create<T, StandIn>();
            ((StandIn)(object)proxy).target = target;
            return proxy;
        }

        /// <summary>The plain object behind a stand-in (or the object itself).</summary>
        public static object TargetOf(object proxy)
        {
            StandIn standIn = proxy as StandIn;
            return standIn != null ? standIn.target : proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            MainForm window = Program.Window;
            if (window == null || !window.IsHandleCreated || !window.InvokeRequired)
                return Call(method, args);
            try
            {
                return window.Invoke(new Func<object>(() => Call(method, args)));
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private object Call(MethodInfo method, object[] args)
        {
            Type type = target.GetType();
            string name = method.Name;
            string member = name.Substring(name.IndexOf('_') + 1);
            try
            {
                if (name.StartsWith("get_") && args.Length == 0 && type.GetProperty(member) != null)
                    return type.GetProperty(member).GetValue(target);
                if (name.StartsWith("get_") && args.Length == 0 && type.GetField(member) != null)
                    return type.GetField(member).GetValue(target);
                if (name.StartsWith("set_") && args.Length == 1 && type.GetProperty(member) != null)
                {
                    type.GetProperty(member).SetValue(target, args[0]);
                    return null;
                }
                if (name.StartsWith("add_") && type.GetEvent(member) != null)
                {
                    type.GetEvent(member).AddEventHandler(target, (Delegate)args[0]);
                    return null;
                }
                if (name.StartsWith("remove_") && type.GetEvent(member) != null)
                {
                    type.GetEvent(member).RemoveEventHandler(target, (Delegate)args[0]);
                    return null;
                }
                foreach (MethodInfo answer in type.GetMethods())
                    if (answer.Name == name && answer.GetParameters().Length == args.Length)
                        return answer.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            throw new NotImplementedException(method.DeclaringType.FullName + "." + name + " is not stood in for");
        }
    }
}
