/*
 * Builds an object for any interface from RealProxy's transparent proxy, so tests need no
 * hand-written class per interface. Each call arrives at Invoke as a method-call message, is
 * answered in a fixed order of checks, and returns through a ReturnMessage.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace RallaLia.Tests.FlowsCore
{
    /// <summary>
    /// An object behind any interface: properties keep what is set, other members answer through
    /// the given function (by member name), or with the return type's default.
    /// </summary>
    internal sealed class Fake<T> : RealProxy where T : class
    {
        /// <summary>
        /// Holds values written through setters, keyed by property name without the accessor
        /// prefix, so a stored value wins over the answer function on later reads.
        /// </summary>
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private readonly Func<string, object[], object> m_Answer;

        private Fake(Func<string, object[], object> answer) : base(typeof(T))
        {
            m_Answer = answer;
        }

        public static T Create(Func<string, object[], object> answer = null)
        {
            return (T)new Fake<T>(answer).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            string name = call.MethodName;
            object result = null;
            // Only one-argument setters are stored, so a setter that takes more arguments, such as
            // an indexer's, falls through to the answer function.
            if (name.StartsWith("set_") && call.ArgCount == 1)
                m_Values[name.Substring(4)] = call.Args[0];
            else if (name.StartsWith("get_") && m_Values.ContainsKey(name.Substring(4)))
                result = m_Values[name.Substring(4)];
            else if (name == "Equals" && call.ArgCount == 1 && call.MethodBase.DeclaringType == typeof(object))
                result = ReferenceEquals(call.Args[0], GetTransparentProxy());
            else if (name == "GetHashCode")
                result = RuntimeHelpers.GetHashCode(this);
            else if (m_Answer != null)
                result = m_Answer(name, call.Args);
            Type returnType = ((MethodInfo)call.MethodBase).ReturnType;
            // A null answer to a value-type return becomes that type's default, for example 0.0
            // for a double getter or false for a bool, so callers never unbox null.
            if (result == null && returnType.IsValueType && returnType != typeof(void))
                result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
