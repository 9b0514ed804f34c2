/*
 * A Team record for responsible people, with no members of its own.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ResponsiblePeople : Team
    {
    }
}
