/*
 * Holds a user's ID, access level, password and system-account flag, all fixed at construction and
 * exposed read-only.
 */
namespace GARDETRA.MicrotoxOmni.Core.UserMgmt
{
	public class UserAccount
	{
        #region Constructors
        /// <summary>
        /// Leaves the password empty and the system flag false; UserLogin builds the current user
        /// this way.
        /// </summary>
        public UserAccount(string username, UserAccountManager.AccessLevel accessLevel)
		{
			m_userID = username;
			m_accessLevel = accessLevel;
		}

		public UserAccount(string username, UserAccountManager.AccessLevel accessLevel, string password, bool systemAccount)
		{
			m_userID = username;
			m_accessLevel = accessLevel;
			m_password = password;
			m_systemAccount = systemAccount;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Only Manager counts; User and None do not.
        /// </summary>
        public bool IsManager() { return m_accessLevel == UserAccountManager.AccessLevel.Manager; }
        #endregion

        #region Class Properties
        public string UserID { get { return m_userID; } }

        public UserAccountManager.AccessLevel Access { get { return m_accessLevel; } }

        /// <summary>
        /// Enum member name, e.g. "Manager".
        /// </summary>
        public string AccessDescription { get { return m_accessLevel.ToString(); } }

        public string Password { get { return m_password; } }

        public bool SystemAccount { get { return m_systemAccount; } }
        #endregion

        public override string ToString()
        {
            return m_userID;
        }

        #region Class Members

        private UserAccountManager.AccessLevel m_accessLevel;
        private string m_userID = "";
        private string m_password = "";
        private bool m_systemAccount = false;
        #endregion
    }
}
