// Stand-in for Mvp.Xml.Common.XPath.XPathCache of the Mvp.Xml library (not served by any registry):
// compiles each XPath expression once and evaluates it through System.Xml.XPath.
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Mvp.Xml.Common.XPath
{
    public static class XPathCache
    {
        static readonly Dictionary<string, XPathExpression> s_Cache = new Dictionary<string, XPathExpression>();

        static XPathExpression GetCompiledExpression(string expression, XPathNavigator source)
        {
            XPathExpression compiled;
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(expression, out compiled))
                {
                    compiled = source.Compile(expression);
                    s_Cache[expression] = compiled;
                }
            }
            return compiled.Clone();
        }

        public static XPathNodeIterator Select(string expression, XPathNavigator source)
        {
            return source.Select(GetCompiledExpression(expression, source));
        }

        public static XPathNodeIterator Select(string expression, XPathNavigator source, XmlNamespaceManager context)
        {
            XPathExpression expr = GetCompiledExpression(expression, source);
            expr.SetContext(context);
            return source.Select(expr);
        }
    }
}
