using System.Collections.Generic;

namespace WSBKernel
{
    /// <summary>
    /// A business card. The text and picture paths are never null: an empty picture path shows
    /// the placeholder picture.
    /// </summary>
    public class WSCard
    {
        private string m_Tag = "";
        private string m_FrontPic = "";
        private string m_BackPic = "";
        private List<CateItem> m_Category = new List<CateItem>();

        public int CardID { get; set; }

        /// <summary>
        /// The card's name.
        /// </summary>
        public string Tag
        {
            get { return m_Tag; }
            set { m_Tag = value ?? ""; }
        }

        public string Front_Pic
        {
            get { return m_FrontPic; }
            set { m_FrontPic = value ?? ""; }
        }

        public string Back_Pic
        {
            get { return m_BackPic; }
            set { m_BackPic = value ?? ""; }
        }

        /// <summary>
        /// The folders the card is filed in.
        /// </summary>
        public List<CateItem> Category
        {
            get { return m_Category; }
        }

        /// <summary>
        /// The tile's tooltip: the name, then the name of each folder, one a line.
        /// </summary>
        public string ToText()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder(Tag);
            foreach (CateItem cate in Category)
            {
                text.Append(System.Environment.NewLine).Append(cate.Name);
            }
            return text.ToString();
        }
    }
}
