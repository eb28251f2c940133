/*
 * Defines the design-by-contract checks: three static guard classes whose helpers all reduce to a
 * Check that throws the matching ContractException subclass when its condition is false. One catch
 * of ContractException therefore covers any failed precondition, invariant or postcondition. The
 * message argument becomes the exception message; in the null checks it names the value that was
 * tested. A trace attribute carrying a diagnostic level is defined alongside.
 */
using System;

namespace RallaLia.PKM.Diagnostics
{
    /// <summary>Thrown when a design-by-contract condition fails.</summary>
    [Serializable]
    public class ContractException : Exception
    {
        public ContractException(string message) : base(message) { }
    }

    [Serializable]
    public class PreconditionException : ContractException
    {
        public PreconditionException(string message) : base(message) { }
    }

    [Serializable]
    public class InvariantException : ContractException
    {
        public InvariantException(string message) : base(message) { }
    }

    [Serializable]
    public class PostconditionException : ContractException
    {
        public PostconditionException(string message) : base(message) { }
    }

    /// <summary>Conditions a caller must meet before a member runs.</summary>
    public static class Precondition
    {
        /// <summary>
        /// The single throwing point for preconditions; the helpers below only compute the
        /// condition they pass here.
        /// </summary>
        public static void Check(bool condition, string message)
        {
            if (!condition) throw new PreconditionException(message);
        }

        /// <summary>
        /// Argument and ArgumentRange behave exactly like Check; they differ only in what the call
        /// site says it tests.
        /// </summary>
        public static void Argument(bool condition, string message)
        {
            Check(condition, message);
        }

        public static void ArgumentRange(bool condition, string message)
        {
            Check(condition, message);
        }

        public static void ArgumentNotNull(object argument, string message)
        {
            Check(argument != null, message);
        }

        public static void ObjectNotNull(object value, string message)
        {
            Check(value != null, message);
        }

        /// <summary>
        /// Both null and an empty string fail.
        /// </summary>
        public static void ArgumentNotEmpty(string argument, string message)
        {
            Check(!string.IsNullOrEmpty(argument), message);
        }
    }

    /// <summary>Conditions that hold whenever an object is in use.</summary>
    public static class Invariant
    {
        public static void Check(bool condition, string message)
        {
            if (!condition) throw new InvariantException(message);
        }

        public static void ObjectNotNull(object value, string message)
        {
            Check(value != null, message);
        }
    }

    /// <summary>Conditions a member guarantees when it returns.</summary>
    public static class Postcondition
    {
        public static void Check(bool condition, string message)
        {
            if (!condition) throw new PostconditionException(message);
        }

        public static void ObjectNotNull(object value, string message)
        {
            Check(value != null, message);
        }
    }

    /// <summary>
    /// Main is the only level a TraceAttribute can carry.
    /// </summary>
    public enum DiagnosticLevel
    {
        Main
    }

    /// <summary>Marks a member whose calls are traced at the given level.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class TraceAttribute : Attribute
    {
        /// <summary>
        /// Allowed once per member, and the level can be set only through this constructor.
        /// </summary>
        public TraceAttribute(DiagnosticLevel level)
        {
            Level = level;
        }

        public DiagnosticLevel Level { get; private set; }
    }
}
