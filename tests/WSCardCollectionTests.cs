/*
 * Tests the card collection on its own, with no system or database. It covers how the current card
 * follows the selection index, and how Delete clears a card from both the folder's cards and the
 * selection.
 */
using System.Collections.Generic;
using WSBKernel;
using WSBSystem;
using Xunit;

namespace GarvoVio.Tests
{
    public class WSCardCollectionTests
    {
        private static WSCard Card(int id)
        {
            WSCard card = new WSCard();
            card.CardID = id;
            return card;
        }

        [Fact]
        public void CurrentCard_IsTheOneAtTheIndexInTheSelection_OrNullWhenNone()
        {
            WSCardCollection collection = new WSCardCollection();
            Assert.Empty(collection.GetSelectCards());
            Assert.Null(collection.GetCurrentCard());

            WSCard a = Card(1);
            WSCard b = Card(2);
            // Index 1 of two cards picks b; later, index 0 on an empty list falls outside the
            // range, so the current card is null.
            collection.SetSelectCards(new List<WSCard> { a, b }, 1);
            Assert.Same(b, collection.GetCurrentCard());

            collection.SetSelectCards(new List<WSCard>(), 0);
            Assert.Null(collection.GetCurrentCard());
        }

        [Fact]
        public void Delete_TakesTheCardOutOfTheFolderAndTheSelection()
        {
            WSCardCollection collection = new WSCardCollection();
            WSCard a = Card(1);
            WSCard b = Card(2);
            collection.CardCollection.Add(a);
            collection.CardCollection.Add(b);
            collection.SetSelectCards(new List<WSCard> { a, b }, 0);

            collection.Delete(a);

            Assert.Equal(new[] { b }, collection.CardCollection);
            Assert.Equal(new List<WSCard> { b }, collection.GetSelectCards());
            // With a removed, b moves from index 1 to 0, so the unchanged index 0 now points at b.
            Assert.Same(b, collection.GetCurrentCard());
        }
    }
}
