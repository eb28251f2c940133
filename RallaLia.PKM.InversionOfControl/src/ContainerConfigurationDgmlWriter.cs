/*
 * Converts container component registrations into a DGML directed graph and saves it to a stream.
 * Write loads a fixed XML template that already holds the categories, properties and styles, then
 * fills its Nodes and Links elements. The registrations are reached only through
 * IVisitable.Accept, which is called five times: once for node ids, then for module types,
 * dependent counts, nodes and links. The visitable must therefore yield the same registrations on
 * every pass. Node ids are computed once and shared by node and link creation, so every link
 * endpoint matches a node Id, and both lists are sorted before being appended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.InversionOfControl
{
    /// <summary>
    /// Represents a <see cref="ContainerConfigurationDgmlWriter"/> that writes the content of a
    /// container configuration to a stream using the DGML format.
    /// </summary>
    public class ContainerConfigurationDgmlWriter
    {
        /// <summary>
        /// Matches the default namespace declared in DgmlTemplate, so Node and Link elements
        /// created with it belong to the same DGML namespace as the template's Nodes and Links
        /// elements they are appended to.
        /// </summary>
        private const string DgmlSchemaUri = "http://schemas.microsoft.com/vs/2009/dgml";
        /// <summary>
        /// Styles in this template read node attributes this class writes: Dependents,
        /// Dependencies, Ownership, Resolution and AutoResolvableForAutoResolvableDependents. For
        /// example, the font-size rule gives a node with 3 Dependencies and 2 Dependents a size of
        /// min(18, 10+3+2) = 15, while 6 and 5 are capped at 18. The Category ids here must stay
        /// equal to the strings used for node categories and link categories below.
        /// </summary>
        private const string DgmlTemplate = @"<?xml version='1.0' encoding='utf-8'?>
<DirectedGraph xmlns=""http://schemas.microsoft.com/vs/2009/dgml"">
  <Nodes />
  <Links />
  <Categories>
    <Category Id=""Component"" Icon=""CodeSchema_Class"" />
    <Category Id=""ConcreteContract"" Icon=""Node"" />
    <Category Id=""Contains"" Label=""Contains"" CanBeDataDriven=""False"" CanLinkedNodesBeDataDriven=""True"" IncomingActionLabel=""Contained By"" IsContainment=""True"" OutgoingActionLabel=""Contains"" />
    <Category Id=""Contract"" Icon=""CodeSchema_Interface"" />
    <Category Id=""DependsOn"" Label=""Depends on"" />
    <Category Id=""Implementor"" Background=""#10000000"" StrokeDashArray=""7"" />
    <Category Id=""ProvidedInScopeBy"" Background=""#FF00A000"" Stroke=""#FF00A000"" />
    <Category Id=""RegistrationModule"" Background=""#FFFCFCFC"" Icon=""pack://application:,,,/Microsoft.VisualStudio.Progression.GraphControl;component/Icons/Module.png"" />
  </Categories>
  <Properties>
    <Property Id=""Background"" Label=""Background"" Description=""The background color"" DataType=""System.Windows.Media.Brush"" />
    <Property Id=""CanBeDataDriven"" Label=""CanBeDataDriven"" Description=""CanBeDataDriven"" DataType=""System.Boolean"" />
    <Property Id=""CanLinkedNodesBeDataDriven"" Label=""CanLinkedNodesBeDataDriven"" Description=""CanLinkedNodesBeDataDriven"" DataType=""System.Boolean"" />
    <Property Id=""Group"" Label=""Group"" Description=""Display the node as a group"" DataType=""Microsoft.VisualStudio.Progression.GraphModel.GroupStyle"" />
    <Property Id=""Icon"" Label=""Icon"" Description=""Icon"" DataType=""System.String"" />
    <Property Id=""IncomingActionLabel"" Label=""IncomingActionLabel"" Description=""IncomingActionLabel"" DataType=""System.String"" />
    <Property Id=""IsContainment"" DataType=""System.Boolean"" />
    <Property Id=""OutgoingActionLabel"" Label=""OutgoingActionLabel"" Description=""OutgoingActionLabel"" DataType=""System.String"" />
    <Property Id=""Ownership"" DataType=""System.String"" />
    <Property Id=""Resolution"" DataType=""System.String"" />
    <Property Id=""StrokeDashArray"" DataType=""System.Windows.Media.DoubleCollection"" />
  </Properties>
  <Styles>
    <Style TargetType=""Node"" GroupLabel=""Blocks Auto-Resolvable Transitive Dependents"" ValueLabel=""Blocks Auto-Resolvable Transitive Dependents"">
      <Condition Expression=""AutoResolvableForAutoResolvableDependents='false'"" />
      <Setter Property=""Foreground"" Value=""#FFBB0000"" />
    </Style>
    <Style TargetType=""Node"" GroupLabel=""Node Font Size By Dep Count"" ValueLabel=""Node Font Size By Dep Count"">
      <Setter Property=""FontSize"" Expression=""Math.Min(18, 10 + Dependencies + Dependents)"" />
    </Style>
    <Style TargetType=""Node"" GroupLabel=""Concrete contracts"" ValueLabel=""Concrete contracts"">
      <Condition Expression=""HasCategory('ConcreteContract')"" />
      <Setter Property=""Background"" Value=""#FFF8F8E0"" />
      <Setter Property=""NodeRadius"" Value=""0.5"" />
    </Style>
    <Style TargetType=""Node"" GroupLabel=""Components"" ValueLabel=""Components"">
      <Condition Expression=""HasCategory('Component')"" />
      <Setter Property=""NodeRadius"" Value=""0"" />
    </Style>
    <Style TargetType=""Node"" GroupLabel=""Contracts"" ValueLabel=""Contracts"">
      <Condition Expression=""HasCategory('Contract')"" />
      <Setter Property=""NodeRadius"" Value=""1"" />
    </Style>
    <Style TargetType=""Node"" GroupLabel=""Registrar-owned"" ValueLabel=""Registrar-owned"">
      <Condition Expression=""Ownership='Registrar'"" />
      <Setter Property=""Stroke"" Value=""#FFBB0000"" />
    </Style>
    <Style TargetType=""Node"" GroupLabel=""Auto-resolved on satisfied dependencies"" ValueLabel=""Auto-resolved on satisfied dependencies"">
      <Condition Expression=""Resolution='OnDependencies'"" />
      <Setter Property=""Foreground"" Value=""#FF00A000"" />
    </Style>
    <Style TargetType=""Node"" GroupLabel=""Zero-Dependent (Concrete) Contracts"" ValueLabel=""Zero-Dependent (Concrete) Contracts"">
      <Condition Expression=""Dependents=0"" />
      <Setter Property=""Foreground"" Value=""#FFE07400"" />
    </Style>
    <Style TargetType=""Node"" GroupLabel=""Nodes"" ValueLabel=""Nodes"">
      <Setter Property=""Background"" Value=""#FFF1F1F1"" />
    </Style>
  </Styles>
</DirectedGraph>
";
        /// <summary>
        /// These values are Category ids declared in DgmlTemplate, and the template styles test
        /// them with HasCategory, so renaming one here without the template breaks its styling.
        /// </summary>
        private const string ContractCategory = "Contract";
        private const string ComponentCategory = "Component";
        private const string ConcreteContractComponentCategory = "ConcreteContract";

        /// <summary>
        /// Writes the content of the specified container configuration
        /// to the specified <see cref="Stream"/> object, in DGML format. 
        /// </summary>
        /// <param name="visitable">The <see cref="IVisitable{ComponentRegistration}"/> object that's
        /// representing the content of the container configuration, which is writing to the stream.
        /// </param>
        /// <param name="stream">The <see cref="Stream"/> object where the DGLM data is written.</param>
        public void Write(IVisitable<ComponentRegistration> visitable, Stream stream)
        {
            // A fresh document is loaded from the template on every call, so writing twice with
            // the same instance does not accumulate nodes from an earlier call.
            var containerConfigurationDgmlDocument = new XmlDocument();
            containerConfigurationDgmlDocument.LoadXml(DgmlTemplate);
            var directedGraphElement = containerConfigurationDgmlDocument.DocumentElement;
            InsertContentIntoDirectedGraphElement(visitable, directedGraphElement,
                containerConfigurationDgmlDocument);

            // The XML declaration from the template is kept, so the saved output starts with the
            // utf-8 declaration.
            containerConfigurationDgmlDocument.Save(stream);
        }

        /// <summary>
        /// Fills the template's empty Nodes and Links elements. Ids are built first because both
        /// the node and link passes index into them.
        /// </summary>
        private static void InsertContentIntoDirectedGraphElement(IVisitable<ComponentRegistration> visitable,
            XmlElement directedGraphElement, XmlDocument document)
        {
            // The template elements live in the DGML default namespace, and an unprefixed XPath
            // name only matches elements in no namespace, so the namespace is bound to the dgml
            // prefix for the queries below.
            var namespaceManager = new XmlNamespaceManager(document.NameTable);
            namespaceManager.AddNamespace(@"dgml", directedGraphElement.NamespaceURI);

            IDictionary<Type, string> nodeIdsByType = GetNodeIdsByType(visitable);

            var nodesElement = (XmlElement) directedGraphElement.SelectSingleNode(@"dgml:Nodes", namespaceManager);
            InsertNodeElementsIntoNodesElement(visitable, nodesElement, nodeIdsByType, document);

            var linksElement = (XmlElement) directedGraphElement.SelectSingleNode(@"dgml:Links", namespaceManager);
            InsertLinkElementsIntoLinksElement(visitable, linksElement, nodeIdsByType, document);
        }

        /// <summary>
        /// Assigns each contract and component type the string used as its node Id. A
        /// self-registered type gets one id. A contract named "I" plus the component's name, such
        /// as IFoo implemented by Foo, makes both types map to "(I)Foo", collapsing them into one
        /// node. Otherwise each type keeps its own pretty name. Later registrations overwrite
        /// earlier entries for the same type.
        /// </summary>
        private static IDictionary<Type, string> GetNodeIdsByType(IVisitable<ComponentRegistration> visitable)
        {
            var nodeIdsByType = new Dictionary<Type, string>();
            visitable.Accept(delegate(ComponentRegistration componentRegistration)
            {
                Type contractType = componentRegistration.ContractType;
                Type componentType = componentRegistration.ComponentType;
                if (contractType == componentType)
                {
                    string id = GetPrettyName(contractType);
                    nodeIdsByType[contractType] = id;
                    return;
                }

                string contractTypeId = GetPrettyName(contractType);
                string componentTypeId = GetPrettyName(componentType);
                // Both conditions compare pretty names, so generic arguments take part:
                // IRepo<Int32> versus Repo<Int32> merges, while IRepo<Int32> versus Repo<String>
                // does not.
                if (contractTypeId.StartsWith("I") &&
                    contractTypeId.Substring(1) == componentTypeId)
                {
                    contractTypeId = "(I)" + componentTypeId;
                    componentTypeId = "(I)" + componentTypeId;
                }

                nodeIdsByType[contractType] = contractTypeId;
                nodeIdsByType[componentType] = componentTypeId;
            });

            return nodeIdsByType;
        }

        /// <summary>
        /// Builds every Node element: module nodes first, then one merged node or a
        /// contract/component pair per registration, and finally sorts them by Id before appending.
        /// </summary>
        private static void InsertNodeElementsIntoNodesElement(IVisitable<ComponentRegistration> visitable,
            XmlElement nodesElement, IDictionary<Type, string> nodeIdsByType, XmlDocument document)
        {
            // Add all nodes in a list and then sort by id first, so that the order of nodes is the same
            // even if the Dictionary hash buckets change between runs.
            // That way, source control diffs are much easier to compare. 
            var nodeElements = new List<XmlElement>();

            // GetModuleTypes is an iterator, so its Accept pass runs only when this foreach starts
            // enumerating.
            foreach (Type moduleType in GetModuleTypes(visitable))
                nodeElements.Add(NodeElementFromModule(moduleType, document));

            IDictionary<Type, int> dependentCountByType = GetDependentCountByType(visitable);

            visitable.Accept(delegate(ComponentRegistration componentRegistration)
            {
                Type contractType = componentRegistration.ContractType;
                Type componentType = componentRegistration.ComponentType;
                ComponentOwnership ownership = componentRegistration.Ownership;
                ComponentResolution resolution = componentRegistration.Resolution;
                Type[] dependencyTypes = componentRegistration.DependencyTypes;
                bool autoResolvableForAutoResolvableDependents =
                    componentRegistration.IsAutoResolvableForAutoResolvableDependents;

                // Registrations whose contract is a container scope factory get no node; their
                // scoped items surface only as ProvidedInScopeBy links.
                if (IsExcludedType(contractType))
                    return;

                // The indexer throws if a type was not seen by GetNodeIdsByType. It is found only
                // because that pass visited the same registrations.
                string contractTypeId = nodeIdsByType[contractType];
                string componentTypeId = nodeIdsByType[componentType];

                // TryGetValue leaves the count at 0 for a type that no registration depends on.
                int contractDependentCount;
                dependentCountByType.TryGetValue(contractType, out contractDependentCount);
                int componentDependentCount;
                dependentCountByType.TryGetValue(componentType, out componentDependentCount);
                // Equal ids mean either a self-registered type or an "(I)" pair, and both are
                // drawn as a single node.
                if (contractTypeId == componentTypeId)
                {
                    string category = GetComponentCategory(contractType, componentType);
                    string label = GetOptionalLabel(componentType);
                    // For an "(I)" pair, the dependents of both types belong to the one node. With
                    // 2 dependents on IFoo and 1 on Foo, the node shows 3. For a self-registered
                    // type, adding both counts would double it.
                    int dependentCount = (contractType == componentType) ?
                        contractDependentCount : (contractDependentCount + componentDependentCount);
                    // The forced flag makes Dependents="0" appear on merged nodes, which the
                    // Zero-Dependent style in the template needs to match.
                    XmlElement element = NodeElementFromComponent(componentTypeId, category, label,
                        ownership, resolution, dependentCount, true, dependencyTypes,
                        autoResolvableForAutoResolvableDependents, document);
                    nodeElements.Add(element);
                    return;
                }

                // Separate contract and component nodes. The component passes false for the forced
                // flag, so it omits Dependents when nothing depends on it directly.
                nodeElements.Add(NodeElementFromContract(contractTypeId, contractDependentCount,
                    autoResolvableForAutoResolvableDependents, document));
                nodeElements.Add(NodeElementFromComponent(componentTypeId, ComponentCategory, null,
                    ownership, resolution, componentDependentCount, false, dependencyTypes,
                    autoResolvableForAutoResolvableDependents, document));
            });

            // Sorting by Id gives a fixed node order that does not follow the visiting order or
            // dictionary ordering, which keeps the output comparable between runs.
            nodeElements.Sort(delegate(XmlElement x, XmlElement y)
            {
                return x.GetAttribute("Id").CompareTo(y.GetAttribute("Id"));
            });

            foreach (XmlElement nodeElement in nodeElements)
                nodesElement.AppendChild(nodeElement);
        }

        /// <summary>
        /// Only called for merged nodes. An "(I)" pair gives Component, a self-registered interface
        /// gives Contract, and a self-registered class gives ConcreteContract.
        /// </summary>
        private static string GetComponentCategory(Type contractType, Type componentType)
        {
            if (contractType != componentType)
                return ComponentCategory;

            if (contractType.IsInterface)
                return ContractCategory;

            return ConcreteContractComponentCategory;
        }

        /// <summary>
        /// A Label attribute changes only the displayed text. The Id stays the type's pretty name,
        /// so links still resolve to the node.
        /// </summary>
        private static string GetOptionalLabel(Type componentType)
        {
            if (typeof (DelayedContractScope).IsAssignableFrom(componentType))
                return "DelayedContractScope…";

            return null;
        }
        
        /// <summary>
        /// Returns each distinct registration module type once. The dictionary serves as a set, and
        /// its boolean values are never read.
        /// </summary>
        private static IEnumerable<Type> GetModuleTypes(IVisitable<ComponentRegistration> visitable)
        {
            var moduleTypeHash = new Dictionary<Type, bool>();
            visitable.Accept(delegate(ComponentRegistration componentRegistration)
            {
                moduleTypeHash[componentRegistration.RegistrationModuleType] = true;
            });

            foreach (Type moduleType in moduleTypeHash.Keys)
                yield return moduleType;
        }

        /// <summary>
        /// Module nodes are expanded groups. The Contains links written later from module to
        /// contract and component place those nodes inside the group.
        /// </summary>
        private static XmlElement NodeElementFromModule(Type type, XmlDocument document)
        {
            XmlElement element = document.CreateElement("Node", DgmlSchemaUri);
            element.SetAttribute("Id", GetPrettyName(type));
            element.SetAttribute("Category", "RegistrationModule");
            element.SetAttribute("Group", "Expanded");
            return element;
        }

        /// <summary>
        /// Counts how many times each type is listed as a dependency across all registrations. A
        /// dependency on a container scope factory also adds the number of its generic arguments to
        /// the depending component. For example, a factory with two type arguments adds 2, because
        /// the component is shown as providing those two types.
        /// </summary>
        private static IDictionary<Type, int> GetDependentCountByType(IVisitable<ComponentRegistration> visitable)
        {
            var dependentCountByType = new Dictionary<Type, int>();
            visitable.Accept(delegate(ComponentRegistration componentRegistration)
            {
                Type componentType = componentRegistration.ComponentType;
                Type[] dependencyTypes = componentRegistration.DependencyTypes;
                foreach (Type dependencyType in dependencyTypes)
                {
                    // The factory type itself is also counted here, but it is excluded from nodes,
                    // so its count is never displayed.
                    Increment(dependentCountByType, dependencyType, 1);
                    if (IsContainerScopeFactory(dependencyType))
                    {
                        int containerScopedItemsCount = dependencyType.GetGenericArguments().Length;
                        Increment(dependentCountByType, componentType, containerScopedItemsCount);
                    }
                }
            });

            return dependentCountByType;
        }

        /// <summary>
        /// A missing key reads as 0 through TryGetValue, so the first increment for a type simply
        /// stores count.
        /// </summary>
        private static void Increment(Dictionary<Type, int> dependentCountByType,
            Type dependencyType, int count)
        {
            int existingCount;
            dependentCountByType.TryGetValue(dependencyType, out existingCount);
            dependentCountByType[dependencyType] = existingCount + count;
        }

        /// <summary>
        /// Container scope factories are the only type excluded from nodes and from DependsOn
        /// links.
        /// </summary>
        private static bool IsExcludedType(Type type)
        {
            return IsContainerScopeFactory(type);
        }

        /// <summary>
        /// IsAssignableFrom is true for IContainerScopeFactory itself and for any type implementing
        /// it, including closed generic types.
        /// </summary>
        private static bool IsContainerScopeFactory(Type type)
        {
            return typeof (IContainerScopeFactory).IsAssignableFrom(type);
        }

        /// <summary>
        /// Unlike component nodes, contract nodes write Dependents even when it is 0.
        /// </summary>
        private static XmlElement NodeElementFromContract(string contractId, int dependentCount,
            bool autoResolvableForAutoResolvableDependents, XmlDocument document)
        {
            XmlElement element = document.CreateElement("Node", DgmlSchemaUri);
            element.SetAttribute("Id", contractId);
            element.SetAttribute("Category", ContractCategory);
            element.SetAttribute("Dependents", dependentCount.ToString());
            SetOptionalAutoResolvableForAutoResolvableDependentsAttribute(element,
                autoResolvableForAutoResolvableDependents);
            return element;
        }

        /// <summary>
        /// The attribute is written only when the flag is false, and an absent attribute stands for
        /// true. XmlConvert.ToString yields lowercase "false", which is exactly what the template
        /// condition AutoResolvableForAutoResolvableDependents='false' compares against.
        /// </summary>
        private static void SetOptionalAutoResolvableForAutoResolvableDependentsAttribute(
            XmlElement nodeElement, bool autoResolvableForAutoResolvableDependents)
        {
            if (!autoResolvableForAutoResolvableDependents)
            {
                nodeElement.SetAttribute("AutoResolvableForAutoResolvableDependents",
                    XmlConvert.ToString(autoResolvableForAutoResolvableDependents));
            }
        }

        /// <summary>
        /// Ownership and Resolution are written as enum names, which the template styles compare
        /// against values such as 'Registrar' and 'OnDependencies'. Dependencies is omitted when
        /// the registration lists none.
        /// </summary>
        private static XmlElement NodeElementFromComponent(string componentId, string category,
            string label, ComponentOwnership ownership, ComponentResolution resolution,
            int dependentCount, bool forceDependentCountOutput, IEnumerable<Type> dependencyTypes,
            bool autoResolvableForAutoResolvableDependents, XmlDocument document)
        {
            XmlElement element = document.CreateElement("Node", DgmlSchemaUri);
            element.SetAttribute("Id", componentId);
            element.SetAttribute("Category", category);
            if (label != null)
                element.SetAttribute("Label", label);
            element.SetAttribute("Ownership", ownership.ToString());
            element.SetAttribute("Resolution", resolution.ToString());
            // The count includes container scope factory dependencies, even though no DependsOn
            // link is drawn for them.
            int dependencyCount = Count(dependencyTypes);
            if (dependencyCount != 0)
                element.SetAttribute("Dependencies", dependencyCount.ToString());
            if (dependentCount != 0 || forceDependentCountOutput)
                element.SetAttribute("Dependents", dependentCount.ToString());
            SetOptionalAutoResolvableForAutoResolvableDependentsAttribute(element,
                autoResolvableForAutoResolvableDependents);
            return element;
        }

        /// <summary>
        /// Counts items through the non-generic interface, so it accepts any sequence. For the
        /// Type[] passed here, the result equals the array length.
        /// </summary>
        private static int Count(IEnumerable objects)
        {
            int count = 0;
            // ReSharper disable once UnusedVariable
            foreach (object item in objects)
                count++;

            return count;
        }

        /// <summary>
        /// Builds every Link element for each registration that is not excluded. Containment links
        /// run from the module to its nodes, Implementor links from contract to component,
        /// DependsOn links from component to dependency, and ProvidedInScopeBy links from a scoped
        /// item to the component that depends on the factory.
        /// </summary>
        private static void InsertLinkElementsIntoLinksElement(IVisitable<ComponentRegistration> visitable,
            XmlElement linksElement, IDictionary<Type, string> nodeIdsByType, XmlDocument document)
        {
            // Add all links in a list and then sort by id first, so that the order of links is the same
            // even if the Dictionary hash buckets change between runs.
            // That way, source control diffs are much easier to compare. 
            var linkElements = new List<XmlElement>();
            visitable.Accept(delegate(ComponentRegistration componentRegistration)
            {
                Type contractType = componentRegistration.ContractType;
                Type componentType = componentRegistration.ComponentType;
                Type moduleType = componentRegistration.RegistrationModuleType;
                Type[] dependencyTypes = componentRegistration.DependencyTypes;
                if (IsExcludedType(contractType))
                    return;

                string contractTypeId = nodeIdsByType[contractType];
                string componentTypeId = nodeIdsByType[componentType];
                // Every included registration adds a Contains link from its module to the contract
                // node, which for a merged pair is the shared node.
                linkElements.Add(LinkElementFrom(GetPrettyName(moduleType), contractTypeId, "Contains",
                    document));
                // Only separate nodes need the second Contains link and the Implementor link. For
                // a merged node, those would point at itself.
                if (contractTypeId != componentTypeId)
                {
                    linkElements.Add(LinkElementFrom(GetPrettyName(moduleType), componentTypeId,
                        "Contains", document));

                    linkElements.Add(LinkElementFrom(contractTypeId, componentTypeId, "Implementor",
                        document));
                }

                foreach (Type dependencyType in dependencyTypes)
                {
                    // Factory dependencies produce no DependsOn link because they have no node.
                    // They are expanded into ProvidedInScopeBy links below.
                    if (!IsExcludedType(dependencyType))
                    {
                        // A dependency type that was never registered has no entry in
                        // nodeIdsByType, so its pretty name is used as the link target instead.
                        linkElements.Add(LinkElementFrom(componentTypeId,
                            GetNodeIdOrPrettyName(nodeIdsByType, dependencyType), "DependsOn", document));
                    }

                    if (IsContainerScopeFactory(dependencyType))
                    {
                        foreach (Type containerScopedItemType in dependencyType.GetGenericArguments())
                        {
                            linkElements.Add(
                                LinkElementFrom(GetNodeIdOrPrettyName(nodeIdsByType, containerScopedItemType),
                                componentTypeId, "ProvidedInScopeBy", document));
                        }
                    }
                }
            });

            // Links are ordered by Source, and then by Target when the sources compare equal,
            // giving a fixed output order.
            linkElements.Sort(delegate(XmlElement x, XmlElement y)
            {
                int value = x.GetAttribute("Source").CompareTo(y.GetAttribute("Source"));
                return value == 0 ? x.GetAttribute("Target").CompareTo(y.GetAttribute("Target")) : value;
            });

            foreach (XmlElement linkElement in linkElements)
                linksElement.AppendChild(linkElement);
        }

        /// <summary>
        /// TryGetValue leaves nodeId null when the type is absent, which triggers the pretty-name
        /// fallback.
        /// </summary>
        private static string GetNodeIdOrPrettyName(IDictionary<Type, string> nodeIdsByType, Type dependencyType)
        {
            string nodeId;
            nodeIdsByType.TryGetValue(dependencyType, out nodeId);
            return nodeId ?? GetPrettyName(dependencyType);
        }

        /// <summary>
        /// Source and Target must equal node Ids for the link to attach to those nodes. Category
        /// names one of the link categories declared in the template.
        /// </summary>
        private static XmlElement LinkElementFrom(string sourceNodeId, string targetNodeId, string category,
            XmlDocument document)
        {
            XmlElement element = document.CreateElement("Link", DgmlSchemaUri);
            element.SetAttribute("Source", sourceNodeId);
            element.SetAttribute("Target", targetNodeId);
            element.SetAttribute("Category", category);
            return element;
        }

        /// <summary>
        /// Builds a short type name without its namespace. For a generic type, the arity suffix
        /// after the backtick is replaced by the argument names, applied recursively. For example,
        /// Dictionary`2 closed over String and List`1 of Int32 becomes
        /// "Dictionary&lt;String,List&lt;Int32&gt;&gt;".
        /// </summary>
        private static string GetPrettyName(Type type)
        {
            if (!type.IsGenericType)
                return type.Name;

            var stringBuilder = new StringBuilder();
            stringBuilder.Append(type.Name.Substring(0, type.Name.LastIndexOf("`")));
            stringBuilder.Append("<");
            // For a closed generic type these are the actual type arguments. For an open generic
            // definition they are the type parameters, so names such as "T" appear instead.
            Type[] arguments = type.GetGenericArguments();
            for (int i = 0; i < arguments.Length; i++)
            {
                if (i > 0)
                    stringBuilder.Append(",");
                stringBuilder.Append(GetPrettyName(arguments[i]));
            }

            stringBuilder.Append(">");
            return stringBuilder.ToString();
        }
    }
}
