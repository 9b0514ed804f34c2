/*
 * GDPR request input: user name, return URL and a long organisation id.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Gdpr
{
    public class GdprInputModel
    {
        public string Username { get; set; }
        public string ReturnUrl { get; set; }
        public long OrgId { get; set; }
    }
}
