/*
 * Sends requests to a remote PHP API and returns each response body as raw text, leaving parsing
 * to callers. The base address is resolved lazily and cached in _ApiDomain by GetApiDomain. Each
 * public method packs its fields into a flat array of alternating keys and values. POST and DELETE
 * calls go through MakeRequest, which serializes that array with Jsonify into a JSON body; GET
 * calls go through MakeGETRequest, which turns it into a query string. Both convert network
 * failures into one exception carrying a user-facing message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Quadatec.Remaining.DatabaseGuy
{
    public class Connector
    {
        /// <summary>
        /// Cached base address, per instance; once it holds a non-empty value, no further
        /// environment or network lookup happens.
        /// </summary>
        string _ApiDomain;

        async Task<string> GetApiDomain()
        {
            // The environment variable is read only while the cache is null, so an empty variable
            // leaves "" cached and falls through to the remote fetch below.
            _ApiDomain = _ApiDomain ?? Environment.GetEnvironmentVariable("REMAINING_API");
            if (string.IsNullOrEmpty(_ApiDomain))
            {
                // The fetched text is appended to the fixed prefix, so the result is never empty
                // and is cached for later calls.
                _ApiDomain = "https://remaining." + await new HttpClient().GetStringAsync("https://config.example/domain.conf");
            }
            return _ApiDomain;
        }

        static string EscapeJson(string value)
        {
            if (value == null)
            {
                return "";
            }
            // Backslashes are escaped first so the backslashes added for quotes and control
            // characters are not doubled again.
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
        }

        /// <summary>
        /// Takes pairs at even/odd positions, so data needs an even length; null gives "{}".
        /// Example: ["a","x","b","y"] builds "\"a\":\"x\",\"b\":\"y\"," and the final comma is cut,
        /// giving {"a":"x","b":"y"}.
        /// </summary>
        async Task<string> Jsonify(string[] data)
        {
            return await Task.Run(() => 
            {
                if (data == null)
                {
                    return "{}";
                }

                var strJson = "";
                for (int i = 0; i < data.Length; i += 2)
                {
                    strJson += "\"" + EscapeJson(data[i]) + "\":\"" + EscapeJson(data[i + 1]) + "\",";
                }
                return "{" + strJson.Substring(0, strJson.Length - 1) + "}";
            });
        }

        /// <summary>
        /// Joins error entries as a dash list. For example, ["a","b"] becomes "- a\n- b" after Trim
        /// drops the last newline, and an empty sequence gives "".
        /// </summary>
        public async Task<string> OrganizeResponseError(IEnumerable<object> respError)
        {
            return await Task.Run(() =>
            {
                var errorS = "";
                foreach (var e in respError)
                {
                    errorS += "- " + e + "\n";
                }
                return errorS.Trim();
            });
        }

        /// <summary>
        /// Returns the body whatever the HTTP status code, so callers must read success or failure
        /// from the returned text.
        /// </summary>
        async Task<string> MakeRequest(HttpMethod method, string[] data, string api, string token = null)
        {
            try
            {
                using (var req = new HttpRequestMessage()
                {
                    RequestUri = new Uri(await GetApiDomain() + "/api/" + api),
                    Method = method,
                    Content = new StringContent(await Jsonify(data))
                })
                {
                    // The header is added only for a non-empty token, so unauthenticated calls
                    // pass null.
                    if (!string.IsNullOrEmpty(token))
                    {
                        req.Headers.TryAddWithoutValidation("authorization", token);
                    }

                    using (var client = new HttpClient())
                    using (var response = await client.SendAsync(req))
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                }
            }catch(Exception e)
            {
                // Host lookup failures, cancellations (including HttpClient timeouts) and
                // WebException all become the same message; anything else is rethrown.
                if (e is Java.Net.UnknownHostException || e is OperationCanceledException || e is WebException)
                {
                    throw new Exception("Connection to server lost \n Please make sure you have a valid internet connection");
                }
                throw e;
            }
        }

        /// <summary>
        /// Example: "records.php" with ["column","title","direction","asc"] yields
        /// "records.php?column=title&amp;direction=asc&amp;". Keys and values are concatenated as
        /// given.
        /// </summary>
        async Task<string> MakeGETRequest(string api, string token, params string[] variables)
        {
            try
            {
                string link = api + "?";
                for (int i = 0; i < variables.Length; i += 2)
                {
                    link += variables[i] + "=" + variables[i + 1] + "&";
                }

                using (var client = new HttpClient())
                {
                    // Unlike MakeRequest, only null skips the header here; an empty token still
                    // adds it.
                    if (token != null)
                    {
                        client.DefaultRequestHeaders.TryAddWithoutValidation("authorization", token);
                    }

                    // GetStringAsync throws HttpRequestException on a non-success status, and that
                    // exception is rethrown unchanged by the handler below.
                    return await client.GetStringAsync(await GetApiDomain() + "/api/" + link);
                }
            }catch(Exception e)
            {
                if (e is Java.Net.UnknownHostException || e is OperationCanceledException || e is WebException)
                {
                    throw new Exception("Connection to server lost \n Please make sure you have a valid internet connection");
                }
                throw e;
            }
        }
        

        /// <summary>
        /// The username comes from the parameter, not from the user object.
        /// </summary>
        public async Task<string> AddUser(Models.DatabaseModels.User user, string username)
        {
            return await MakeRequest(HttpMethod.Post, new[]{ 
                "username", username, 
                "password", user.Password, 
                "security_question", user.SecQues, 
                "secret_answer", user.SecAns,
                "display_name", user.DisplayName,
                "confirm_password", user.ConfPassword
            }, "register.php");
        }

        public async Task<string> GetUserDetails(string username)
        {
            return await MakeRequest(HttpMethod.Post, new[] { 
                "action", "security_question", 
                "username", username
            }, "user.php");
        }

        public async Task<string> ResetPassword(long id, string secAns, string newP, string confirmP)
        {
            return await MakeRequest(HttpMethod.Post, new[] {
                "action", "reset_password",
                "id", id.ToString(), 
                "sec_ans", secAns,
                "pass", newP,
                "confirm_pass", confirmP
            }, "user.php");
        }

        public async Task<string> UpdatePassword(string oldP, string newP, string confirmP, string token)
        {
            return await MakeRequest(HttpMethod.Post, new[] {
                "action", "update_password", 
                "old", oldP, 
                "new", newP, 
                "confirm",confirmP
            }, "user.php", token);
        }

        public async Task<string> Login(string username, string password)
        {
            return await MakeRequest(HttpMethod.Post, new[] { 
                "action", "login", 
                "username", username, 
                "password", password
            }, "user.php");
        }

        /// <summary>
        /// Only the action is sent; the user is identified solely through the authorization header.
        /// </summary>
        public async Task<string> CheckUserToken(string token)
        {
            return await MakeRequest(HttpMethod.Post, new[] { 
                "action", "validate_token" 
            }, "user.php", token);
        }

        /// <summary>
        /// Fetches records as a GET, passing the column and direction values as query parameters.
        /// </summary>
        public async Task<string> LoadData(string token, string column, string direction)
        {
            return await MakeGETRequest("records.php", token, new[] {
                "column", column,
                "direction", direction
            });
        }

        public async Task<string> AddRecord(string title, string details, string dueDate, string hour, string minute, string token)
        {
            return await MakeRequest(HttpMethod.Post, new[] {
                "action", "add_record",
                "title", title, 
                "details", details,
                "due_date", dueDate,
                "h", hour, 
                "m", minute
            }, "records.php", token);
        }

        public async Task<string> UpdateRecord(long recordID, string title, string details, string dueDate, string hour, string minute, string token)
        {
            return await MakeRequest(HttpMethod.Post, new[] { 
            "action", "update_record",
            "title", title,
            "details", details,
            "due_date", dueDate,
            "h", hour,
            "m", minute,
            "record", recordID.ToString()
            }, "records.php", token);
        }

        public async Task<string> GetRecordDetails(long id, string token)
        {
            // Uses the same endpoint as LoadData, distinguished by the record parameter.
            return await MakeGETRequest("records.php", token, new[] { "record", id.ToString() });
        }

        public async Task<string> DeleteRecord(long id, string token)
        {
            // The record id travels in the path's query string; the null data still produces a
            // "{}" body through Jsonify.
            return await MakeRequest(HttpMethod.Delete, null, "records.php?record=" + id.ToString(), token);
        }
    }
}
