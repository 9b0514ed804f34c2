/*
 * Declares a comments list page exposing post, update and close-update commands, with IsEdit
 * settable by callers.
 */
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments
{
    public interface ICommentsListPage
    {
        ICommand Post { get; }
        ICommand Update { get; }
        ICommand CloseUpdate { get; }

        bool IsEdit { get; set; }

    }
}
