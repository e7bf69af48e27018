/*
 * Sort target, either the entry file or the tooltips; EntryFile is value 0.
 */
namespace Kalender1.Entities
{
    public enum SortFor
    {
        EntryFile,
        Tooltips
    }
}
