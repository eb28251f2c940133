using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement.Properties;

namespace RallaLia.PKM.ErrorManagement
{
    /// <summary>
    /// Handles error callback from the caller, analyze for possible causes and potential solutions,
    /// and displays to the user interface.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public static class ErrorManager
    {
        #region Public Methods

        /// <summary>
        /// Handles the error by looking into the exceptions, analyzing for possible causes and potential
        /// solutions, and displays the error dialog through user interface.
        /// </summary>
        /// <param name="errorMessage">The error message sent from the caller.</param>
        /// <param name="e">The error exception sent from the caller.</param>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// errorMessage is null. (ArgumentNotNull)
        /// </exception>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// e is null. (ArgumentNotNull)
        /// </exception>
        public static void HandleError(string errorMessage, Exception e)
        {
            Precondition.ArgumentNotNull(errorMessage, "errorMessage");
            Precondition.ArgumentNotNull(e, "e");
            
            ErrorReport errorReport = AnalyzeError(e);

            Invariant.ObjectNotNull(errorReport, "errorReport");

            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // releases it.
            using (ErrorDisplayer errorDisplayer = new ErrorDisplayer(errorMessage, errorReport))
            {
                // This call blocks until the user closes the dialog.
                errorDisplayer.ShowDialog();
            }
        }

        #endregion

        #region Helpers 

        /// <summary>
        /// Analyze the error exception for its exception type and stack traces, and 
        /// returns an error report containing desired info based on the analysis.
        /// </summary>
        /// <param name="e">The error exception sent from the caller.</param>
        /// <returns>An error report containing desired info based on the analysis.</returns>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// e is null. (ArgumentNotNull)
        /// </exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Designed code."),
        SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "Designed code.")]
        private static ErrorReport AnalyzeError(Exception e)
        {
            Precondition.ArgumentNotNull(e, "e");

            // The trace describes the frames the exception passed through, not the current call
            // stack.
            StackTrace errorTrace = new StackTrace(e);
            // The full type name must equal an errorType name attribute exactly. There is no
            // base-type matching, so a derived exception matches only its own name or "*".
            string errorTypeName = e.GetType().FullName;

            List<string> causes = new List<string>();
            List<string> solutions = new List<string>();

            // Load from the known errors xml list.
            XmlDocument knownErrorsXML = new XmlDocument();
            // Unlike the customized file below, a failure to parse this resource is not caught
            // here.
            knownErrorsXML.LoadXml(Resources.KnownErrors);
            
            // Load from the customized errors xml, if exists.
            XmlDocument customizedErrorsXML = null;

            // Any failure while locating or parsing the optional file just drops that file, so
            // built-in matches are still shown.
            try
            {
                string customizedErrorsXmlPath = FindCustomizedErrorsXmlPath();
                // An empty path means no file was found in any of the searched directories.
                if (customizedErrorsXmlPath != string.Empty)
                {
                    customizedErrorsXML = new XmlDocument();
                    // A null resolver stops the load from fetching external DTDs or entities that
                    // the file refers to.
                    customizedErrorsXML.XmlResolver = null;
                    customizedErrorsXML.Load(customizedErrorsXmlPath);
                }
            }
            catch (Exception)
            { 
                customizedErrorsXML = null;
            }

            // GetFrames can return null when the trace has no frames, for example for an exception
            // that was never thrown. The empty array then yields no causes at all.
            foreach (var stackFrame in errorTrace.GetFrames() ?? new StackFrame[0])
            {
                MethodBase method = stackFrame.GetMethod();
                // Frames without method information or a declaring type cannot be matched by class
                // name, so they are skipped.
                if (method != null && method.DeclaringType != null)
                {
                    // Frames are walked innermost first, and at each frame the built-in catalogue
                    // is read before the custom file. This fixes the order of the bullets shown.
                    AnalyzeStackFrameData(knownErrorsXML, method.DeclaringType.FullName, method.Name, errorTypeName,
                        causes, solutions);

                    if (customizedErrorsXML != null)
                    { 
                        AnalyzeStackFrameData(customizedErrorsXML, method.DeclaringType.FullName, method.Name, errorTypeName,
                            causes, solutions);
                    }
                }
            }

            // Empty lists are valid here; the dialog then shows its placeholder sentences.
            return new ErrorReport(e, causes, solutions);
        }

        /// <summary>
        /// Analyze a stack frame's data to retrieve the possible causes and solutions based on
        /// the error's data and stored data in the known errors xml and the customized errors xml.
        /// </summary>
        /// <param name="knownErrorsXml">The known errors xml's document object.</param>
        /// <param name="errorClassName">The name of the class from which the method that
        /// throws the error is from.</param>
        /// <param name="errorMethodName">The name of the method that throws the error.</param>
        /// <param name="errorTypeName">THe name of the type of the error.</param>
        /// <param name="causes">The set of possible causes of the error.</param>
        /// <param name="solutions">THe set of potential solutions that could be used to resolve the error.</param>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// knownErrorsXml is null. (ArgumentNotNull)
        /// </exception>
        private static void AnalyzeStackFrameData(XmlDocument knownErrorsXml, string errorClassName, string errorMethodName, 
            string errorTypeName, List<string> causes, List<string> solutions)
        {
            Precondition.ArgumentNotNull(knownErrorsXml, "knownErrorsXml");

            // Traverse the known error xml to analyze the current stack frame.
            XPathNavigator currentKnownErrorXmlNavigate = knownErrorsXml.CreateNavigator();
            // This moves to the first child of the document, expected to be the root element. Its
            // errorClass children are searched, and the root's own name is never checked.
            currentKnownErrorXmlNavigate.MoveToFirstChild();

            // Nesting runs class, then method, then error type. An entry applies only when all
            // three name attributes match the frame or are "*".
            List<XPathNavigator> classNavigators = SearchForChildNodes(currentKnownErrorXmlNavigate, 
                ErrorClassNodeName, errorClassName);

            foreach (XPathNavigator classNavigator in classNavigators)
            {
                List<XPathNavigator> methodNavigators = SearchForChildNodes(classNavigator, ErrorMethodNodeName, errorMethodName);

                foreach (XPathNavigator methodNavigator in methodNavigators)
                {
                    List<XPathNavigator> errorTypeNavigators = SearchForChildNodes(methodNavigator, ErrorTypeNodeName, errorTypeName);

                    foreach (XPathNavigator errorTypeNavigator in errorTypeNavigators)
                    {
                        ReadCausesAndSolutions(errorTypeNavigator, causes, solutions);
                    }
                }
            }
        }

        /// <summary>
        /// Finds in an XPath navigator a set of children nodes of a particular tag, and if the name attribute
        /// of the node matches the name of a certain string, then add the children nodes to a list.
        /// </summary>
        /// <param name="parentNavigator">The search parent navigator.</param>
        /// <param name="childSearchPath">The search path of the children nodes.</param>
        /// <param name="childName">The name of the children node to match with.</param>
        /// <returns>A list of qualified children nodes.</returns>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// parentNavigator is null. (ArgumentNotNull)
        /// </exception>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// childSearchPath is null. (ArgumentNotNull)
        /// </exception>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// childSearchPath is empty. (ArgumentNotEmpty)
        /// </exception>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// childName is null. (ArgumentNotNull)
        /// </exception>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// childName is empty. (ArgumentNotEmpty)
        /// </exception>
        private static List<XPathNavigator> SearchForChildNodes(XPathNavigator parentNavigator, string childSearchPath, string childName)
        {
            Precondition.ArgumentNotNull(parentNavigator, "parentNavigator");
            Precondition.ArgumentNotNull(childSearchPath, "childSearchPath");
            Precondition.ArgumentNotEmpty(childSearchPath, "childSearchPath");
            Precondition.ArgumentNotNull(childName, "childName");
            Precondition.ArgumentNotEmpty(childName, "childName");

            List<XPathNavigator> result = new List<XPathNavigator>();

            // The empty namespace URI means elements under a default XML namespace will not be
            // found.
            XPathNodeIterator childNodesIterator = parentNavigator.SelectChildren(childSearchPath, string.Empty);

            while (childNodesIterator.MoveNext())
            {
                XPathNavigator currentNavigator = childNodesIterator.Current;
                // GetAttribute returns an empty string when the attribute is missing. That never
                // equals childName, which is non-empty by precondition, so unnamed nodes are
                // skipped.
                string attributeName = currentNavigator.GetAttribute(NameAttributeTag, string.Empty);

                // "*" is a wildcard at any level. For example, errorClass name="*" matches the
                // class of every frame.
                if (attributeName == childName || attributeName == AllSymbol)
                {
                    // A clone is taken because the iterator reuses Current as it moves on.
                    result.Add(currentNavigator.Clone());
                }
            }

            return result;
        }

        /// <summary>
        /// Read the children node of a known error type node into two lists, depending on their 
        /// tag type, which could be a possible cause or a potential solution, and add their text
        /// contents to the corresponding lists.
        /// </summary>
        /// <param name="parentNode">The parent node whose children will be analyzed.</param>
        /// <param name="causes">The list of possible causes to be added the analyzed causes to.</param>
        /// <param name="solutions"> The list of potential solutions to be added the analyzed solutions to.</param>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// parentNode is null. (ArgumentNotNull)
        /// </exception>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// causes is null. (ArgumentNotNull)
        /// </exception>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// solutions is null. (ArgumentNotNull)
        /// </exception>
        private static void ReadCausesAndSolutions(XPathNavigator parentNode, List<string> causes, List<string> solutions)
        {
            Precondition.ArgumentNotNull(parentNode, "parentNode");
            Precondition.ArgumentNotNull(causes, "causes");
            Precondition.ArgumentNotNull(solutions, "solutions");

            // Causes and solutions go into separate lists, each kept in document order.
            ReadNodes(parentNode.SelectChildren(PossibleCauseTag, string.Empty), causes);
            ReadNodes(parentNode.SelectChildren(PotentialSolutionTag, string.Empty), solutions);
        }

        #region Helper 2 Reduce ReadCausesAndSolutions

        /// <summary>
        /// Read the children nodes in an iterator of the XPath type into a list of string values.
        /// </summary>
        /// <param name="nodesIterator">Tthe children nodes iterator to be read.</param>
        /// <param name="values">A list of string values to be added the content of the children nodes to.</param>
        private static void ReadNodes(XPathNodeIterator nodesIterator, List<string> values)
        {
            while (nodesIterator.MoveNext())
            {
                string valueContent = nodesIterator.Current.Value;
                // Duplicate text is dropped, so a cause matched from several frames or from both
                // catalogues shows once. The comparison is exact and case-sensitive.
                if (!values.Contains(valueContent))
                {
                    values.Add(valueContent);
                }
            }
        }

        /// <summary>
        /// Finds the file path of the user customized errors xml.
        /// </summary>
        /// <returns>The file path of the user customized errors xml.</returns>
        private static string FindCustomizedErrorsXmlPath()
        {
            // The application base directory is checked first and wins over any assembly folder.
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CustomizedErrorsXml);
            if (File.Exists(fileName))
            {
                return fileName;
            }

            // If that fails, the folder of each loaded assembly is tried, and the first hit in
            // load order is used.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                string assemblyDir = null;
                try
                {
                    // Location can throw for some assemblies, such as dynamic ones. Those
                    // assemblies are skipped.
                    assemblyDir = assembly.Location;
                }
                catch
                {
                    continue;
                }

                // Assemblies loaded from memory report an empty Location and are skipped.
                if (!string.IsNullOrEmpty(assemblyDir))
                {
                    fileName = Path.Combine(Path.GetDirectoryName(assemblyDir), CustomizedErrorsXml);
                    if (File.Exists(fileName))
                    {
                        return fileName;
                    }
                }
            }

            return string.Empty;
        }

        #endregion

		#endregion

        #region Constant Tags

        private static readonly string ErrorClassNodeName = "errorClass";
        private static readonly string ErrorMethodNodeName = "errorMethod";
        private static readonly string ErrorTypeNodeName = "errorType";
        private static readonly string NameAttributeTag = "name";
        private static readonly string AllSymbol = "*";
        private static readonly string PossibleCauseTag = "possibleCause";
        private static readonly string PotentialSolutionTag = "potentialSolution";
        private static readonly string CustomizedErrorsXml = "RALLALIA_CustomizedErrors.xml";

        #endregion
    }
}
