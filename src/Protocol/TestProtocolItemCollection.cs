/*
 * Holds test protocol items in an insertion-ordered list that callers fill with Add, read by
 * position or look up by protocol ID; ClearAll empties it for reuse.
 */
using System;
using System.Collections;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	/// <summary>
	/// Summary description for TestProtocolItemCollection.
	/// </summary>
	public class TestProtocolItemCollection
	{
		// Constructor
		public TestProtocolItemCollection()
		{
		}
		public int Count
		{
			get
			{
				return m_testProtocolItems.Count;
			}
		}
		public void ClearAll()
		{
			m_testProtocolItems.Clear();
		}
		public void Add(TestProtocolItem result)
		{
			m_testProtocolItems.Add(result);
		}
		public TestProtocolItem this[int index]
		{
			get
			{
				// An index at or past Count returns null instead of throwing; a negative index
				// still reaches the list and throws.
				if (index < m_testProtocolItems.Count)
				{
					return (TestProtocolItem)m_testProtocolItems[index];
				}
				return null;
			}
		}
		public TestProtocolItem GetTestProtocolItem(int protocolID)
		{
			// Returns the first match, so a duplicate ID added later is never found; null when
			// nothing matches.
			foreach(TestProtocolItem item in m_testProtocolItems)
			{
				if(item.ProtocolID == protocolID) {
					return item;
				}
			}
			return null;
		}

		ArrayList m_testProtocolItems = new ArrayList();
	}
}
