using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WSBSystem
{
    /// <summary>
    /// The cards of the current folder, the selection among them, and the folders a drag
    /// passes over and drops on.
    /// </summary>
    public class WSCardCollection
    {
        private ObservableCollection<WSBKernel.WSCard> m_CardCollection = new ObservableCollection<WSBKernel.WSCard>();
        // No initializer: the tests, which cannot load WPF, create this class too.
        private System.Windows.Controls.ItemsControl m_SortedControl;
        private List<WSBKernel.WSCard> m_SelectCards = new List<WSBKernel.WSCard>();
        private int m_SelectIndex = 0;
        private WSBKernel.CateItem m_CurrentCategory = null;
        private WSBKernel.CateItem m_MouseOverCategory = null;
        private List<WSBKernel.WSCard> m_MoveCard = new List<WSBKernel.WSCard>();
        private WSBKernel.CateItem m_MoveTargetCate = null;

        /// <summary>
        /// The current folder's cards.
        /// </summary>
        public ObservableCollection<WSBKernel.WSCard> CardCollection
        {
            get { return m_CardCollection; }
        }

        /// <summary>
        /// The same cards sorted by Tag, following every change to CardCollection.
        /// </summary>
        public System.Windows.Controls.ItemCollection SortedCardCollection
        {
            get
            {
                if (m_SortedControl == null)
                {
                    m_SortedControl = new System.Windows.Controls.ItemsControl();
                    m_SortedControl.ItemsSource = m_CardCollection;
                    m_SortedControl.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Tag", System.ComponentModel.ListSortDirection.Ascending));
                }
                return m_SortedControl.Items;
            }
        }

        /// <summary>
        /// Keeps the selected cards and which of them is the current card.
        /// </summary>
        public void SetSelectCards(List<WSBKernel.WSCard> cards, int index)
        {
            m_SelectCards = cards;
            m_SelectIndex = index;
        }

        public List<WSBKernel.WSCard> GetSelectCards()
        {
            return m_SelectCards;
        }

        /// <summary>
        /// The current card among the selected ones, or null when none is.
        /// </summary>
        public WSBKernel.WSCard GetCurrentCard()
        {
            if (m_SelectIndex >= 0 && m_SelectIndex < m_SelectCards.Count)
                return m_SelectCards[m_SelectIndex];
            return null;
        }

        public WSBKernel.CateItem GetCurrentCategory()
        {
            return m_CurrentCategory;
        }

        public void SetCurrentCategory(WSBKernel.CateItem category)
        {
            m_CurrentCategory = category;
        }

        /// <summary>
        /// The folder under the pointer during a drag, or null when none is.
        /// </summary>
        public WSBKernel.CateItem GetMouseOverCategory()
        {
            return m_MouseOverCategory;
        }

        public void SetMouseOverCategory(WSBKernel.CateItem category)
        {
            m_MouseOverCategory = category;
        }

        /// <summary>
        /// The cards of the last move.
        /// </summary>
        public List<WSBKernel.WSCard> GetMoveCard()
        {
            return m_MoveCard;
        }

        public void SetMoveCard(List<WSBKernel.WSCard> cards)
        {
            m_MoveCard = cards;
        }

        /// <summary>
        /// The folder the last move went to.
        /// </summary>
        public WSBKernel.CateItem GetMoveTargetCate()
        {
            return m_MoveTargetCate;
        }

        public void SetMoveTargetCate(WSBKernel.CateItem category)
        {
            m_MoveTargetCate = category;
        }

        /// <summary>
        /// Takes the card out of the folder's cards and out of the selection.
        /// </summary>
        public void Delete(WSBKernel.WSCard card)
        {
            m_CardCollection.Remove(card);
            m_SelectCards.Remove(card);
        }
    }
}
