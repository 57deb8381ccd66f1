using System;
using System.Collections;

namespace GARDETRA.MicrotoxOmni.Core.TestSelection
{
	/// <summary>
	/// The basic node for the test selection tree. This will be the base class for
	/// more specific node types. It is not intended to be used directly.
	/// </summary>
	public class BaseNode
	{
		/// <summary>
		/// The kind of node decides how it is read: a Root holds only a question, a Question holds
		/// an answer and a follow-up question, and a Method holds an answer and a description of
		/// the chosen test.
		/// </summary>
		public enum Type
		{
			Root,
			Question,
			Method
		}

		/// <summary>
		/// Constructor that sets the type of node that is being created.
		/// </summary>
		/// <param name="nodeType">The type of node that this is.</param>
		public BaseNode(Type nodeType)
		{
			this.m_NodeType = nodeType;
			// Answer and Descriptor start empty rather than null, so a Root node's Answer reads as
			// an empty string.
			this.m_Answer = "";
			this.m_Descriptor = "";
			// Children stay null here and each derived constructor sets an empty list, so a bare
			// BaseNode has a null Children and callers walking the tree must check for it.
			this.m_Children = null;
			// Parent is never set by any constructor; whoever adds a node to a Children list must
			// set its Parent to keep upward walks working.
			this.Parent = null;
		}

		/// <summary>
		/// The type of node that this is.
		/// </summary>
		public Type NodeType
		{
			get { return m_NodeType; }
			set { m_NodeType = value; }
		}

		/// <summary>
		/// The list of children attached to this node.
		/// </summary>
		public ArrayList Children
		{
			// The list is untyped, so every item must be cast back to BaseNode when read.
			get { return m_Children; }
			set { m_Children = value; }
		}

		/// <summary>
		/// The answer that this node is associated with (if applicable).
		/// </summary>
		public String Answer
		{
			get { return m_Answer; }
			set { m_Answer = value; }
		}

		/// <summary>
		/// The descriptive text associated with this node.
		/// </summary>
		public String Descriptor
		{
			get { return m_Descriptor; }
			set { m_Descriptor = value; }
		}

		/// <summary>
		/// The node that this node is attached to (if applicable).
		/// </summary>
		public BaseNode Parent
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		/// <summary>
		/// Member variables
		/// </summary>
		private Type		m_NodeType;
		private ArrayList	m_Children;
		private String		m_Answer;
		private String		m_Descriptor;
		private BaseNode	m_Parent;
	}

	/// <summary>
	/// The root node of the tree.
	/// </summary>
	public class RootNode : BaseNode
	{
		/// <summary>
		/// Constructor that adds the question as the descriptor and initializes the
		/// children arraylist.
		/// </summary>
		/// <param name="question">The question to be posed at the root of the tree.</param>
		public RootNode(String question) : base(BaseNode.Type.Root)
		{
			Descriptor = question;
			Children = new ArrayList();
		}
	}

	/// <summary>
	/// A node representing a particular question posed by the selection tree
	/// to the user.
	/// </summary>
	public class QuestionNode : BaseNode
	{
		/// <summary>
		/// Sets the text for the answer and the question in the node and initializes
		/// the children.
		/// </summary>
		/// <param name="answer">The answer associated with this node.</param>
		/// <param name="question">The question that this node represents.</param>
		public QuestionNode(String answer, String question) : base(BaseNode.Type.Question)
		{
			Answer = answer;
			Descriptor = question;
			Children = new ArrayList();
		}
	}

	/// <summary>
	/// A node that represents a possible solution for a question posed by the
	/// selection tree.
	/// </summary>
	public class MethodNode : BaseNode
	{
		/// <summary>
		/// Sets the text for the answer and the description in the node and 
		/// initializes the children.
		/// </summary>
		/// <param name="answer">The answer associated with this node.</param>
		/// <param name="description">The description of what this node represents.</param>
		public MethodNode(String answer, String description) : base(BaseNode.Type.Method)
		{
			Answer = answer;
			Descriptor = description;
			// A method node gets an empty child list like the other kinds, so leaf checks should
			// test the node type or the list count, not null.
			Children = new ArrayList();
		}
	}
}
