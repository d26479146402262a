/*
 * Tests how WorkerRemindManager counts due reminders and decides whether to call its popup
 * handler. The constructor initialises the database, installs a handler that collects each item
 * into _notified, and calls Init and then Stop. After that, Check runs only when a test calls it,
 * with the fixed clock _now. Dispose stops the manager and clears the static handler before
 * leaving the user scope.
 */
using System;
using System.Collections.Generic;
using HouseClient.Tests.Globals;
using HouseClient.WorkerRemind;
using Xunit;

namespace HouseClient.Tests.MainDialogs
{
    /// <summary>
    /// Work reminders: what MainForm's reminder popup counts, and when it is shown.
    /// </summary>
    [Collection("HouseGlobal")]
    public class WorkerRemindTests : IDisposable
    {
        readonly UserScope _user = new UserScope();
        readonly List<WorkerRemindItem> _notified = new List<WorkerRemindItem>();
        readonly DateTime _now = new DateTime(2026, 3, 2, 10, 0, 0);

        public WorkerRemindTests()
        {
            DbHelper.Initial();
            WorkerRemindManager.WorkerRemindHandler = item => _notified.Add(item);
            WorkerRemindManager.Init();
            WorkerRemindManager.Stop();   // checked by hand below
        }

        public void Dispose()
        {
            WorkerRemindManager.Stop();
            WorkerRemindManager.WorkerRemindHandler = null;
            _user.Dispose();
        }

        /// <summary>
        /// Saves a task due minutesFromNow relative to _now; a negative value means overdue.
        /// </summary>
        void Add(WorkerRemindType type, int minutesFromNow, bool done = false)
        {
            WorkerRemindManager.Save(new WorkerRemindTask { RemindType = type, Customer = "王先生", RemindTime = _now.AddMinutes(minutesFromNow), IsDone = done });
        }

        // Only reminders that are due and not done count, each under its own kind.
        [Fact]
        public void CountsDueUndoneRemindersByKind()
        {
            // Worked counts: contacts at -60 and 0 are due and the one at +5 is not, giving 2. The
            // follow-up at -1 counts and the done one at -120 does not, giving 1.
            Add(WorkerRemindType.Contact, -60);
            Add(WorkerRemindType.Contact, 0);
            Add(WorkerRemindType.Contact, 5);
            Add(WorkerRemindType.FollowUp, -1);
            Add(WorkerRemindType.FollowUp, -120, done: true);

            WorkerRemindItem item = WorkerRemindManager.GetRemind(_now);

            Assert.Equal(2, item.ContactCount);
            Assert.Equal(1, item.FollowUpCount);
        }

        // The popup comes once for the same counts, again when they change, and again after the repeat interval.
        [Fact]
        public void NotifiesOnceUntilCountsChangeOrIntervalPasses()
        {
            // With nothing saved, Check returns false and calls no handler.
            Assert.False(WorkerRemindManager.Check(_now));
            Add(WorkerRemindType.FollowUp, -1);

            Assert.True(WorkerRemindManager.Check(_now));
            // Same counts a minute later, so no second popup.
            Assert.False(WorkerRemindManager.Check(_now.AddMinutes(1)));
            // Due one minute after _now, so by the +2 check the counts change to one contact and
            // one follow-up.
            Add(WorkerRemindType.Contact, 1);
            Assert.True(WorkerRemindManager.Check(_now.AddMinutes(2)));
            Assert.False(WorkerRemindManager.Check(_now.AddMinutes(3)));
            // The counts are unchanged, but a full RepeatInterval has passed since the last popup,
            // so it fires again.
            Assert.True(WorkerRemindManager.Check(_now.AddMinutes(2) + WorkerRemindManager.RepeatInterval));

            // Three popups: the first due item, the changed counts, and the repeat.
            Assert.Equal(3, _notified.Count);
            Assert.Equal(0, _notified[0].ContactCount);
            Assert.Equal(1, _notified[0].FollowUpCount);
            Assert.Equal(1, _notified[1].ContactCount);
        }
    }
}
