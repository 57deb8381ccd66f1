using System;
using System.Resources;
using System.Reflection;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Encapsulates access to the normal .Net resource manager that provides strongly-typed resource access.
	/// </summary>
	public class OmniResources
	{
		// Constructors
		protected OmniResources()
		{
		}

		// Dynamically create a resource manager that gets 
		// loaded with data from the PC Text Resources files 
		private static ResourceManager	m_resourceMgr = null;
		private static void CreateResourceManager()
		{
			Assembly assem = Assembly.GetExecutingAssembly();
			// specify the full name of the string table, including the namespace
			m_resourceMgr = new ResourceManager("GARDETRA.MicrotoxOmni.Core.Resources.PCStringTable", assem);
		}
		
		// Interfaces
		public static System.Resources.ResourceManager Resources()
		{
			// Created on first use and then cached for the life of the process.
			if(m_resourceMgr == null)
			{ 
				CreateResourceManager();
			}
			return m_resourceMgr;
		}
		public static string MessageDialogCaption
		{
			get
			{
				// An empty value means not yet loaded; if the resource is missing or empty, the
				// retry happens on every access.
				if(m_messageDialogCaption.Length == 0)
				{
					m_messageDialogCaption = OmniResources.LoadString("Message.DialogCaption", m_messageDialogCaption);
				}
				return m_messageDialogCaption;
			}
		}
		/// <summary>
		/// This is an instance property backed by a static field, so it needs an OmniResources
		/// object even though the class has only static callers.
		/// </summary>
		public string ErrorDialogCaption
		{
			get
			{
				if(m_errorDialogCaption.Length == 0)
				{
					m_errorDialogCaption = OmniResources.LoadString("Error.DialogCaption", m_errorDialogCaption);
				}
				return m_errorDialogCaption;
			}
		}
		public static string LoadString(string name)
		{
			string		returnString = "";
			if(m_resourceMgr == null)
			{
				CreateResourceManager();
			}
			if(m_resourceMgr != null)
			{
				// Any lookup failure becomes an empty string; a missing name can still return null
				// from GetString.
				try
				{
					returnString = m_resourceMgr.GetString(name);
				}
				catch (Exception)
				{
				}
			}
			return returnString;
		}
		public static string LoadString(string name, string defaultValue)
		{
			string		returnString = LoadString(name);
			// Null and empty are both treated as missing and replaced by the default.
			if((returnString == null) || returnString.Length == 0)
			{
				returnString = defaultValue;
			}
			return returnString;
		}				
   
		// Members
		private static string				m_messageDialogCaption = "";
		private static string				m_errorDialogCaption = "";
	}
}
