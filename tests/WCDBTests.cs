/*
 * Checks WCDB directly against files that are seeded and inspected with plain SQL. DeleteCard must
 * remove one card with all of its folder links, and report failure when the same card is deleted
 * again. OpenDB must give a new file the root and recycle folders, and must leave an existing
 * file's cards in place.
 */
using WCSQLDB;
using WSBKernel;
using Xunit;

namespace GarvoVio.Tests
{
    public class WCDBTests
    {
        [Fact]
        public void DeleteCard_TakesOnlyThatCardAndItsLinks_AndFailsForACardNotThere()
        {
            string file = TestDB.NewFile();
            WCDB db = new WCDB();
            int dbid = db.OpenDB(file);
            // Card 11 sits in two folders, so both of its links must survive the delete of card
            // 10.
            TestDB.Execute(file, "INSERT INTO Card (CardID, Tag) VALUES (10, 'Ann'), (11, 'Bob');" +
                "INSERT INTO CardCategory (CardID, CateID) VALUES (10, 1), (11, 1), (11, 2);");

            WSCard ann = new WSCard();
            ann.CardID = 10;
            Assert.True(db.DeleteCard(dbid, ann).Success);

            Assert.Equal(0, TestDB.Scalar(file, "SELECT COUNT(*) FROM Card WHERE CardID = 10"));
            Assert.Equal(0, TestDB.Scalar(file, "SELECT COUNT(*) FROM CardCategory WHERE CardID = 10"));
            Assert.Equal(1, TestDB.Scalar(file, "SELECT COUNT(*) FROM Card WHERE CardID = 11"));
            Assert.Equal(2, TestDB.Scalar(file, "SELECT COUNT(*) FROM CardCategory WHERE CardID = 11"));

            // The card is already gone, so a repeat delete must report failure.
            Assert.False(db.DeleteCard(dbid, ann).Success);
        }

        [Fact]
        public void OpenDB_GivesANewFileTheSpecialFolders_AndKeepsAnOldFilesCards()
        {
            string file = TestDB.NewFile();
            WCDB db = new WCDB();
            int first = db.OpenDB(file);
            TestDB.Execute(file, "INSERT INTO Card (CardID, Tag) VALUES (5, 'Cy')");
            // Reopening the same file gives a new handle; the count of two folders shows the
            // special folders are not added a second time.
            int second = db.OpenDB(file);

            Assert.NotEqual(first, second);
            Assert.Equal(2, TestDB.Scalar(file, "SELECT COUNT(*) FROM Category"));
            long root = TestDB.Scalar(file, "SELECT ID FROM Category WHERE Name = 'Root'");
            long recycle = TestDB.Scalar(file, "SELECT ID FROM Category WHERE Name = 'Recycle Bin'");
            Assert.True(WCSpecCategory.IsRoot((int)root));
            Assert.False(WCSpecCategory.IsRecycle((int)root));
            Assert.True(WCSpecCategory.IsRecycle((int)recycle));
            Assert.False(WCSpecCategory.IsRoot((int)recycle));
            Assert.Equal(1, TestDB.Scalar(file, "SELECT COUNT(*) FROM Card"));
        }
    }
}
