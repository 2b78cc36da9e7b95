using System;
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
            Assert.Same(system, WSSystem.GetSystem());
            string file = TestDB.NewFile();
            system.OpenProject(file);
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
            WSSystem.CreateSystem().WriteLog("FunctionName:loadPic", LOG_LEVEL.WARNING, message);

            string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarvoVio.log"));
            Assert.Contains("WARNING FunctionName:loadPic " + message + Environment.NewLine, log);
        }
    }
}
