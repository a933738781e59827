/*
 * Keeps the user list, loaded from the users file, together with the open sessions, which are held
 * only in memory. A single static lock guards both the lazy creation of the one instance and every
 * member. Each change to the users rewrites the whole list to the file, while Logon only checks a
 * password; the caller then asks GetSessionId for an id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace TViewService
{
    /// <summary>
    /// The users (Users.sdb, passwords kept with TViewEncryption) and the open sessions. An empty
    /// database holds the default user "admin" with the password "admin".
    /// </summary>
    public class TViewUserDatabase
    {
        [Serializable]
        public class TViewUserEntry
        {
            public string uniqueID;
            public string userID;
            public string password;
        }

        /// <summary>
        /// The same lock guards the singleton and all data. Monitor locks are re-entrant, so the
        /// constructor's AddUser call inside Instance does not deadlock.
        /// </summary>
        private static readonly object _Locker = new object();
        private static TViewUserDatabase _instance;
        public static TViewUserDatabase Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new TViewUserDatabase();
                    return _instance;
                }
            }
        }

        private readonly List<TViewUserEntry> users;
        private readonly Dictionary<long, string> sessions = new Dictionary<long, string>();
        private string FileName { get { return TViewServerConfigurationSys.Instance.Data.usersDBName; } }

        private TViewUserDatabase()
        {
            users = TViewDatabaseFile.Load<List<TViewUserEntry>>(FileName);
            if (users.Count == 0)
                AddUser("admin", "admin");
        }

        public bool IsSessionActive(long sessionId)
        {
            lock (_Locker)
                return sessions.ContainsKey(sessionId);
        }

        public bool Logon(string user, string password)
        {
            lock (_Locker)
                return users.Any(u => u.userID == user && new TViewDecryption(u.password).ClearText == password);
        }

        public long GetSessionId(string user)
        {
            byte[] bytes = new byte[8];
            long sessionId = 0;
            lock (_Locker)
            {
                // The mask clears the sign bit, and the loop rejects 0 and ids already in use, so
                // every issued id is positive and unique. IsSessionActive(0) is therefore always
                // false.
                while (sessionId <= 0 || sessions.ContainsKey(sessionId))
                {
                    new RNGCryptoServiceProvider().GetBytes(bytes);
                    sessionId = BitConverter.ToInt64(bytes, 0) & long.MaxValue;
                }
                // The id maps to the user name, and one user may hold several sessions at once.
                sessions[sessionId] = user;
            }
            return sessionId;
        }

        public void Logoff(long sessionId)
        {
            lock (_Locker)
                sessions.Remove(sessionId);
        }

        /// <summary>Adds a user; an empty user id or one that already exists is refused.</summary>
        public bool AddUser(string user, string password)
        {
            lock (_Locker)
            {
                if (string.IsNullOrEmpty(user) || users.Any(u => u.userID == user))
                    return false;
                // A null password is stored as the encryption of "".
                users.Add(new TViewUserEntry { uniqueID = Guid.NewGuid().ToString(), userID = user, password = new TViewEncryption(password ?? "").CipherText });
                TViewDatabaseFile.Save(FileName, users);
                return true;
            }
        }

        /// <summary>Sets a user's password; answers the reason of a refusal, or null.</summary>
        public string UpdateUser(string uniqueID, string password)
        {
            lock (_Locker)
            {
                TViewUserEntry entry = users.FirstOrDefault(u => u.uniqueID == uniqueID);
                if (entry == null)
                    return "No such user.";
                entry.password = new TViewEncryption(password ?? "").CipherText;
                TViewDatabaseFile.Save(FileName, users);
                return null;
            }
        }

        public void DeleteUser(string uniqueID)
        {
            lock (_Locker)
            {
                // An unknown id removes nothing, but the list is still saved.
                users.RemoveAll(u => u.uniqueID == uniqueID);
                TViewDatabaseFile.Save(FileName, users);
            }
        }

        /// <summary>The users as stored.</summary>
        public List<TViewUserEntry> GetAllUsers()
        {
            // The list is a copy, but its entries are shared, so editing one changes memory
            // without saving it.
            lock (_Locker)
                return users.ToList();
        }
    }
}
