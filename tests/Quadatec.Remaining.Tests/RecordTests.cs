/*
 * Drives the record screens end to end through Phone, checking the rendered screens and the
 * records held by the server. The list, sort dialog, add and edit dialogs, viewer and delete flow
 * are all covered. Each test first makes the account and its records through the API, then starts
 * the app and logs in, so the list is filled from the server. Due dates are shown day first, and
 * past ones read "Passed".
 */
using System;
using System.Linq;
using Xunit;

namespace Quadatec.Remaining.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// These are added in this order, so their date-added order is the reverse of their
        /// due-date order, which the sort test relies on.
        /// </summary>
        private static readonly (string, DateTime)[] Records =
        {
            ("Exam", new DateTime(2030, 5, 1, 9, 30, 0)),
            ("Trip", new DateTime(2029, 1, 2, 8, 0, 0)),
            ("Rent", new DateTime(2020, 3, 4, 10, 0, 0))
        };

        private static Phone LoggedIn(params (string, DateTime)[] records)
        {
            var phone = new Phone();
            phone.Account("janedoe", "secret123", records);
            phone.Start();
            phone.LogIn("janedoe", "secret123");
            return phone;
        }

        [Fact]
        public void ListShowsTheRecordsByDueDateAndRefreshes()
        {
            using var phone = LoggedIn(Records);

            // By default the list is ordered by due date, ascending: Rent (2020), then Trip
            // (2029), then Exam (2030).
            Assert.Contains("listRemainis ListView\n    0: Rent | Wed 04/03/2020 at 10:00 AM | Passed\n    1: Trip | Tue 02/01/2029 at 08:00 AM | Remaining\n    2: Exam | Wed 01/05/2030 at 09:30 AM | Remaining\n", phone.Screen);

            phone.Account("janedoe", "secret123", ("Dentist", new DateTime(2029, 6, 1, 14, 0, 0)));
            // The Dentist record, added from outside the app, shows up only after a refresh. It
            // lands between Trip and Exam by its June 2029 due date.
            var screen = phone.Do("tap btnRfrsh");

            Assert.Contains("1: Trip | Tue 02/01/2029 at 08:00 AM | Remaining\n    2: Dentist | Fri 01/06/2029 at 02:00 PM | Remaining\n    3: Exam", screen);
        }

        [Fact]
        public void SortReordersTheListAndIsKeptAcrossRestarts()
        {
            using var phone = LoggedIn(Records);
            var screen = phone.Do("tap btnSrt");
            Assert.Contains("spnClmn Spinner \"Due date\"\n  spnDrctn Spinner \"Ascending\"", screen);

            screen = phone.Do("pick spnClmn Date added", "pick spnDrctn Descending", "tap btnSbmt");

            // Date added, descending, shows the last added record (Rent) first. The file's sort
            // line becomes "22".
            Assert.Contains("0: Rent | Wed 04/03/2020 at 10:00 AM | Passed\n    1: Trip | Tue 02/01/2029 at 08:00 AM | Remaining\n    2: Exam", screen);
            Assert.EndsWith("\n22\n", phone.DataFile);
            Assert.DoesNotContain("dialog", screen);

            phone.Start();
            // After a restart the saved token skips the login form and goes straight to the list,
            // which is still in the saved order.
            screen = phone.Do("tap btnShowLogin");

            Assert.Contains("0: Rent | Wed 04/03/2020 at 10:00 AM | Passed\n    1: Trip", screen);
            Assert.Contains("spnClmn Spinner \"Date added\"\n  spnDrctn Spinner \"Descending\"", phone.Do("tap btnSrt"));
        }

        [Fact]
        public void AddRecordSubmitsItAndRefusesAnEmptyTitleOrAnImpossibleDate()
        {
            using var phone = LoggedIn();
            // Submitting with no title keeps the dialog open and shows only a toast.
            var screen = phone.Do("tap btnAdRcrd", "tap BtnSbmt");
            Assert.Contains("TxtHdr TextView \"Add record\"", screen);
            Assert.Contains("toast: Please enter title for this record", phone.Output);

            screen = phone.Do("type TxtTitle Dentist", "type TxtDetails Bring the X-rays", "pick SpnDay 31", "pick SpnMon 2", "pick SpnYear 2030", "tap BtnSbmt");
            // Day 31 of month 2 gets past the app and is refused by the server. Its error is shown
            // in a message, and nothing is stored.
            Assert.Contains("TxtMsg TextView \"- \"due_date\": \"Due date is not a valid date\"\"", screen);
            Assert.Empty(phone.Store.Records);

            // BtnPstv dismisses the message, and the same dialog is then fixed to day 28 and
            // resubmitted.
            screen = phone.Do("tap BtnPstv", "pick SpnDay 28", "pick SpnHour 14", "pick SpnMins 45", "tap BtnSbmt");

            var record = Assert.Single(phone.Store.Records);
            Assert.Equal(("Dentist", "Bring the X-rays", new DateTime(2030, 2, 28, 14, 45, 0)), (record.Title, record.Details, record.DueDate));
            Assert.Contains("listRemainis ListView\n    0: Dentist | Thu 28/02/2030 at 02:45 PM | Remaining\n", screen);
            Assert.DoesNotContain("dialog", screen);
        }

        [Fact]
        public void ViewerShowsTheRecordAndMovesThroughTheList()
        {
            using var phone = LoggedIn(Records);
            // Index 1 in due-date order is Trip.
            var screen = phone.Do("item listRemainis 1");

            Assert.StartsWith("activity RecordViewerScene", screen);
            Assert.Contains("lblTitl TextView \"Trip\"\n  lblDudt TextView \"Tue 02/01/2029 at 08:00 AM\"\n  lblRmnng TextView \"Remaining\\n", screen);
            Assert.Matches("lblDtls TextView \"Trip notes\\\\n-+\\\\nDate added: \\w{3} \\d\\d/\\d\\d/\\d{4} \\d\\d:\\d\\d [AP]M\"", screen);
            Assert.Contains("btnPrv ImageButton\n  btnNxt ImageButton\n", screen);

            screen = phone.Do("tap btnNxt");
            Assert.Contains("lblTitl TextView \"Exam\"", screen);
            // Exam is the last record, so next is disabled there.
            Assert.Contains("btnNxt ImageButton disabled", screen);

            screen = phone.Do("tap btnPrv", "tap btnPrv");
            Assert.Contains("lblTitl TextView \"Rent\"", screen);
            Assert.Contains("lblRmnng TextView \"Passed\\n", screen);
            // For a passed record (Rent), vuActvInactv is shown disabled, and previous is disabled
            // at the first item.
            Assert.Contains("vuActvInactv View disabled", screen);
            Assert.Contains("btnPrv ImageButton disabled\n  btnNxt ImageButton\n", screen);
        }

        [Fact]
        public void EditFillsTheDialogFromTheServerAndUpdatesTheRecord()
        {
            // Only Exam and Trip exist, so index 1 is Exam. The back-and-forth steps end on Exam
            // again before edit is tapped.
            using var phone = LoggedIn(Records[0], Records[1]);
            var screen = phone.Do("item listRemainis 1", "tap btnPrv", "tap btnNxt", "tap btnPrv", "tap btnNxt", "tap btnEdt");

            // The hour is shown as "9" without padding, matching the values the server returned.
            Assert.Contains("TxtHdr TextView \"Edit record\"\n  TxtTitle EditText \"Exam\"\n  TxtDetails EditText \"Exam notes\"\n  SpnDay Spinner \"1\"\n  SpnMon Spinner \"5\"\n  SpnYear Spinner \"2030\"\n  SpnHour Spinner \"9\"\n  SpnMins Spinner \"30\"", screen);

            screen = phone.Do("type TxtTitle Final exam", "type TxtDetails Room 4", "pick SpnHour 11", "tap BtnSbmt");

            // Exam was added first, so it is the first stored record.
            var record = phone.Store.Records[0];
            // Only the hour changed, so 09:30 becomes 11:30 on the same day.
            Assert.Equal(("Final exam", "Room 4", new DateTime(2030, 5, 1, 11, 30, 0)), (record.Title, record.Details, record.DueDate));
            Assert.Contains("lblTitl TextView \"Final exam\"\n  lblDudt TextView \"Wed 01/05/2030 at 11:30 AM\"", screen);
            Assert.Contains("lblDtls TextView \"Room 4\\n", screen);
            Assert.DoesNotContain("dialog", screen);
        }

        [Fact]
        public void DeleteMovesTheViewerToANeighbourAndClosesItAfterTheLastRecord()
        {
            // The due-date order is Rent, Trip, Exam, Party, and the viewer opens on Trip.
            using var phone = LoggedIn(Records.Append(("Party", new DateTime(2031, 7, 8, 20, 0, 0))).ToArray());

            var screen = phone.Do("item listRemainis 1", "tap btnDlt", "tap BtnPstv");
            // After Trip is deleted, the viewer moves to the previous record, Rent.
            Assert.Contains("lblTitl TextView \"Rent\"", screen);

            screen = phone.Do("tap btnDlt", "tap BtnPstv");
            // Rent had no previous record, so the viewer moves to the next one, Exam.
            Assert.Contains("lblTitl TextView \"Exam\"", screen);

            screen = phone.Do("tap btnNxt", "tap btnDlt", "tap BtnPstv");
            // Deleting the last record, Party, goes back to Exam.
            Assert.Contains("lblTitl TextView \"Exam\"", screen);
            Assert.Equal("Exam", Assert.Single(phone.Store.Records).Title);

            screen = phone.Do("tap btnDlt", "tap BtnPstv");
            // Deleting the only record left closes the viewer and returns to an empty home list.
            Assert.StartsWith("activity HomeScreenScene", screen);
            Assert.EndsWith("listRemainis ListView\n", screen);
            Assert.Empty(phone.Store.Records);
        }
    }
}
