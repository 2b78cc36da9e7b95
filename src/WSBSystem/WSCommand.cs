namespace WSBSystem
{
    /// <summary>
    /// The commands that the views run on the system.
    /// </summary>
    public class WSCommand
    {
        /// <summary>
        /// Switches the view mode: every part that listens to OnViewModeSwitch follows.
        /// </summary>
        public void RunSwitchViewMode(ViewMode viewMode, EditCmd editCmd)
        {
            WSSystem.GetSystem().GetEvent().NotifyViewModeSwitch(this, viewMode, editCmd);
        }

        /// <summary>
        /// Switches to the folder: its cards, from the open project's database, become the
        /// collection's cards, and every part that listens to OnCategoryChange follows.
        /// </summary>
        public void RunSwitchCategory(WSBKernel.CateItem category)
        {
            WSSystem system = WSSystem.GetSystem();
            WSCardCollection collection = system.GetGlobalObj().CardCollection;
            collection.SetCurrentCategory(category);
            collection.CardCollection.Clear();
            foreach (WSBKernel.WSCard card in system.GetDB().GetCards(system.GetCurrProject().DBID, category))
                collection.CardCollection.Add(card);
            system.GetEvent().NotifyCategoryChange(this, category);
        }

        /// <summary>
        /// Files the cards in the folder alone and records the move, which the view reads when
        /// its drag ends to take the moved cards out of sight.
        /// </summary>
        public void RunMoveCards(System.Collections.Generic.List<WSBKernel.WSCard> cards, WSBKernel.CateItem category)
        {
            WSSystem system = WSSystem.GetSystem();
            foreach (WSBKernel.WSCard card in cards)
            {
                system.GetDB().MoveCard(system.GetCurrProject().DBID, card, category);
                card.Category.Clear();
                card.Category.Add(category);
            }
            system.GetGlobalObj().CardCollection.SetMoveCard(cards);
            system.GetGlobalObj().CardCollection.SetMoveTargetCate(category);
        }
    }
}
