// Stand-in for the account and licence service (service.php, PathManager.awsServiceURL): reads the `action` of each
// multipart POST and answers in the JSON its caller parses ({"Status":int,"Message":string,…}; 0 is success).
//
// - Licence, key, seat, trial and purchase actions (InitMachine, GetKeyInfo, ReclaimSeat, AssignUserKey, GetUserKeys,
//   ActivateSeat, ReturnSeat, RequestTrial, RegisterKey, UnregisterKey, CreateSubscription, DeleteSubscription,
//   SubscribeUser) always refuse: a non-zero Status and a message, never a key, seat, device or trial.
// - Sign-in actions know only the accounts registered here (RegisterAccount), kept in FOLDER/service-data/accounts.json.
//   A new account is unverified until its verification link is opened: the link goes to the server's log instead of
//   an e-mail (at RegisterAccount and ResendEmailVerification), and a sign-in with the right password answers 32
//   ("e-mail not verified", which LogginIn turns into the verify-e-mail panel) until then. ResendEmailVerification and
//   RequestPasswordReset answer 0 for a registered address and 30 ("Email address has not been registered") for any
//   other, as ResendVerificationPanel and ResetPasswordPanel read it.
// - A sign-in (AuthenticateUser2, AuthenticateUser) opens a session (id, token, S3 access key, one hour) and carries
//   no licence key: UserKeys is always []. Its Content lists the account's cloud folders and files.
// - Cloud folder and file actions (CreateFileAndFolder, CreateFolder, DeleteFile, DeleteFolder) need a live session
//   (else 10) and are kept with the account; the session files themselves go to S3 (Server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace WebService
{
    public class AccountService
    {
        public const string DataFolder = "service-data";

        const string S3Url = "https://s3.service-host.example";
        const string S3Bucket = "ca-user-sessions";
        const string S3Extension = ".caSession";

        class StoredFile
        {
            public int Id;
            public string Title, Description, Thumbnail, S3Name, UpdateDateTime;
            public int IsPublic;
        }

        class Folder
        {
            public int Id;
            public string Name, UpdateDateTime;
            public int IsPublic;
            public List<StoredFile> Files = new List<StoredFile>();
        }

        class Account
        {
            public int UserId;
            public string Email, Salt, PasswordHash, FirstName, LastName, PhoneNumber;
            /// <summary>The code of the verification link; null once the link was opened.</summary>
            public string VerificationCode;
            public List<Folder> Folders = new List<Folder>();
        }

        class Data
        {
            public int NextUserId = 1, NextFolderId = 1, NextFileId = 1;
            public List<Account> Accounts = new List<Account>();
        }

        class Session
        {
            public Account account;
            public string id, token, accessKeyId, secretAccessKey;
            public DateTime expiration;
        }

        static readonly JsonSerializerOptions stored = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        static readonly string[] refusedKeyActions =
        {
            "GetKeyInfo", "ReclaimSeat", "AssignUserKey", "GetUserKeys", "ActivateSeat", "ReturnSeat",
            "RegisterKey", "UnregisterKey", "RequestTrial", "CreateSubscription", "DeleteSubscription", "SubscribeUser"
        };

        readonly string dataFile;
        readonly Data data;
        readonly List<Session> sessions = new List<Session>();
        readonly object sync = new object();

        public AccountService(string folder)
        {
            Directory.CreateDirectory(folder);
            dataFile = Path.Combine(folder, "accounts.json");
            data = File.Exists(dataFile) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), stored) : new Data();
        }

        /// <summary>The JSON reply to one action with its form fields; mail(address, code) sends a verification link.</summary>
        public string Handle(string action, Dictionary<string, string> form, Action<string, string> mail)
        {
            lock (sync)
            {
                Func<string, string> field = k => form.ContainsKey(k) ? form[k] : string.Empty;
                switch (action)
                {
                    case "RegisterAccount": return RegisterAccount(field("Email").Trim(), field("Password"), field("FirstName"), field("LastName"), field("PhoneNumber"), mail);
                    case "AuthenticateUser2": return Authenticate(field("Email").Trim(), field("Password"));
                    case "AuthenticateUser": return Authenticate(field("UserName").Trim(), field("Password"));
                    case "ResendEmailVerification": return ResendEmailVerification(field("Email").Trim(), mail);
                    case "RequestPasswordReset": return ForRegisteredAddress(field("Email").Trim(), "Password reset requested.");
                    case "CreateFileAndFolder":
                    case "CreateFolder":
                    case "DeleteFile":
                    case "DeleteFolder":
                        return Cloud(action, field);
                    case "InitMachine":
                        return Reply(53, "InitMachine refused: this service registers no devices.");
                }
                if (refusedKeyActions.Contains(action))
                    return Reply(27, action + " refused: this service grants no licence keys, seats or trials.");
                return Reply(1, "Unknown action: " + action);
            }
        }

        /// <summary>Whether a live session holds this S3 access key.</summary>
        public bool KnowsAccessKey(string accessKeyId)
        {
            lock (sync) return !string.IsNullOrEmpty(accessKeyId) && sessions.Any(s => s.accessKeyId == accessKeyId && s.expiration > DateTime.UtcNow);
        }

        static string Reply(int status, string message, Dictionary<string, object> fields = null)
        {
            var reply = new Dictionary<string, object> { { "Status", status }, { "Message", message } };
            if (fields != null) foreach (var f in fields) reply[f.Key] = f.Value;
            return JsonSerializer.Serialize(reply);
        }

        static string Now() { return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        static string Random(int bytes) { return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)); }

        static string Hash(string salt, string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password)));
        }

        Account Find(string email)
        {
            return data.Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        void Save()
        {
            File.WriteAllText(dataFile, JsonSerializer.Serialize(data, stored));
        }

        /// <summary>Opens a verification link: true when its code was an unverified account's.</summary>
        public bool Verify(string code)
        {
            lock (sync)
            {
                Account account = data.Accounts.FirstOrDefault(a => a.VerificationCode != null && a.VerificationCode == code);
                if (account == null) return false;
                account.VerificationCode = null;
                Save();
                return true;
            }
        }

        string RegisterAccount(string email, string password, string firstName, string lastName, string phone, Action<string, string> mail)
        {
            if (email.Length == 0 || !email.Contains('@')) return Reply(36, "Email address is required.");
            if (password.Length < 8 || !password.Any(char.IsDigit) || password.Any(char.IsWhiteSpace))
                return Reply(3, "Passwords must be at least 8 characters, have at least one digit, and have no spaces");
            if (Find(email) != null) return Reply(42, "Email address is in use by another user.");
            var account = new Account
            {
                UserId = data.NextUserId++, Email = email, Salt = Random(16),
                FirstName = firstName, LastName = lastName, PhoneNumber = phone, VerificationCode = Random(16),
            };
            account.PasswordHash = Hash(account.Salt, password);
            data.Accounts.Add(account);
            Save();
            mail(email, account.VerificationCode);
            return Reply(0, "Account registered.");
        }

        string Authenticate(string email, string password)
        {
            Account account = Find(email);
            if (account == null || account.PasswordHash != Hash(account.Salt, password))
                return Reply(2, "Authentication Failed");
            if (account.VerificationCode != null) return Reply(32, "Email address has not been verified.");
            var session = new Session
            {
                account = account, id = Random(16), token = Random(32), accessKeyId = "AKIA" + Random(8),
                secretAccessKey = Random(20), expiration = DateTime.UtcNow.AddHours(1),
            };
            sessions.Add(session);
            return Reply(0, string.Empty, new Dictionary<string, object>
            {
                { "UserId", account.UserId },
                { "SessionId", session.id },
                { "SessionToken", session.token },
                { "Expiration", session.expiration.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
                { "FirstName", account.FirstName ?? string.Empty },
                { "LastName", account.LastName ?? string.Empty },
                { "PhoneNumber", account.PhoneNumber ?? string.Empty },
                { "S3Bucket", S3Bucket },
                { "S3Extension", S3Extension },
                { "S3Url", S3Url },
                { "AccessKeyId", session.accessKeyId },
                { "SecretAccessKey", session.secretAccessKey },
                { "FederatedUserId", "user-" + account.UserId },
                { "UserKeys", new object[0] },
                { "Content", Content(account) },
            });
        }

        static Dictionary<string, object> Content(Account account)
        {
            return new Dictionary<string, object>
            {
                { "Status", 0 },
                { "Message", string.Empty },
                { "Folders", account.Folders.Select(f => FolderReply(account, f)).ToList() },
                { "Subscriptions", new object[0] },
                { "Publications", new object[0] },
            };
        }

        static Dictionary<string, object> FolderReply(Account account, Folder f)
        {
            return new Dictionary<string, object>
            {
                { "Status", 0 }, { "Message", string.Empty },
                { "Id", f.Id }, { "UserId", account.UserId }, { "Name", f.Name }, { "IsPublic", f.IsPublic },
                { "UpdateDateTime", f.UpdateDateTime }, { "UniqueId", "user-" + account.UserId },
                { "Files", f.Files.Select(x => new Dictionary<string, object>
                    {
                        { "Status", 0 }, { "Message", string.Empty },
                        { "Id", x.Id }, { "Title", x.Title }, { "Description", x.Description }, { "Thumbnail", x.Thumbnail },
                        { "S3Name", x.S3Name }, { "IsPublic", x.IsPublic }, { "UpdateDateTime", x.UpdateDateTime },
                    }).ToList() },
            };
        }

        string ForRegisteredAddress(string email, string message)
        {
            if (email.Length == 0) return Reply(36, "Email address is required.");
            if (Find(email) == null) return Reply(30, "Email address has not been registered");
            return Reply(0, message);
        }

        string ResendEmailVerification(string email, Action<string, string> mail)
        {
            Account account = Find(email);
            if (account == null || account.VerificationCode == null) return ForRegisteredAddress(email, "Email address is already verified.");
            mail(account.Email, account.VerificationCode);
            return Reply(0, "Verification e-mail sent.");
        }

        string Cloud(string action, Func<string, string> field)
        {
            Session session = sessions.FirstOrDefault(s => s.id == field("SessionId") && s.token == field("SessionToken") && s.expiration > DateTime.UtcNow);
            if (session == null) return Reply(10, "Session expired. Please login");
            Account account = session.account;
            Func<string, int> number = k => { int n; return int.TryParse(field(k), out n) ? n : 0; };
            Func<string, int> flag = k => field(k) == "1" || field(k).Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
            switch (action)
            {
                case "CreateFolder":
                    {
                        Folder folder = NewFolder(account, field("Name"), flag("IsPublic"));
                        Save();
                        return Reply(0, string.Empty, FolderReply(account, folder).Where(p => p.Key != "Status" && p.Key != "Message").ToDictionary(p => p.Key, p => p.Value));
                    }
                case "CreateFileAndFolder":
                    {
                        Folder folder = account.Folders.FirstOrDefault(f => f.Id == number("FolderId"));
                        if (folder == null) folder = NewFolder(account, field("Name"), flag("IsPublic"));
                        else folder.UpdateDateTime = Now();
                        StoredFile file = account.Folders.SelectMany(f => f.Files).FirstOrDefault(x => x.Id == number("FileId"));
                        if (file == null) file = new StoredFile { Id = data.NextFileId++ };
                        foreach (Folder f in account.Folders) f.Files.Remove(file);
                        folder.Files.Add(file);
                        file.Title = field("Title");
                        file.Description = field("Description");
                        file.Thumbnail = field("Thumbnail");
                        file.S3Name = field("S3Name");
                        file.IsPublic = folder.IsPublic;
                        file.UpdateDateTime = Now();
                        Save();
                        return Reply(0, string.Empty, new Dictionary<string, object>
                        {
                            { "FileId", file.Id }, { "FileUpdateDateTime", file.UpdateDateTime },
                            { "FolderId", folder.Id }, { "FolderUpdateDateTime", folder.UpdateDateTime },
                        });
                    }
                case "DeleteFile":
                    {
                        Folder folder = account.Folders.FirstOrDefault(f => f.Files.Any(x => x.Id == number("Id")));
                        if (folder == null) return Reply(1, "File not found.");
                        folder.Files.RemoveAll(x => x.Id == number("Id"));
                        Save();
                        return Reply(0, string.Empty);
                    }
                default:
                    {
                        if (account.Folders.RemoveAll(f => f.Id == number("Id")) == 0) return Reply(1, "Folder not found.");
                        Save();
                        return Reply(0, string.Empty);
                    }
            }
        }

        Folder NewFolder(Account account, string name, int isPublic)
        {
            var folder = new Folder { Id = data.NextFolderId++, Name = name, IsPublic = isPublic, UpdateDateTime = Now() };
            account.Folders.Add(folder);
            return folder;
        }
    }
}
