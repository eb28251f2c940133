/*
 * Checks the analysis ErrorManager makes of a caught exception by calling its private static
 * AnalyzeError through reflection. A built-in entry gives causes and solutions for
 * UnauthorizedAccessException. Rules in an XML file beside the test assembly add causes for a
 * matching class, method and exception type, with "*" matching any name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using RallaLia.PKM.ErrorManagement;
using Xunit;

namespace RallaLia.Tests.ErrorManagement
{
    public class ErrorManagerTests
    {
        // HandleError shows a dialog; this is the analysis it runs first.
        private static ErrorReport Analyze(Exception e)
        {
            MethodInfo analyzeError = typeof(ErrorManager).GetMethod("AnalyzeError", BindingFlags.NonPublic | BindingFlags.Static);
            return (ErrorReport)analyzeError.Invoke(null, new object[] { e });
        }

        /// <summary>
        /// NoInlining keeps Fail as its own stack frame, so the exception is thrown from method
        /// Fail of this class, which is what the custom rules name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Fail()
        {
            throw new InvalidOperationException("test");
        }

        [Fact]
        public void BuiltInCatalogueExplainsAKnownExceptionType()
        {
            ErrorReport report;
            try { throw new UnauthorizedAccessException(); }
            catch (Exception e) { report = Analyze(e); }

            Assert.Equal(new[] { "You do not have permission to read or write the file or folder." }, report.PossibleCauses);
            Assert.Equal(new[] { "Choose another location, or ask your administrator for access." }, report.PotentialSolutions);
        }

        [Fact]
        public void CustomRulesMatchThroughClassMethodAndTypeNesting()
        {
            // The rules file is written into the base directory under this name and deleted in
            // finally, so only this test sees these rules.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RALLALIA_CustomizedErrors.xml");
            string me = typeof(ErrorManagerTests).FullName;
            File.WriteAllText(path, "<errors>"
                + "<errorClass name='" + me + "'><errorMethod name='Fail'>"
                + "<errorType name='System.InvalidOperationException'><possibleCause>exact</possibleCause><potentialSolution>fix</potentialSolution></errorType>"
                + "<errorType name='System.ArgumentException'><possibleCause>other type</possibleCause></errorType>"
                + "</errorMethod><errorMethod name='Other'><errorType name='*'><possibleCause>other method</possibleCause></errorType></errorMethod></errorClass>"
                + "<errorClass name='Other.Class'><errorMethod name='*'><errorType name='*'><possibleCause>other class</possibleCause></errorType></errorMethod></errorClass>"
                + "<errorClass name='*'><errorMethod name='Fail'><errorType name='*'><possibleCause>any class</possibleCause><potentialSolution>fix</potentialSolution></errorType></errorMethod></errorClass>"
                + "</errors>");
            try
            {
                ErrorReport report = null;
                try { Fail(); }
                catch (Exception e) { report = Analyze(e); }

                // Only two rules match Fail's InvalidOperationException here: the exact class,
                // method and type rule and the "*" class rule. The rules for another type, method
                // or class add nothing, and the solution "fix", given by both, appears once.
                Assert.Equal(new[] { "exact", "any class" }, report.PossibleCauses);
                Assert.Equal(new[] { "fix" }, report.PotentialSolutions);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
