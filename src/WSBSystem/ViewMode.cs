namespace WSBSystem
{
    /// <summary>
    /// How the cards are shown.
    /// </summary>
    public enum ViewMode
    {
        CARD_IMAGE_VIEW,
        CARD_FULLSCREEN_VIEW
    }
}
