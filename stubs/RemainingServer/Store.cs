// Replacement for the app's web API: users, tokens and records kept in memory, with the checks the API makes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace RemainingServer
{
    public class Store
    {
        public class User
        {
            public long Id;
            public string Username, Password, DisplayName, SecQues, SecAns;
        }

        public class Record
        {
            public long Id, Owner;
            public string Title, Details;
            public DateTime DueDate, DateAdded;
        }

        private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        public List<User> Users { get; } = new List<User>();
        public List<Record> Records { get; } = new List<Record>();
        private readonly Dictionary<string, User> _tokens = new Dictionary<string, User>();
        private long _lastId;

        private static object Fail(object error) => new { success = false, error };

        private static string Field(JsonObject body, string name) => body[name] is JsonValue value && value.TryGetValue(out string text) ? text : "";

        public object Register(JsonObject body)
        {
            lock (this)
            {
                var user = new User
                {
                    Username = Field(body, "username").Trim(),
                    Password = Field(body, "password"),
                    DisplayName = Field(body, "display_name").Trim(),
                    SecQues = Field(body, "security_question").Trim(),
                    SecAns = Field(body, "secret_answer").Trim()
                };
                var errors = new Dictionary<string, string>();
                if (user.Username.Length < 5)
                    errors["username"] = "Username must be at least 5 characters";
                else if (Users.Any(u => string.Equals(u.Username, user.Username, StringComparison.OrdinalIgnoreCase)))
                    errors["username"] = "Username is already taken";
                if (user.Password.Length < 8)
                    errors["password"] = "Password must be at least 8 characters";
                if (user.Password != Field(body, "confirm_password"))
                    errors["confirm_password"] = "Passwords don't match";
                if (user.DisplayName == "")
                    errors["display_name"] = "Display name is required";
                if (user.SecQues == "" || user.SecAns == "")
                    errors["security_question"] = "Security question and answer are required";
                if (errors.Count > 0)
                    return Fail(errors);
                user.Id = ++_lastId;
                Users.Add(user);
                return new { success = true };
            }
        }

        public object UserAction(JsonObject body, string token)
        {
            lock (this)
            {
                switch (Field(body, "action"))
                {
                    case "login":
                        var user = Users.FirstOrDefault(u => string.Equals(u.Username, Field(body, "username"), StringComparison.OrdinalIgnoreCase) && u.Password == Field(body, "password"));
                        if (user == null)
                            return Fail("Wrong username or password");
                        var newToken = Guid.NewGuid().ToString("N");
                        _tokens[newToken] = user;
                        return new { success = true, data = new { token = newToken, profile_name = user.DisplayName } };
                    case "security_question":
                        user = Users.FirstOrDefault(u => string.Equals(u.Username, Field(body, "username"), StringComparison.OrdinalIgnoreCase));
                        return user == null ? Fail("No user has this username") : new { success = true, data = new { id = user.Id, sec_ques = user.SecQues } };
                    case "reset_password":
                        user = Users.FirstOrDefault(u => u.Id.ToString() == Field(body, "id"));
                        if (user == null || !string.Equals(user.SecAns, Field(body, "sec_ans").Trim(), StringComparison.OrdinalIgnoreCase))
                            return Fail("Wrong answer to the security question");
                        return SetPassword(user, Field(body, "pass"), Field(body, "confirm_pass"));
                    case "update_password":
                        user = Authorize(token);
                        if (user == null)
                            return Fail("Invalid token, please login again");
                        if (user.Password != Field(body, "old"))
                            return Fail(new { old = "Old password is wrong" });
                        return SetPassword(user, Field(body, "new"), Field(body, "confirm"));
                    case "validate_token":
                        user = Authorize(token);
                        return user == null ? Fail("Your session has expired, please login again") : new { success = true, data = new { display_name = user.DisplayName } };
                    default:
                        return Fail("Unknown action");
                }
            }
        }

        private static object SetPassword(User user, string password, string confirm)
        {
            if (password.Length < 8)
                return Fail(new { @new = "Password must be at least 8 characters" });
            if (password != confirm)
                return Fail(new { confirm = "Passwords don't match" });
            user.Password = password;
            return new { success = true };
        }

        private User Authorize(string token) => token != null && _tokens.TryGetValue(token, out var user) ? user : null;

        public object ReadRecords(IQueryCollection query, string token)
        {
            lock (this)
            {
                var user = Authorize(token);
                if (user == null)
                    return Fail("Invalid token, please login again");
                var mine = Records.Where(r => r.Owner == user.Id);
                if (query.ContainsKey("record"))
                {
                    var record = mine.FirstOrDefault(r => r.Id.ToString() == query["record"]);
                    return record == null ? Fail("Record not found")
                        : new { success = true, record = new { id = record.Id, title = record.Title, details = record.Details, due_date = record.DueDate.ToString(DATE_FORMAT), date_added = record.DateAdded.ToString(DATE_FORMAT) } };
                }
                string column = query["column"], direction = query["direction"];
                if ((column != "due_date" && column != "id") || (direction != "ASC" && direction != "DESC"))
                    return Fail("Invalid sort order");
                Func<Record, object> key = column == "id" ? r => r.Id : r => r.DueDate;
                mine = direction == "ASC" ? mine.OrderBy(key) : mine.OrderByDescending(key);
                return new { success = true, data = mine.Select(r => new { id = r.Id, title = r.Title, due_date = r.DueDate.ToString(DATE_FORMAT), passed = r.DueDate < DateTime.Now ? 1 : 0 }).ToList() };
            }
        }

        public object SaveRecord(JsonObject body, string token)
        {
            lock (this)
            {
                var user = Authorize(token);
                if (user == null)
                    return Fail("Invalid token, please login again");
                var errors = new Dictionary<string, string>();
                var title = Field(body, "title").Trim();
                if (title == "")
                    errors["title"] = "Title is required";
                if (!DateTime.TryParseExact(Field(body, "due_date"), "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dueDate)
                    || !int.TryParse(Field(body, "h"), out var hour) || hour < 0 || hour > 23
                    || !int.TryParse(Field(body, "m"), out var minute) || minute < 0 || minute > 59)
                    errors["due_date"] = "Due date is not a valid date";
                else
                    dueDate = dueDate.AddHours(hour).AddMinutes(minute);
                if (errors.Count > 0)
                    return Fail(errors);

                Record record;
                switch (Field(body, "action"))
                {
                    case "add_record":
                        record = new Record { Id = ++_lastId, Owner = user.Id, DateAdded = DateTime.Now };
                        Records.Add(record);
                        break;
                    case "update_record":
                        record = Records.FirstOrDefault(r => r.Owner == user.Id && r.Id.ToString() == Field(body, "record"));
                        if (record == null)
                            return Fail("Record not found");
                        break;
                    default:
                        return Fail("Unknown action");
                }
                record.Title = title;
                record.Details = Field(body, "details");
                record.DueDate = dueDate;
                return new { success = true };
            }
        }

        public object DeleteRecord(string id, string token)
        {
            lock (this)
            {
                var user = Authorize(token);
                if (user == null)
                    return Fail("Invalid token, please login again");
                return Records.RemoveAll(r => r.Owner == user.Id && r.Id.ToString() == id) == 0 ? Fail("Record not found") : new { success = true };
            }
        }
    }
}
