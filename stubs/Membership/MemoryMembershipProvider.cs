// Stand-in for the sign-in service behind the Account pages: ASP.NET's SqlMembershipProvider with its
// aspnetdb database (tables and stored procedures), which cannot be had here. It keeps the users it
// creates in memory for the life of the site's process, checks their passwords, and changes a password
// when the old one is right. Only the members that the Login, CreateUserWizard and ChangePassword
// controls call do work; the others throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.Security;

namespace dangan.Stubs
{
    public class MemoryMembershipProvider : MembershipProvider
    {
        /// <summary>
        /// Users are kept here only for the life of the process, and their names match without
        /// case; SqlMembershipProvider stores them in its database across restarts.
        /// </summary>
        static readonly Dictionary<string, string> passwords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        int minPasswordLength = 6;

        public override void Initialize(string name, NameValueCollection config)
        {
            string length = config["minRequiredPasswordLength"];
            // Only minRequiredPasswordLength is read from the configuration. Attributes such as
            // requiresQuestionAndAnswer or passwordFormat, which SqlMembershipProvider honours,
            // are ignored here in favour of the fixed values below.
            if (!String.IsNullOrEmpty(length)) minPasswordLength = Int32.Parse(length);
            base.Initialize(name, config);
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            if (String.IsNullOrEmpty(username)) { status = MembershipCreateStatus.InvalidUserName; return null; }
            if (password == null || password.Length < minPasswordLength) { status = MembershipCreateStatus.InvalidPassword; return null; }
            lock (passwords)
            {
                if (passwords.ContainsKey(username)) { status = MembershipCreateStatus.DuplicateUserName; return null; }
                passwords[username] = password;
            }
            status = MembershipCreateStatus.Success;
            DateTime now = DateTime.Now;
            return new MembershipUser(Name, username, providerUserKey ?? Guid.NewGuid(), email, null, null, true, false, now, now, now, now, DateTime.MinValue);
        }

        public override bool ValidateUser(string username, string password)
        {
            string stored;
            // Passwords are compared as stored clear text, with no failed-attempt count or
            // lockout. SqlMembershipProvider, by contrast, hashes passwords by default and locks a
            // user out after repeated failures.
            lock (passwords)
                return username != null && passwords.TryGetValue(username, out stored) && stored == password;
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            if (newPassword == null || newPassword.Length < minPasswordLength || !ValidateUser(username, oldPassword)) return false;
            lock (passwords)
                passwords[username] = newPassword;
            return true;
        }

        public override string ApplicationName { get { return "/"; } set { } }
        public override bool EnablePasswordReset { get { return false; } }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return 5; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override int MinRequiredPasswordLength { get { return minPasswordLength; } }
        public override int PasswordAttemptWindow { get { return 10; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Clear; } }
        public override string PasswordStrengthRegularExpression { get { return ""; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool RequiresUniqueEmail { get { return false; } }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(string username, bool userIsOnline) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
    }
}
