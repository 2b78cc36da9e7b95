namespace WSBSystem
{
    /// <summary>
    /// The objects the views share.
    /// </summary>
    public class WSGlobalObj
    {
        private WSCardCollection m_CardCollection = new WSCardCollection();

        public WSCardCollection CardCollection
        {
            get { return m_CardCollection; }
        }
    }
}
