/*
 * Checks sign-up, login, the saved session, password reset and change, and logout by driving the
 * app through Phone against the in-memory Store. Asserts combine the screen and Output with
 * Store's users and with DataFile, whose middle line holds the session token. The server rules
 * they rely on are Store's: usernames compared ignoring case, tokens made by Guid.ToString("N"),
 * and security answers trimmed and compared ignoring case.
 */
using System;
using System.IO;
using Xunit;

namespace Quadatec.Remaining.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignUpCreatesTheAccountThenShowsLoginAgain()
        {
            using var phone = new Phone();
            phone.Start();
            // The first submit lacks the confirmation, question and answer, so it stops at "Please
            // fill in all the fields". The second has a mismatched confirmation. Neither creates a
            // user, as the empty Users list shows.
            phone.Do("tap btnShowLogin", "tap btnRgstr", "type txtUsrnm janedoe", "type txtDsplyNm Jane", "type txtPswrd secret123", "tap btnSbmt");
            phone.Do("type txtCnfPswrd secret124", "type txtSecQues First pet?", "type txtSecAns Rex", "tap btnSbmt");

            Assert.Contains("toast: Please fill in all the fields", phone.Output);
            Assert.Contains("toast: Password and confirm password don't match", phone.Output);
            Assert.Empty(phone.Store.Users);

            // The stored password must be secret123, so the test expects typing to replace a
            // field's text rather than append to it.
            phone.Do("type txtCnfPswrd secret123", "tap btnSbmt");

            var user = Assert.Single(phone.Store.Users);
            Assert.Equal(("janedoe", "Jane", "secret123", "First pet?", "Rex"), (user.Username, user.DisplayName, user.Password, user.SecQues, user.SecAns));
            Assert.Contains("TxtMsg TextView \"Your account has been created", phone.Screen);
            Assert.Contains("btnLgn Button", phone.Do("tap BtnPstv"));
        }

        [Fact]
        public void SignUpShowsTheServersErrorsForATakenUsername()
        {
            using var phone = new Phone();
            phone.Account("janedoe", "secret123");
            phone.Start();
            // "JaneDoe" differs from the existing "janedoe" only in case. Register compares
            // usernames with OrdinalIgnoreCase, so it returns "Username is already taken", which
            // the app shows as a dash-led line.
            phone.Do("tap btnShowLogin", "tap btnRgstr", "type txtUsrnm JaneDoe", "type txtDsplyNm Jane", "type txtPswrd secret123", "type txtCnfPswrd secret123",
                "type txtSecQues First pet?", "type txtSecAns Rex", "tap btnSbmt");

            Assert.Contains("TxtMsg TextView \"- Username is already taken\"", phone.Screen);
            Assert.Single(phone.Store.Users);
        }

        [Fact]
        public void LogInOpensHomeWithTheUsersRecordsAndSavesTheToken()
        {
            using var phone = new Phone();
            // Each account gets its own record. ReadRecords keeps only records whose Owner is the
            // logged-in user, so "Not hers" must not appear.
            phone.Account("janedoe", "secret123", ("Exam", new DateTime(2030, 5, 1, 9, 30, 0)));
            phone.Account("johndoe", "secret456", ("Not hers", new DateTime(2030, 6, 1)));
            phone.Start();

            phone.LogIn("janedoe", "wrongpass");
            Assert.Contains("toast: Wrong username or password", phone.Output);
            Assert.StartsWith("activity LauncherScene", phone.Screen);

            var screen = phone.Do("type txtPswrd secret123", "tap btnLgn");

            Assert.StartsWith("activity HomeScreenScene", screen);
            Assert.Contains("lblDsplyNm TextView \"Jane\"", screen);
            // 1 May 2030 falls on a Wednesday. The row shows day/month/year and a 12-hour time.
            Assert.Contains("0: Exam | Wed 01/05/2030 at 09:30 AM | Remaining", screen);
            Assert.DoesNotContain("Not hers", screen);
            Assert.DoesNotContain("dialog", screen);
            // The token line is 32 lowercase hex digits, the form of Guid.ToString("N") that the
            // login action returns.
            Assert.Matches("^v4\n[0-9a-f]{32}\n11\n$", phone.DataFile);
        }

        [Fact]
        public void SavedTokenLogsInAgainAfterARestartAndARejectedOneIsCleared()
        {
            using var phone = new Phone();
            phone.Account("janedoe", "secret123");
            phone.Start();
            phone.LogIn("janedoe", "secret123");

            // The second Start keeps the saved data, so the stored token is used and btnShowLogin
            // goes straight to the home scene.
            phone.Start();
            var screen = phone.Do("tap btnShowLogin");

            Assert.StartsWith("activity HomeScreenScene", screen);
            Assert.Contains("lblDsplyNm TextView \"Jane\"", screen);

            // A token that Store never issued fails Authorize, so validate_token answers with the
            // expired-session message. The app shows that message and blanks only the token line.
            File.WriteAllText(Path.Combine(phone.Storage, "files", "data.dat"), "v4\nforged\n11\n");
            phone.Start();
            screen = phone.Do("tap btnShowLogin");

            Assert.StartsWith("activity LauncherScene", screen);
            Assert.Contains("TxtMsg TextView \"Your session has expired, please login again\"", screen);
            Assert.Equal("v4\n\n11\n", phone.DataFile);
        }

        [Fact]
        public void ForgotPasswordResetsItWithTheRightAnswerOnly()
        {
            using var phone = new Phone();
            phone.Account("janedoe", "secret123");
            phone.Start();
            // "jane" has four letters, and the app rejects it with a toast before asking for the
            // question.
            phone.Do("tap btnShowLogin", "tap btnFrgtPswrd", "type txtUsrnm jane", "tap btnGtDta");
            Assert.Contains("toast: Please enter a valid username", phone.Output);

            var screen = phone.Do("type txtUsrnm janedoe", "tap btnGtDta");
            Assert.Contains("lblSecQues TextView \"First pet?\"\n", screen);

            // "Max" does not match the stored "Rex", so reset_password fails and the password
            // stays unchanged.
            phone.Do("type txtSecAns Max", "tap btnSbmt", "type TxtNuPs newsecret1", "type TxtCnfPs newsecret1", "tap BtnSbmt");
            Assert.Contains("toast: Wrong answer to the security question", phone.Output);
            Assert.Equal("secret123", phone.Store.Users[0].Password);

            // "rex" differs from "Rex" only in case, which reset_password ignores, so the
            // new-password dialog opens.
            phone.Do("tap BtnCnsl", "back", "tap btnShowLogin", "tap btnFrgtPswrd", "type txtUsrnm janedoe", "tap btnGtDta", "type txtSecAns rex", "tap btnSbmt");
            // In the reset dialog the old-password field holds fixed filler and is disabled. The
            // back key leaves that dialog open.
            Assert.Contains("TxtOldPs EditText \"11111111111111111\" disabled", phone.Screen);
            Assert.Contains("TxtOldPs EditText", phone.Do("back"));
            screen = phone.Do("type TxtNuPs newsecret1", "type TxtCnfPs newsecret1", "tap BtnSbmt");

            Assert.Equal("newsecret1", phone.Store.Users[0].Password);
            Assert.StartsWith("activity LauncherScene", screen);
            Assert.DoesNotContain("dialog", screen);
            Assert.StartsWith("activity HomeScreenScene", phone.LogIn("janedoe", "newsecret1"));
        }

        [Fact]
        public void ChangePasswordChecksItThenLogsOut()
        {
            using var phone = new Phone();
            phone.Account("janedoe", "secret123");
            phone.Start();
            phone.LogIn("janedoe", "secret123");
            // "short" has five characters, under the eight needed. The second try has matching
            // lengths but a mismatched confirmation.
            phone.Do("tap btnChngPswrd", "type TxtOldPs secret123", "type TxtNuPs short", "type TxtCnfPs short", "tap BtnSbmt");
            phone.Do("type TxtNuPs newsecret1", "type TxtCnfPs newsecret2", "tap BtnSbmt");

            Assert.Contains("toast: Password must be at least 8 characters", phone.Output);
            // This wording differs from Store's "Passwords don't match", so the app catches the
            // mismatch before sending anything.
            Assert.Contains("toast: New password and confirm password don't match", phone.Output);
            Assert.Equal("secret123", phone.Store.Users[0].Password);

            // A successful change logs the user out: the scene returns to LauncherScene and the
            // token line is blanked.
            var screen = phone.Do("type TxtCnfPs newsecret1", "tap BtnSbmt");

            Assert.Equal("newsecret1", phone.Store.Users[0].Password);
            Assert.StartsWith("activity LauncherScene", screen);
            Assert.Equal("v4\n\n11\n", phone.DataFile);
        }

        [Fact]
        public void LogOutClearsTheTokenAndShowsLoginAgain()
        {
            using var phone = new Phone();
            phone.Account("janedoe", "secret123");
            phone.Start();
            phone.LogIn("janedoe", "secret123");

            // Logging out takes effect only after the confirmation dialog's positive button.
            var screen = phone.Do("tap btnLgOut", "tap BtnPstv");

            Assert.StartsWith("activity LauncherScene", screen);
            Assert.Equal("v4\n\n11\n", phone.DataFile);
            // With the token cleared, btnShowLogin shows the login form instead of going home.
            Assert.Contains("btnLgn Button", phone.Do("tap btnShowLogin"));
        }
    }
}
