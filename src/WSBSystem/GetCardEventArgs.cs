using System;

namespace WSBSystem
{
    /// <summary>
    /// The card picked in a view; null when none is.
    /// </summary>
    public class GetCardEventArgs : EventArgs
    {
        public GetCardEventArgs(WSBKernel.WSCard card)
        {
            Card = card;
        }

        public WSBKernel.WSCard Card { get; private set; }
    }
}
