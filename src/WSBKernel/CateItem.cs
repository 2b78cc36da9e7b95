/*
 * Holds a folder's ID and name as read from a Category row; both stay settable.
 */
namespace WSBKernel
{
    /// <summary>
    /// A card folder.
    /// </summary>
    public class CateItem
    {
        public CateItem(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; set; }

        public string Name { get; set; }
    }
}
