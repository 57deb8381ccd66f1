using System;
using System.Xml;

namespace GARDETRA.MicrotoxOmni.Core.TestSelection
{
    public class TestSelectionReader
    {
        #region Variables

        public class MissedFormatedXMLFileException : ApplicationException
        {
            public MissedFormatedXMLFileException(string sMessage) : base(sMessage) { }
            public MissedFormatedXMLFileException(string sMessage, Exception InnerException)
                : base(sMessage, InnerException) { }
        }

        string m_XMLFilePath;

        public BaseNode m_RootNode;
        int m_NumNodes;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of Reader that will parse
        /// the test selection data file named in the settings. This is not a validating
        /// reader.
        /// </summary>
        public TestSelectionReader()
        {
            string fileName = Resources.MicrotoxOmniSettings.Instance().Database.TestSelectionAssistantFile;
            // A file name containing a backslash is used as a path as-is. Otherwise it is resolved
            // against the install path, which is concatenated directly and so must end with a
            // separator.
            if (fileName.IndexOf("\\") > -1)
            {
                m_XMLFilePath = fileName;
            }
            else
            {
                m_XMLFilePath = Resources.InstallPathFinder.GetInstallPath() + fileName;
            }
        }
#endregion



        #region Methods

        public void PopulateTree()
        {
            m_NumNodes = 0; //Used to tell how many nodes were created.
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the XML document from fetching external resources such as DTDs
            // while it loads.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(m_XMLFilePath);

            XmlNode XMLRootNode = xmlDoc.DocumentElement;
            // A missing type or question attribute on any node throws NullReferenceException
            // rather than MissedFormatedXMLFileException.
            string type = XMLRootNode.Attributes["type"].Value;
            if (type != "root")
            {
                //The Root should be a root type Node.
                throw new MissedFormatedXMLFileException("Top node must be Root type.");
            }

            string question = XMLRootNode.Attributes["question"].Value;
            m_RootNode = new RootNode(question);
            m_NumNodes++;

            //Browse all child nodes and create SelectionNodes
            AddNodes(XMLRootNode, m_RootNode);
 
        }

        /// <summary>
        /// Builds the selection tree recursively. It returns false only for method leaves, which
        /// must have no children; question and root nodes must have at least one child. Child
        /// elements not named "Node" are skipped.
        /// </summary>
        public bool AddNodes(System.Xml.XmlNode parentXMLNode, BaseNode parentSelectionNode)
        {
            bool bRetValue = true;
            string type = parentXMLNode.Attributes["type"].Value;

            if (type == "method")
            {
                if (parentXMLNode.HasChildNodes)
                {
                    throw new MissedFormatedXMLFileException("Method node had children.");
                }
                // A method passed in as a parent counts as a leaf. Method children found in the
                // loop below are created directly and are not recursed into.
                bRetValue = false;   
            }
            else if ((type == "question") || (type == "root"))
            {
                //Browse all child nodes and create SelectionNodes.
                XmlNodeList nodeList = parentXMLNode.ChildNodes;
                // Whitespace text or comments also count as children here, so a question that only
                // contains those passes this check without creating any nodes.
                if (!parentXMLNode.HasChildNodes)
                {
                    throw new MissedFormatedXMLFileException("Tree did not end in Method node.");

                }
                for (int i = 0; i < nodeList.Count; i++)
                {
                    if (nodeList[i].Name == "Node")
                    {
                        //We are now looking at a child node.
                        string childType = nodeList[i].Attributes["type"].Value;
                        if (childType == "method")
                        {
                            //Load the Method node.
                            string answer = nodeList[i].Attributes["answer"].Value;
                            string description = nodeList[i].Attributes["description"].Value;

                            MethodNode methodChildNode = new MethodNode(answer, description);
                            m_NumNodes++;

                            //Add the child node to parentSelectionNode's children.
                            parentSelectionNode.Children.Add(methodChildNode);

                            //Add the childs parent
                            methodChildNode.Parent = parentSelectionNode;

                        }
                        else if (childType == "question" )
                        {
                            //Add a question node to parent's children.
                            string childAnswer = nodeList[i].Attributes["answer"].Value;
                            string childQuestion = nodeList[i].Attributes["question"].Value;

                            QuestionNode childTreeNode = new QuestionNode(childAnswer, childQuestion);
                            m_NumNodes++;

                            //Add the child node to parentSelectionNode's children.
                            parentSelectionNode.Children.Add(childTreeNode);
                            
                            //Browse all the children of this child
                            AddNodes(nodeList[i], childTreeNode);

                            // Parent is assigned only after the subtree below has been built, so
                            // while recursion is in progress this node's Parent is still unset.
                            childTreeNode.Parent = parentSelectionNode;
                            
                         }
                        else
                        {
                            //An unknown type was found. Something is wrong with the XMLFile.
                            throw new MissedFormatedXMLFileException("Unknown child node type found.");
                        }
                    }
                }
            }
            else
            {
                //An unknown type was found. Something is wrong with the XMLFile.
                throw new MissedFormatedXMLFileException("Unknown parent node type found.");
            }
            
            return bRetValue;
        }
        #endregion
    }
};
