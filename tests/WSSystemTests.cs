/*
 * Exercises the shared system end to end: opening a project on a fresh file, deleting a card,
 * switching folders, moving cards between folders, raising events and writing the log.
 * CreateSystem returns the same object on every call, so each test that needs data opens its own
 * new project file. Each listener a test adds is removed in a finally block, so later tests don't
 * see it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WSBKernel;
using WSBSystem;
using WSBUtility;
using Xunit;

namespace GarvoVio.Tests
{
    /// <summary>
    /// The system is one for the whole run, so everything that uses it is in this class.
    /// </summary>
    public class WSSystemTests
    {
        [Fact]
        public void DeletingTheViewsCard_RemovesItFromTheProjectsDatabaseAndTheFolder()
        {
            WSSystem system = WSSystem.CreateSystem();
            // CreateSystem stores the instance, so GetSystem returns that same object.
            Assert.Same(system, WSSystem.GetSystem());
            string file = TestDB.NewFile();
            system.OpenProject(file);
            // The row goes in after OpenProject, by which time the file has its Card table.
            TestDB.Execute(file, "INSERT INTO Card (CardID, Tag) VALUES (7, 'Dee')");
            WSCard card = new WSCard();
            card.CardID = 7;
            system.GetGlobalObj().CardCollection.CardCollection.Add(card);

            // As ImageAllView.Delete does.
            Assert.True(system.GetDB().DeleteCard(system.GetCurrProject().DBID, card).Success);
            system.GetGlobalObj().CardCollection.Delete(card);

            Assert.Equal(0, TestDB.Scalar(file, "SELECT COUNT(*) FROM Card"));
            Assert.DoesNotContain(card, system.GetGlobalObj().CardCollection.CardCollection);
        }

        [Fact]
        public void SwitchingToAFolder_LoadsJustItsCardsAndRaisesOnCategoryChange()
        {
            WSSystem system = WSSystem.CreateSystem();
            List<CateItem> folders = OpenProjectWithCards(system);
            // GetCategories gives the folders in this order, so index 1 is Clients and index 2 the
            // recycle bin.
            Assert.Equal(new string[] { "Root", "Clients", "Recycle Bin" }, folders.ConvertAll(delegate(CateItem c) { return c.Name; }));

            CategoryChangeEventArgs changed = null;
            WSEvent.EventCategoryChange onChange = delegate(object sender, CategoryChangeEventArgs e) { changed = e; };
            // The handler must be removed because the system and its events outlive this test.
            system.GetEvent().OnCategoryChange += onChange;
            try
            {
                system.GetCommand().RunSwitchCategory(folders[1]);
            }
            finally
            {
                system.GetEvent().OnCategoryChange -= onChange;
            }

            WSCardCollection collection = system.GetGlobalObj().CardCollection;
            Assert.Same(folders[1], changed.Category);
            Assert.Same(folders[1], collection.GetCurrentCategory());
            // Clients holds cards 1 and 3; card 2 is only in the root and must not be loaded.
            Assert.Equal(new int[] { 1, 3 }, Ids(collection.CardCollection));
            Assert.Equal("ann.png", collection.CardCollection[0].Front_Pic);
            // The text gives the tag, then each of card 1's two folders, one per line.
            Assert.Equal("Ann" + Environment.NewLine + "Clients" + Environment.NewLine + "Root", collection.CardCollection[0].ToText());
        }

        [Fact]
        public void MovingCardsToTheRecycleBinAndBackToTheRoot_ChangesFoldersCategoriesAndTheRecordedMove()
        {
            WSSystem system = WSSystem.CreateSystem();
            List<CateItem> folders = OpenProjectWithCards(system);
            CateItem root = folders[0];
            CateItem recycle = folders[2];
            WSCommand command = system.GetCommand();
            WSCardCollection collection = system.GetGlobalObj().CardCollection;
            command.RunSwitchCategory(root);
            // A copy of the root's cards, 1 and 2, because RunSwitchCategory later clears the live
            // collection.
            List<WSCard> moved = new List<WSCard>(collection.CardCollection);

            command.RunMoveCards(moved, recycle);

            Assert.Same(moved, collection.GetMoveCard());
            Assert.Same(recycle, collection.GetMoveTargetCate());
            // RunMoveCards replaces a card's folders with the target alone, so card 1 loses
            // Clients as well.
            Assert.Same(recycle, Assert.Single(moved[0].Category));
            command.RunSwitchCategory(folders[1]);
            // Clients now holds only card 3, since card 1 was taken out of it.
            Assert.Equal(new int[] { 3 }, Ids(collection.CardCollection));
            command.RunSwitchCategory(recycle);
            Assert.Equal(new int[] { 1, 2 }, Ids(collection.CardCollection));

            moved = new List<WSCard>(new WSCard[] { collection.CardCollection[0] });
            command.RunMoveCards(moved, root);

            Assert.Same(root, collection.GetMoveTargetCate());
            Assert.Same(moved, collection.GetMoveCard());
            Assert.Same(root, Assert.Single(moved[0].Category));
            command.RunSwitchCategory(recycle);
            Assert.Equal(new int[] { 2 }, Ids(collection.CardCollection));
            command.RunSwitchCategory(root);
            // Only card 1 went back, so card 2 stays in the recycle bin and the root holds card 1
            // alone.
            Assert.Equal(new int[] { 1 }, Ids(collection.CardCollection));
        }

        /// <summary>
        /// Opens a new project whose folder Clients, ID 0, holds Ann and Cy, and whose root holds
        /// Ann and Bob; returns its folders.
        /// </summary>
        private static List<CateItem> OpenProjectWithCards(WSSystem system)
        {
            string file = TestDB.NewFile();
            system.OpenProject(file);
            // Card 1 is linked to both folders, card 2 to the root only and card 3 to Clients
            // only. Card 1 is the only card with a picture name.
            TestDB.Execute(file, "INSERT INTO Category (ID, Name) VALUES (0, 'Clients');" +
                "INSERT INTO Card (CardID, Tag, Front_Pic) VALUES (1, 'Ann', 'ann.png'), (2, 'Bob', ''), (3, 'Cy', '');" +
                "INSERT INTO CardCategory (CardID, CateID) VALUES (1, 0), (1, 1), (2, 1), (3, 0);");
            // The tests pass these same folder objects to the commands, so the reference checks on
            // the event and the current folder hold.
            return system.GetDB().GetCategories(system.GetCurrProject().DBID);
        }

        /// <summary>
        /// Collects card IDs in enumeration order, so sequences compare as plain arrays.
        /// </summary>
        private static int[] Ids(IEnumerable<WSCard> cards)
        {
            List<int> ids = new List<int>();
            foreach (WSCard card in cards)
                ids.Add(card.CardID);
            return ids.ToArray();
        }

        [Fact]
        public void ViewSwitchAndCardNotice_ReachTheirListeners()
        {
            WSSystem system = WSSystem.CreateSystem();
            SwitchModeEventArgs switched = null;
            GetCardEventArgs picked = null;
            WSEvent.EventSwitchModeChange onSwitch = delegate(object sender, SwitchModeEventArgs e) { switched = e; };
            WSEvent.EventGetCard onCard = delegate(object sender, GetCardEventArgs e) { picked = e; };
            system.GetEvent().OnViewModeSwitch += onSwitch;
            system.GetEvent().OnGetCard += onCard;
            try
            {
                // The view switch goes through the command, the card notice straight through the
                // event object.
                system.GetCommand().RunSwitchViewMode(ViewMode.CARD_FULLSCREEN_VIEW, EditCmd.DISPLAY);
                WSCard card = new WSCard();
                system.GetEvent().NotifyCardSelectedChange(this, card);

                Assert.Equal(ViewMode.CARD_FULLSCREEN_VIEW, switched.CurrentVM);
                Assert.Equal(EditCmd.DISPLAY, switched.EditCmd);
                Assert.Same(card, picked.Card);
            }
            finally
            {
                system.GetEvent().OnViewModeSwitch -= onSwitch;
                system.GetEvent().OnGetCard -= onCard;
            }
        }

        [Fact]
        public void WriteLog_AppendsALineToTheProgramsLog()
        {
            string message = "Error Message:" + Guid.NewGuid();
            // A GUID in the message lets the check find this run's line in a log that every run
            // keeps appending to.
            WSSystem.CreateSystem().WriteLog("FunctionName:loadPic", LOG_LEVEL.WARNING, message);

            string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarvoVio.log"));
            // The time stamp is left out because it varies; the rest of the line is fixed by
            // WriteLog's format.
            Assert.Contains("WARNING FunctionName:loadPic " + message + Environment.NewLine, log);
        }
    }
}
