/*
 * Manages accounts through stored procedures. GetUserList reads every account row into UserAccount
 * objects, UserLogin checks credentials and stores the result as CurrentUser, and the maintenance
 * calls add, delete or re-password accounts. AddUser and DeleteUser check CurrentUser's access
 * level, so a login or the CurrentUser setter must come first. Database failures are wrapped in
 * AccountException codes with Normal severity, except the list query, which returns null.
 */
using System;
using System.Collections;
using GARDETRA.MicrotoxOmni.Core.Database;
using System.Data;

namespace GARDETRA.MicrotoxOmni.Core.UserMgmt
{
	public class UserAccountManager
	{
		public enum AccessLevel { None=0, User, Manager }

        #region Constructors
        // Constructor
        public UserAccountManager() { }

		/// <summary>
		/// Returns the one static instance; the public constructor can still make others, each with
		/// its own CurrentUser.
		/// </summary>
		public static UserAccountManager Instance()
		{
			return accountManager; 
		}
        #endregion

        #region Public Methods
        #region Query the User Accounts
        public ArrayList GetUserList()
        {
            // Reads from the currently selected database path.
            return GetUserList(OmniDatabase.SelectedDatabaseFullPath);
        }

        public ArrayList GetUserList(string selectedDatabasePath)
        {
            // Creates a database object for the given path, whereas the other methods use
            // OmniDatabase.Instance().
            IOmniDatabase omniDB = OmniDatabase.CreateInstance(selectedDatabasePath);
            omniDB.SetStoredProcedure("Core_spGetUserAccountList");
            DataTable dt = null;
            try
            {
                dt = omniDB.ExecuteRecordset();
            }
            catch
            {
                // A failed query returns null, which callers must tell apart from an empty list.
                return null;
            }

            ArrayList userList = new ArrayList();
            string username; AccessLevel access; string password; bool systemAccount;
            UserAccount account;
            // A null table or a table with no rows gives an empty list.
            if (dt!=null)
                foreach (DataRow row in dt.Rows)
                {
                    username = OmniDatabase.ConvertToString(row["UserID"]);
                    // The stored integer is cast straight to AccessLevel: 0 is None, 1 User, 2
                    // Manager, and other numbers become unnamed values.
                    access = (AccessLevel)OmniDatabase.ConvertToInt(row["AccessLevel"]);
                    password = OmniDatabase.ConvertToString(row["Password"]);
                    systemAccount = OmniDatabase.ConvertToBool(row["SystemAccount"]);
                    account = new UserAccount(username, access, password, systemAccount);
                    userList.Add(account);
                }
            return userList;
        }
        #endregion

        #region Login
        /// <summary>
        /// Asks the login procedure for the access level of this user and password. A null scalar,
        /// a conversion failure or a database error all become UserAccountLookupFailure and leave
        /// CurrentUser unchanged. On success CurrentUser is replaced with an account holding only
        /// the ID and level; the password is not kept.
        /// </summary>
        public void UserLogin(string user, string password)
        {
            IOmniDatabase omniDB = OmniDatabase.Instance();
            omniDB.SetStoredProcedure("Core_spUserLogin");
            omniDB.AddParameter("@CheckUserID", user);
            omniDB.AddParameter("@CheckPassword", password);
            AccessLevel access = AccessLevel.None;
            try
            {
                object result = omniDB.ExecuteScalar();
                // Forces a missing result into the catch below so it reports as a lookup failure.
                if (result == null) throw new NullReferenceException();
                access = (AccessLevel)Convert.ToInt32(result);
            }
            catch (Exception) { throw new AccountException(AccountException.Code.UserAccountLookupFailure, Common.MicrotoxOmniException.Severity.Normal); }
            m_currentUserAccount = new UserAccount(user, access);
        }
        #endregion

        #region Maintain User Accounts
        /// <summary>
        /// Only a Manager CurrentUser may delete; any other level gets UnauthorizedRequest.
        /// CurrentUser must be set first. A database error becomes DatabaseDeleteFailure.
        /// </summary>
        public void DeleteUser(string user)
        {
            if (m_currentUserAccount.Access == AccessLevel.Manager)
            {
                IOmniDatabase omniDB = OmniDatabase.Instance();
                omniDB.SetStoredProcedure("Core_spDeleteUserAccount");
                omniDB.AddParameter("@DeleteUserID", user);
                try
                {
                    omniDB.ExecuteNonQuery();
                }
                catch (Exception) { throw new AccountException(AccountException.Code.DatabaseDeleteFailure, Common.MicrotoxOmniException.Severity.Normal); }
            }
            else throw new AccountException(AccountException.Code.UnauthorizedRequest, Common.MicrotoxOmniException.Severity.Normal);
        }

		/// <summary>
		/// Manager-only like DeleteUser. The level is stored as its integer value and the new
		/// account is never a system account. A database error becomes DatabaseSaveFailure.
		/// </summary>
		public void AddUser(string user, string password, AccessLevel accessLevel)
        {
            if (m_currentUserAccount.Access == AccessLevel.Manager)
            {
				IOmniDatabase omniDB = OmniDatabase.Instance();
				omniDB.SetStoredProcedure("Core_spAddUserAccount");
				omniDB.AddParameter("@AddUserID", user);
				omniDB.AddParameter("@AddPassword", password);
				omniDB.AddParameter("@AddAccessLevel", Convert.ToInt32(accessLevel));
				omniDB.AddParameter("@AddSystemAccount", false);
				try 
				{
					omniDB.ExecuteNonQuery(); 
					}
				catch (Exception) { throw new AccountException(AccountException.Code.DatabaseSaveFailure, Common.MicrotoxOmniException.Severity.Normal); }
            }
            else throw new AccountException(AccountException.Code.UnauthorizedRequest, Common.MicrotoxOmniException.Severity.Normal);
        }

        /// <summary>
        /// Unlike AddUser and DeleteUser, it does not consult CurrentUser; any database error
        /// becomes ChangePasswordFailure.
        /// </summary>
        public void ChangePassword(string user, string newPassword)
        {
            IOmniDatabase omniDB = OmniDatabase.Instance();
            omniDB.SetStoredProcedure("Core_spChangeUserPassword");
            omniDB.AddParameter("@ChangePassword", newPassword);
            omniDB.AddParameter("@ChangeUserID", user);
            try { omniDB.ExecuteNonQuery(); }
            catch (Exception) { throw new AccountException(AccountException.Code.ChangePasswordFailure, Common.MicrotoxOmniException.Severity.Normal); }
        }
        #endregion
        #endregion

        #region Class Properties
        /// <summary>
        /// Set by UserLogin; the setter replaces it directly without calling the login procedure.
        /// </summary>
        public UserAccount CurrentUser { get { return m_currentUserAccount; } set { m_currentUserAccount = value; } }
        #endregion

        #region Class Members
        private UserAccount m_currentUserAccount = null;
        /// <summary>
        /// Created once when the type initialises and returned by Instance().
        /// </summary>
        private static readonly UserAccountManager accountManager = new UserAccountManager(); // shared instance
        #endregion

    }
}
