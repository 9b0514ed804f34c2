/*
 * Declares two read-only strings and a method that clears the previous key.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore
{
    public interface IEncryptionKeyManager
    {
        string InitializationString { get; }
        string ActivationString { get; }
        void ClearPreviousKey();
    }
}
