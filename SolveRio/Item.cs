/*
 * Plain data holder with an id, text and description.
 */
namespace SolveRio
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
